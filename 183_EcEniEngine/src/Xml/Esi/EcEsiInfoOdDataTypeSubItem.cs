using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// One member of a complex data type. SubIndex is null when the XML has no SubIdx element.
    /// </summary>
    public class EcEsiInfoOdDataTypeSubItem
    {
        public EcEsiInfoOdDataTypeSubItem(EcEsiInfoOdDataTypeComplex dt)
        {
            Parent = dt;
        }

        public EcEsiInfoOdDataTypeComplex Parent
        {
            get; set;
        }

        public uint? SubIndex
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public EcEsiInfoOdDataType Type
        {
            get; set;
        }

        public string TypeName
        {
            get; set;
        }

        public uint BitSize
        {
            get; set;
        }

        public uint BitOffs
        {
            get; set;
        }

        public EcEsiInfoOdFlags Flags
        {
            get; set;
        }

        public byte[] Data
        {
            get; set;
        }

        public override string ToString()
        {
            return Name;
        }

        public void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator subitemNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && subitemNode != null, "DeserializeXml: serInfo or subitemNode is null!"))
                return;

            XPathNavigator node;

            node = subitemNode.SelectSingleNode("SubIdx");
            if (node != null)
            {
                SubIndex = EcXmlUtility.ParseHexInt(serInfo, node);
            }

            node = subitemNode.SelectSingleNode("Name");
            Name = node.Value;

            node = subitemNode.SelectSingleNode("Type");
            TypeName = node.Value;

            // BitSize is not read here but is written on serialize, so it keeps whatever value was
            // assigned elsewhere, 0 by default.
            node = subitemNode.SelectSingleNode("BitOffs");
            BitOffs = EcXmlUtility.ParseUint(serInfo, node);

            node = subitemNode.SelectSingleNode("Flags");
            if (node != null)
            {
                Flags = new EcEsiInfoOdFlags();
                Flags.DeserializeXml(serInfo, node);
            }
        }

        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("SubItem");

            if (SubIndex.HasValue)
            {
                // Written as a decimal string although it was read with the hex parser.
                writer.WriteElementString("SubIdx", SubIndex.ToString());
            }

            writer.WriteElementString("Name", Name);
            writer.WriteElementString("Type", TypeName);
            writer.WriteElementString("BitSize", BitSize.ToString());
            writer.WriteElementString("BitOffs", BitOffs.ToString());

            if (Flags != null)
            {
                Flags.SerializeToXml(writer);
            }

            writer.WriteEndElement();
        }
    }
}
