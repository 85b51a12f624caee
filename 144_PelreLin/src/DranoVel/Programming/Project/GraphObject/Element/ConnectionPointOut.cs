/*
 * Models an output connection point with an optional relative position, an optional expression and
 * a GlobalId. These are written as a point element: the globalId attribute first, then the
 * relative position if set, then the expression in CDATA when it is not empty. It holds no
 * connection list.
 */
using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Element
{
    public class ConnectionPointOut : IXMLObject
    {
        /// <summary>
        /// Null until assigned, and skipped when null by both AppendXml and the copy constructor.
        /// </summary>
        private RelPosition relPosition;
        private Guid globalId = Guid.NewGuid();
        private string expression = string.Empty;

        public ConnectionPointOut()
        {
        }

        /// <summary>
        /// Copies the relative position through RelPosition.DeepCopy, and copies the expression.
        /// The copy gets a fresh GlobalId from the field initializer, not the source's GlobalId.
        /// </summary>
        public ConnectionPointOut(ConnectionPointOut copy)
        {
            if (copy.relPosition != null)
            {
                relPosition = copy.relPosition.DeepCopy();
            }
            expression = copy.expression;
        }

        public Guid GlobalId
        {
            get { return globalId; }
            set { globalId = value; }
        }

        public RelPosition RelPosition
        {
            get { return relPosition; }
            set { relPosition = value; }
        }

        /// <summary>
        /// For ST key word
        /// </summary>
        public string Expression
        {
            get { return expression; }
            set { expression = value; }
        }

        public ConnectionPointOut DeepCopy()
        {
            return new ConnectionPointOut(this);
        }

        #region IXMLObject
        public void AppendXml(XElement source)
        {
            XElement xConnPoint=new XElement(PLCopenXMLTag.ConnectionPointOut);
            xConnPoint.Add(new XAttribute(PLCopenXMLTag.GlobalID,Convert.ToString(globalId)));
            if (relPosition != null)
            {
                relPosition.AppendXml(xConnPoint);
            }
            // An empty expression writes no expression element at all.
            if (expression!=string.Empty)
            {
                XElement xExp=new XElement(PLCopenXMLTag.Expression);
                xExp.Add(new XCData(expression));
                xConnPoint.Add(xExp);
            }
            source.Add(xConnPoint);
        }

        public void ParseXml(XElement source)
        {
        }
        #endregion IXMLOBject
    }
}
