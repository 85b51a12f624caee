using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using System.Diagnostics;
using System.Xml;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Represents a data object of section type Od as defined in the ESI device description.
    /// </summary>
    public class EcEsiInfoOdObject
    {
        /// <summary>
        /// Reference to the parent Esi OD object. Init by the constructor.
        /// </summary>
        public EcEsiInfoOd Parent { get; private set; }
        /// <summary>
        /// The 16-bit index of the object's position in the object dictionary specified as hex-string (0x...).
        /// </summary>
        public UInt32 Index { get; set; }
        /// <summary>
        /// Flag indicating that the index is only valid if a slot is used (default: false).
        /// </summary>
        public bool DependOnSlot { get; set; }
        /// <summary>
        /// Flag indicating that the index is only valid if a slot group is used (default: false).
        /// </summary>
        public bool DependOnSlotGroup { get; set; }
        /// <summary>
        /// Flag indicating that the object is also defined in a module, so the module object definition should be used (default: false).
        /// </summary>
        public bool OverwrittenByModule { get; set; }
        /// <summary>
        /// Name of the object. The alternative of this is to use the Index's Name attribute.
        /// </summary>
        public EcEsiText Name { get; set; }
        /// <summary>
        /// Name of the object's data type. This name should correspond to a DataType element.
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// The size of the object in bits.
        /// </summary>
        public UInt32 BitSize { get; set; }
        /// <summary>
        /// Optional values defining the range and default value of the object.
        /// </summary>
        public EcEsiInfoOdObjectInfo Info { get; set; }
        /// <summary>
        /// Access info of the object.
        /// </summary>
        public EcEsiInfoOdFlags Flags { get; set; }
        /// <summary>
        /// Optional properties of the object.
        /// </summary>
        public List<EcEsiInfoOdProperty> Properties { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent">Instance of the parent.</param>
        public EcEsiInfoOdObject(EcEsiInfoOd parent)
        {
            Parent = parent;
            Properties = new List<EcEsiInfoOdProperty>();
            // Flags always start with the ESI default values, so objects without a Flags element
            // still carry defined access information.
            Flags = new EcEsiInfoOdFlags();
            // Esi defaults
            Flags.InitDefaults();
        }
        /// <summary>
        /// For debug printing.
        /// </summary>
        /// <returns>String with index and name of the OD object.</returns>
        public override string ToString()
        {
            return string.Format("0x{0:x}:{1}", Index, Name);
        }

        /// <summary>
        /// Makes a depth copy of the object.
        /// </summary>
        /// <returns>A new EcEsiInfoOdObject.</returns>
        public EcEsiInfoOdObject DepthCopy()
        {
            // Shallow copy: value members are duplicated, but Name, Info, Flags, Properties and
            // Parent are shared with the original.
            return (EcEsiInfoOdObject)this.MemberwiseClone();
        }

        /// <summary>
        /// Deserializes the object node from Xml.
        /// </summary>
        /// <param name="serInfo">Meta information and error collection.</param>
        /// <param name="objNode">Xml object navigator node.</param>
        public void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator objNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && objNode != null, "DeserializeXml: serInfo or objNode is null!"))
                return;

            // The localized name is tried first; the plain Name element text is used only when no
            // multi-language text is found.
            string multiLangIndexTxt = EcXmlUtility.ParseMultiLangText(serInfo, objNode, "Name");

            XPathNavigator indexNav = objNode.SelectSingleNode("Index");
            Debug.Assert(null != indexNav);

            // Index is required; a missing element fails here in release builds.
            Index = EcXmlUtility.ParseHexInt(serInfo, indexNav);
            string attribute;

            attribute = indexNav.GetAttribute("DependOnSlot", "");
            // DependOnSlot, DependOnSlotGroup and OverwrittenByModule stay false unless the
            // attribute is present.
            if (attribute != String.Empty)
            {
                DependOnSlot = EcXmlUtility.ParseBoolean(serInfo, attribute);
            }
            attribute = indexNav.GetAttribute("DependOnSlotGroup", "");
            if (attribute != String.Empty)
            {
                DependOnSlotGroup = EcXmlUtility.ParseBoolean(serInfo, attribute);
            }
            attribute = indexNav.GetAttribute("OverwrittenByModule", "");
            if (attribute != String.Empty)
            {
                OverwrittenByModule = EcXmlUtility.ParseBoolean(serInfo, attribute);
            }


            if (null == multiLangIndexTxt)
            {
                // only use english version of names for dictionary entries (OD is not localizable).
                XPathNavigator nameNav = objNode.SelectSingleNode("Name");
                Debug.Assert(null != nameNav);
                // Only language id 1033 is stored, since the dictionary is not localized.
                Name = new EcEsiText(nameNav.Value, 1033);
            }
            else
            {
                Name = new EcEsiText(multiLangIndexTxt, 1033);
            }


            XPathNavigator typeNav = objNode.SelectSingleNode("Type");
            Debug.Assert(null != typeNav);
            TypeName = typeNav.Value;

            XPathNavigator bitSizeNav = objNode.SelectSingleNode("BitSize");
            Debug.Assert(bitSizeNav != null);
            BitSize = EcXmlUtility.ParseUint(serInfo, bitSizeNav);

            // optional values
            XPathNavigator infoNav = objNode.SelectSingleNode("Info");
            if (null != infoNav)
            {
                Info = new EcEsiInfoOdObjectInfo();
                Info.DeserializeXml(serInfo, infoNav);
            }
            XPathNavigator flagsNav = objNode.SelectSingleNode("Flags");
            if (null != flagsNav)
            {
                // Values read here overwrite the defaults set in the constructor; flags absent
                // from the element keep their defaults.
                Flags.DeserializeXml(serInfo, flagsNav);
            }


            XPathNodeIterator propIt = objNode.Select("Properties/Property");
            EcEsiInfoOdProperty.DeserializeXml(serInfo, Properties, propIt);
        }

        /// <summary>
        /// Serializes the given Od list item to the given file stream.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("Object");

            {
                writer.WriteStartElement("Index");
                // Flags are written only when true, since absence reads back as false; the
                // ternaries therefore always yield "1".
                if (DependOnSlot)
                {
                    writer.WriteAttributeString("DependOnSlot", DependOnSlot ? "1" : "0");
                }
                if (DependOnSlotGroup)
                {
                    writer.WriteAttributeString("DependOnSlotGroup", DependOnSlotGroup ? "1" : "0");
                }
                if (OverwrittenByModule)
                {
                    writer.WriteAttributeString("OverwrittenByModule", OverwrittenByModule ? "1" : "0");
                }
                // Written with ToHexDec, a form that ParseHexInt reads back when deserializing.
                writer.WriteValue(EcXmlUtility.ToHexDec(Index));
                
                writer.WriteEndElement();
            }
            writer.WriteElementString("Name", Name != null ? Name.Get(1033) : "");
            writer.WriteElementString("Type", TypeName);
            writer.WriteElementString("BitSize", BitSize.ToString());

            // optional: EcEsiInfaOdObjectInfo
            if (null != Info)
            {
                Info.SerializeToXml(writer);
            }
            // optional: EcEsiInfaOdFlags
            if (null != Flags)
            {
                // Flags is created in the constructor, so this check only matters if it was later
                // set to null.
                Flags.SerializeToXml(writer);
            }
            // optional: EcEsiInfaOdProperty
            EcEsiInfoOdDataTypeSimple.SerializeProperties(writer, Properties);

            writer.WriteEndElement();
        }
    }
}
