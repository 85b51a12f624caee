using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{   
    /// <summary>
    /// Represents the Info node of an object in the object directory or a DataType with optional default and reserved data values.
    /// Not used in the machine readable object dictionary section of ENI.
    /// </summary>
    public class EcEsiInfoOdObjectInfo
    {
        /// <summary>
        /// Optional default string.
        /// </summary>
        public string DefaultString { get; set; }
        /// <summary>
        /// Optional minimum data.
        /// </summary>
        public byte[] MinData { get; set; }
        /// <summary>
        /// Optional maximum data.
        /// </summary>
        public byte[] MaxData { get; set; }
        /// <summary>
        /// Optional default data.
        /// </summary>
        public byte[] DefaultData { get; set; }
        /// <summary>
        /// Optional minimally allowed value.
        /// </summary>
        public UInt64? MinValue { get; set; }
        /// <summary>
        /// Optional maximally allowed value.
        /// </summary>
        public UInt64? MaxValue { get; set; }
        /// <summary>
        /// Optional default value.
        /// </summary>
        public UInt64? DefaultValue { get; set; }
        /// <summary>
        /// Optional list of sub items.
        /// </summary>
        public List<EcEsiInfoOdSubItem> SubItems { get; private set; }
        /// <summary>
        /// Optional display name.
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// Optional unit.
        /// </summary>
        public UInt32? Unit { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public EcEsiInfoOdObjectInfo()
        {
            // SubItems is always non-null, so serialization can iterate it without checks.
            SubItems = new List<EcEsiInfoOdSubItem>();
        }

        /// <summary>
        /// Converts the XPath node string to an 64-bit integer.
        /// <para>
        /// Value hex strings are parsed preserving the 64-bit two's complement
        /// notation instead to give an 65-bit value with the 64th bit as sign bit.
        /// e.g. 9223372036854775808 ul = 0x8000000000000000 gets converted to
        /// -9223372036854775808 l = 0x8000000000000000.
        /// </para>
        /// </summary>
        /// <returns>64-bit value.</returns>
        private static UInt64 Parse64(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (Logger.InternalError.AssertArgument(node != null && node.Value != null, "Parse64: node is null"))
                return UInt64.MaxValue / 2;

            // Negative values are parsed as signed and cast bit for bit, e.g. "-1" becomes
            // 0xFFFFFFFFFFFFFFFF; the sign is not kept separately.
            if (node.Value.Trim().StartsWith("-")) // Specified might be 2's complement, treat is as Int64.
                return (UInt64) EcXmlUtility.ParseHexInt64(node.Value, serInfo, node);
            return EcXmlUtility.ParseHexUInt64(node.Value, serInfo, node);
        }

        /// <summary>
        /// Deserializes the parent node of an object from Xml.
        /// </summary>
        /// <param name="serInfo">Meta information and error collection.</param>
        /// <param name="objInfoNode">Xml object info tag navigator.</param>
        public void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator objInfoNode)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null && objInfoNode != null, "DeserializeXml: serInfo or objInfoNode is null!"))
                return;

            XPathNavigator defaultStringNode = objInfoNode.SelectSingleNode("DefaultString");
            XPathNavigator minDataNode = objInfoNode.SelectSingleNode("MinData");
            XPathNavigator maxDataNode = objInfoNode.SelectSingleNode("MaxData");
            XPathNavigator defaultDataNode = objInfoNode.SelectSingleNode("DefaultData");
            XPathNavigator minValueNode = objInfoNode.SelectSingleNode("MinValue");
            XPathNavigator maxValueNode = objInfoNode.SelectSingleNode("MaxValue");
            XPathNavigator defaultValueNode = objInfoNode.SelectSingleNode("DefaultValue");
            XPathNavigator displayNameNode = objInfoNode.SelectSingleNode("DisplayName");
            XPathNavigator unitNode = objInfoNode.SelectSingleNode("Unit");
            // Deserialize SubItems
            XPathNodeIterator subItemNodeIt = objInfoNode.Select("SubItem");

            if(null!=defaultStringNode)
            {
                // optional
                 DefaultString = defaultStringNode.Value;
            }

            if(null!=minDataNode)
            {
                // optional
                MinData = EcXmlUtility.ParseHexBinary(minDataNode.Value);
            }

            if(null!=maxDataNode)
            {
                // optional
                MaxData = EcXmlUtility.ParseHexBinary(maxDataNode.Value);
            }

            if(null!=defaultDataNode)
            {
                // optional
                DefaultData = EcXmlUtility.ParseHexBinary(defaultDataNode.Value);
            }
            

            if (null != minValueNode)
            {
                // optional
                MinValue = Parse64(serInfo, minValueNode);
            }

            if (null != maxValueNode)
            {
                // optional
                MaxValue = Parse64(serInfo, maxValueNode);
            }

            if (null != defaultValueNode)
            {
                // optional
                DefaultValue = Parse64(serInfo, defaultValueNode);
            }

            if(null!=displayNameNode)
            {
                // optional
                DisplayName = displayNameNode.Value;
            }
            
            if(null!=unitNode)
            {
                // optional
                Unit = EcXmlUtility.ParseHexUInt32(serInfo, unitNode);
            }

            while (subItemNodeIt.MoveNext())
            {
                Debug.Assert(subItemNodeIt.Current != null, "subItemNodeIt.Current != null");

                EcEsiInfoOdSubItem newSubItem = new EcEsiInfoOdSubItem(this);

                newSubItem.DeserializeXml(serInfo, subItemNodeIt.Current);

                // Sub items are kept in document order, with no duplicate check.
                SubItems.Add(newSubItem);
            }
        }

        /// <summary>
        /// Serializes the parent node of an object to Xml.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        public void SerializeToXml(XmlWriter writer)
        {
            if(Logger.InternalError.AssertArgument(writer!=null,"SerializeToXml: writer is null!"))
                return;

            writer.WriteStartElement("Info");
            if (null!=DefaultString)
            {
                writer.WriteElementString("DefaultString",DefaultString);
            }
            if (MinData != null)
            {
                writer.WriteElementString("MinData", EcXmlUtility.ToHexBinary(MinData));
            }
            if (MaxData != null)
            {
                writer.WriteElementString("MaxData", EcXmlUtility.ToHexBinary(MaxData));
            }
            if (DefaultData != null)
            {
                writer.WriteElementString("DefaultData", EcXmlUtility.ToHexBinary(DefaultData));
            }

            if (MinValue != null)
            {
                // A value read from a negative number is written back as its unsigned
                // two's-complement form, e.g. "-1" returns as the 0xFFFFFFFFFFFFFFFF value.
                writer.WriteElementString("MinValue", EcXmlUtility.ToHexDec((UInt64)MinValue));
            }

            if (MaxValue != null)
            {
                writer.WriteElementString("MaxValue", EcXmlUtility.ToHexDec((UInt64)MaxValue));
            }

            if (DefaultValue != null)
            {
                writer.WriteElementString("DefaultValue", EcXmlUtility.ToHexDec((UInt64)DefaultValue));
            }
            if (null != DisplayName)
            {
                writer.WriteElementString("DisplayName",DisplayName);
            }

            if (Unit != null)
            {
                writer.WriteElementString("Unit", EcXmlUtility.ToHexDec((UInt32)Unit));
            }
            // Sub items are written after all scalar fields, so the element order of the input is
            // not preserved.
            foreach (EcEsiInfoOdSubItem subItem in SubItems)
            {
                subItem.SerializeToXml(writer);
            }

            writer.WriteEndElement();
        }
    }
}
