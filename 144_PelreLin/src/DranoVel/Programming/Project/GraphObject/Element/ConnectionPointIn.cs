/*
 * Models an input connection point with an optional relative position, a list of incoming
 * connections, an optional expression and a GlobalId. AppendXml writes the point element with its
 * globalId attribute, then the relative position if set, then each connection in list order, then
 * the expression as CDATA when it is not empty. DeepCopy copies the position and every connection,
 * and keeps the GlobalId of the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Element
{
    /// <summary>
    /// For PLCopenLD.xsd : connectionPointIn
    /// <para>LD 左向右書寫的indicator.</para>
    /// </summary>
    public class ConnectionPointIn : ViewModelBase, IXMLObject
    {
        /// <summary>
        /// Null until assigned; AppendXml and the copy constructor both skip it when it is null.
        /// </summary>
        private RelPosition relPosition;
        private Guid globalId = Guid.NewGuid();
        private List<Connection> connectionList = new List<Connection>();
        private string expression = string.Empty;

        public ConnectionPointIn()
        {
        }

        /// <summary>
        /// Unlike ConnectionPointOut, the copy keeps the same GlobalId as the source. Its
        /// connections, however, are new Connection objects, each with a fresh id of its own.
        /// </summary>
        public ConnectionPointIn(ConnectionPointIn copy)
        {
            if (copy.relPosition != null)
            {
                relPosition = copy.relPosition.DeepCopy();
            }

            expression = copy.expression;
            var list = copy.connectionList.Select(c => c.DeepCopy()).ToList();
            connectionList = new List<Connection>(list.ToArray());

            globalId = copy.GlobalId;
        }

        public RelPosition RelPosition
        {
            get { return relPosition; }
            set { relPosition = value; }
        }

        /// <summary>
        /// <para>ST key word.</para>
        /// </summary>
        public string Expression
        {
            get { return expression; }
            set { expression = value; }
        }

        /// <summary>
        /// Gets or sets the global identifier.
        /// </summary>
        public Guid GlobalId
        {
            get { return globalId; }
            set { globalId = value; }
        }

        public ConnectionPointIn DeepCopy()
        {
            return new ConnectionPointIn(this);
        }

        #region IXMLObject
        public void AppendXml(XElement source)
        {
            XElement xConnPoint=new XElement(PLCopenXMLTag.ConnectionPointIn);
            xConnPoint.Add(new XAttribute(PLCopenXMLTag.GlobalID,Convert.ToString(globalId)));
            if (relPosition != null)
            {
                relPosition.AppendXml(xConnPoint);
            }
            foreach (var conn in connectionList)
            {
                conn.AppendXml(xConnPoint);
            }
            if (expression!=string.Empty)
            {
                XElement xExp=new XElement(PLCopenXMLTag.Expression);
                // CDATA keeps operators such as < or & in the expression unescaped in the output.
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
