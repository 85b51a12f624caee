/*
 * Represents the right power rail of a ladder diagram, holding an execution order and an optional
 * incoming connection and writing them as one XML element.
 */
using System;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.LD
{
    public class RightPowerRail : BaseGraphObject, ILDObject
    {
        private int executionOrderId;
        private ConnectionPointIn connectionIn;

        public RightPowerRail(int localId)
        {
            this.LocalId = localId;
        }

        public int ExecutionOrderId
        {
            get { return executionOrderId; }
            set { executionOrderId = value; }
        }

        public ConnectionPointIn ConnectionIn
        {
            get { return connectionIn; }
            set { connectionIn = value; }
        }

        /// <summary>
        /// Writes base info, then ExecutionOrderID, then GraphPosition itself, and the connection
        /// last when one is set. GraphPosition is dereferenced directly, so it must be set before
        /// this runs.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            XElement rpRailElement = new XElement(PLCopenXMLTag.RightPowerRail);

            AppendBaseGraphObjectXmlInfo(rpRailElement);
            rpRailElement.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, Convert.ToString(executionOrderId)));
            this.GraphPosition.AppendXml(rpRailElement);

            if (connectionIn != null)
            {
                connectionIn.AppendXml(rpRailElement);
            }

            source.Add(rpRailElement);
        }

        public override void ParseXml(XElement source)
        {
        }
    }
}
