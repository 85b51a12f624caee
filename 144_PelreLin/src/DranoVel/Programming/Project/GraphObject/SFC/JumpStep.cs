/*
 * Models a jump element of a sequential function chart that names the step it targets, and writes
 * it out as one XML element. The constructor fixes the local id and a 100 by 100 size. AppendXml
 * then emits the shared base attributes, the execution order, the target name and, if set, the
 * incoming connection, in that order.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.SFC
{
    public class JumpStep : BaseGraphObject, ISFCObject, IConnectionPointIn
    {

        private int executionOrderId;
        private string targetName = string.Empty;

        private ConnectionPointIn connectionIn;

        public JumpStep(int localId, string targetName)
        {
            LocalId = localId;
            this.targetName = targetName;
            Width = 100;
            Height = 100;
        }

        #region get/set
        public int ExecutionOrderId
        {
            get
            {
                return executionOrderId;
            }
            set
            {
                executionOrderId = value;
            }
        }


        public string TargetName
        {
            get
            {
                return targetName;
            }
            set
            {
                SetProperty(ref targetName, value);
            }
        }

        public ConnectionPointIn ConnectionIn
        {
            get
            {
                return this.connectionIn;
            }
            set
            {
                SetProperty(ref connectionIn, value);
            }
        }
        #endregion

        public override void AppendXml(XElement source)
        {
            XElement element = new XElement(PLCopenXMLTag.JumpStep);
            // Set before AppendBaseGraphObjectXmlInfo because that helper writes the GlobalID
            // attribute only while this flag is true. The flag stays true after the export.
            IsUseGlobalId = true;

            AppendBaseGraphObjectXmlInfo(element);

            element.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, Convert.ToString(this.executionOrderId)));

            string targetNameTemp = this.TargetName;

            // XAttribute rejects a null value, so a null TargetName is written as an empty
            // attribute instead of throwing. An empty name passes through unchanged.
            if (string.IsNullOrEmpty(targetNameTemp))
            {
                targetNameTemp = string.Empty;
            }

            element.Add(new XAttribute(PLCopenXMLTag.TargetName, targetNameTemp));

            if (this.connectionIn != null)
            {
                connectionIn.AppendXml(element);
            }

            source.Add(element);
        }

        public override void ParseXml(XElement source)
        {

        }
    }
}
