/*
 * Represents a contact in an LD graph and serializes it as PLCopen-style XML. It stores a negation
 * flag, edge and storage modifiers, optional input and output connection points, and a variable
 * name. AppendXml assembles a single contact element from the base graph-object info, the modifier
 * attributes, a fallback global id, any connection points and a variable child, then attaches it
 * to the parent. AllRegisterUsageList describes the contact's variable as one usage record keyed
 * by its global id.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.LD
{
    public class Contact : BaseGraphObject, ILDObject, IGraphicLangAddressUsages
    {
        #region Fields

        private int executionOrderId;
        private bool negated;
        private EdgeModifierType edgeModifier;
        private StorageModifierType storageModifier;
        private ConnectionPointOut connectionOut;
        private ConnectionPointIn connectionIn;
        /// <summary>
        /// The empty default gives AppendXml and AllRegisterUsageList a non-null name before a
        /// caller sets one.
        /// </summary>
        private string variable = string.Empty;
        #endregion

        #region Properties
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList
        {
            // A fresh single-item list is created on each access, so later changes to Variable
            // show up at once. The record carries the GUID converted by Utilities.GuidToLong and
            // the literal tag PRG_Contact.
            get
            {
                RegisterUsageInfo usageInfo = new RegisterUsageInfo(null, 0, Utilities.GuidToLong(GlobalId), "PRG_Contact", Variable);
                return new List<IGraphicLangAddressUsageInfo>() { usageInfo };
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The constructor assigns just the local id. Connection points therefore start null, and
        /// no connection XML is emitted until they are set.
        /// </summary>
        public Contact(int localId)
        {
            LocalId = localId;
        }

        #endregion
        public int ExecutionOrderId
        {
            get { return executionOrderId; }
            set { executionOrderId = value; }
        }

        public bool Negated
        {
            get { return negated; }
            set { negated = value; }
        }

        public EdgeModifierType EdgeModifier
        {
            get { return edgeModifier; }
            set { edgeModifier = value; }
        }

        public StorageModifierType StorageModifier
        {
            get { return storageModifier; }
            set { storageModifier = value; }
        }

        public ConnectionPointIn ConnectionIn
        {
            get { return connectionIn; }
            set { connectionIn = value; }
        }

        public ConnectionPointOut ConnectionOut
        {
            get { return connectionOut; }
            set { connectionOut = value; }
        }

        public string Variable
        {
            get { return variable; }
            set { variable = value; }
        }
        public override void AppendXml(XElement source)
        {
            XElement contactElement = new XElement(PLCopenXMLTag.Contact);
            AppendBaseGraphObjectXmlInfo(contactElement);
            // Lower-casing turns the True or False from Convert.ToString into true or false.
            contactElement.Add(new XAttribute(PLCopenXMLTag.Negated, System.Convert.ToString(negated).ToLower()));
            // Both modifiers are serialized by their enum member names.
            contactElement.Add(new XAttribute(PLCopenXMLTag.Edge, System.Convert.ToString(edgeModifier)));
            contactElement.Add(new XAttribute(PLCopenXMLTag.Storage, System.Convert.ToString(storageModifier)));
            // The base call may have written a global id already, and XElement throws on a
            // duplicate attribute name, so the id is only added when it is absent.
            if (contactElement.Attribute(PLCopenXMLTag.GlobalID) == null)
            {
                contactElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, System.Convert.ToString(GlobalId)));
            }

            if (connectionIn != null)
            {
                connectionIn.AppendXml(contactElement);
            }

            if (connectionOut != null)
            {
                connectionOut.AppendXml(contactElement);
            }

            XElement variableElement = new XElement(PLCopenXMLTag.Variable);
            variableElement.Add(variable);
            contactElement.Add(variableElement);

            // The parent receives the contact only after all of its attributes and children are in
            // place.
            source.Add(contactElement);
        }

        public override void ParseXml(XElement source)
        {

        }
    }
}
