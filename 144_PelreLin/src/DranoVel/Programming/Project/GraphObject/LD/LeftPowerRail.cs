/*
 * Represents the left power rail of a ladder diagram: a local id, an execution order and an
 * optional outgoing connection, written out as one XML element.
 */
using System;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.LD
{
    public class LeftPowerRail : BaseGraphObject, ILDObject
    {
        private int executionOrderId;
        private ConnectionPointOut connectionOut;

        public LeftPowerRail(int localId)
        {
            this.LocalId = localId;
        }

        public int ExecutionOrderId
        {
            get { return executionOrderId; }
            set { executionOrderId = value; }
        }

        public ConnectionPointOut ConnectionOut
        {
            get { return connectionOut; }
            set { connectionOut = value; }
        }

        /// <summary>
        /// Writes base graph-object info, then ExecutionOrderID, then the connection only when one
        /// is set. Unlike RightPowerRail, it does not write GraphPosition separately.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            XElement lpRailElement = new XElement(PLCopenXMLTag.LeftPowerRail);

            AppendBaseGraphObjectXmlInfo(lpRailElement);
            lpRailElement.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, Convert.ToString(executionOrderId)));

            if (connectionOut != null)
            {
                connectionOut.AppendXml(lpRailElement);
            }
            source.Add(lpRailElement);
        }

        public override void ParseXml(XElement source)
        {
        }
    }
}
