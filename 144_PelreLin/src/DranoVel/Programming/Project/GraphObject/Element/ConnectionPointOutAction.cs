/*
 * Describes a step's action output point by its formal parameter, a global id, an optional
 * relative position and optional expression text. It writes these as a variable element. It is a
 * plain data holder: its setters raise no change notifications, and it has no copy constructor.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Element
{
    public class ConnectionPointOutAction : IXMLObject
    {
        public ConnectionPointOutAction(string formalParameter)
        {
            this.formalParameter = formalParameter;
        }

        /// <summary>
        /// A fresh random id is drawn for each instance unless a caller overwrites it through
        /// GlobalId.
        /// </summary>
        private Guid globalId = Guid.NewGuid();
        /// <summary>
        /// Get or set value of global id.
        /// </summary>
        public Guid GlobalId
        {
            get { return globalId; }
            set
            {
                globalId = value;
            }
        }

        private string formalParameter = string.Empty;
        /// <summary>
        /// Get or set value of formalParameter.
        /// </summary>
        public string FormalParameter
        {
            get { return formalParameter; }
            set
            {
                formalParameter = value;
            }
        }

        private RelPosition relPosition;
        /// <summary>
        /// Get or set value of relative position.
        /// </summary>
        public RelPosition RelPosition
        {
            get { return relPosition; }
            set
            {
                relPosition = value;
            }
        }

        private string expression = string.Empty;
        /// <summary>
        /// Get or set value of expression.
        /// </summary>
        public string Expression
        {
            get { return expression; }
            set
            {
                expression = value;
            }
        }

        public void AppendXml(XElement source)
        {
            // The element uses the Variable tag and always carries the formal parameter and the
            // hyphenated global id as attributes.
            XElement connectionPointInElement = new XElement(PLCopenXMLTag.Variable);
            connectionPointInElement.Add(new XAttribute(PLCopenXMLTag.FormalParameter, formalParameter));
            connectionPointInElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, Convert.ToString(globalId)));
            // A null position is skipped, so the element then has no position child.
            if (relPosition != null)
                relPosition.AppendXml(connectionPointInElement);
            // Null and empty expressions are both omitted. Otherwise the text goes into a CDATA
            // section, so characters such as < or & are kept without entity escaping.
            if (!string.IsNullOrEmpty(expression))
            {
                XElement expressionElement = new XElement(PLCopenXMLTag.Expression);
                expressionElement.Add(new XCData(expression));
                connectionPointInElement.Add(expressionElement);
            }
            source.Add(connectionPointInElement);
        }

        public void ParseXml(XElement source)
        {
            return;
        }
    }
}
