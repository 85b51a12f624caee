/*
 * Represents a coil in an LD graph and writes it out as PLCopen-style XML. It holds a negation
 * flag, edge and storage modifiers, optional input and output connection points, and a variable
 * name. AppendXml builds one coil element from the base graph-object info, these attributes, any
 * connection points and a variable child, then attaches it to the given parent.
 * AllRegisterUsageList reports the same variable and global id as a single usage record.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.LD
{
    public class Coil : BaseGraphObject, ILDObject, IGraphicLangAddressUsages
    {
        #region Fields

        private int executionOrderId;
        private bool negated;
        private EdgeModifierType edgeModifier;
        private StorageModifierType storageModifier;
        private ConnectionPointOut connectionOut;
        private ConnectionPointIn connectionIn;
        /// <summary>
        /// Starts empty rather than null, so a new coil already has a variable name for AppendXml
        /// and AllRegisterUsageList.
        /// </summary>
        private string variable = string.Empty;
        #endregion

        #region Properties
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList
        {
            // Builds a new one-entry list on every read, so it always reflects the current
            // Variable and GlobalId. The GUID is folded to a long by Utilities.GuidToLong, and the
            // record is tagged with the literal PRG_Coil.
            get
            {
                RegisterUsageInfo usageInfo = new RegisterUsageInfo(null, 0, Utilities.GuidToLong(GlobalId), "PRG_Coil", Variable);
                return new List<IGraphicLangAddressUsageInfo>() { usageInfo };
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Only the local id is set here. Negated stays false, the modifiers keep their enum
        /// defaults and both connection points stay null, so AppendXml writes no connection data
        /// until they are assigned.
        /// </summary>
        public Coil(int localId)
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
            XElement coilElement = new XElement(PLCopenXMLTag.Coil);
            AppendBaseGraphObjectXmlInfo(coilElement);
            // Convert.ToString on a bool gives True or False, so ToLower makes the attribute read
            // true or false.
            coilElement.Add(new XAttribute(PLCopenXMLTag.Negated, System.Convert.ToString(negated).ToLower()));
            coilElement.Add(new XAttribute(PLCopenXMLTag.Edge, System.Convert.ToString(edgeModifier)));
            coilElement.Add(new XAttribute(PLCopenXMLTag.Storage, System.Convert.ToString(storageModifier)));
            // This check comes after the base info is appended because that call may already have
            // added a global id, and adding a second attribute of the same name to an XElement
            // throws.
            if (coilElement.Attribute(PLCopenXMLTag.GlobalID) == null)
            {
                coilElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, System.Convert.ToString(GlobalId)));
            }

            // The input is written before the output, so the children appear in the order in, out,
            // then variable.
            if (connectionIn != null)
            {
                connectionIn.AppendXml(coilElement);
            }

            if (connectionOut != null)
            {
                connectionOut.AppendXml(coilElement);
            }

            XElement variableElement = new XElement(PLCopenXMLTag.Variable);
            variableElement.Add(variable);
            coilElement.Add(variableElement);

            // The element is added to the parent only once it is fully built.
            source.Add(coilElement);
        }

        public override void ParseXml(XElement source)
        {
            
        }
    }
}
