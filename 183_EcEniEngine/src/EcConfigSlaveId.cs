/*
 * Holds the vendor identification of a slave and the name of the ESI file it refers to, and moves
 * them to and from an Id XML element. SerializeXml writes the vendor number as an attribute with
 * the vendor name as text, followed by EsiFileName. DeserializeXml reads the same layout back.
 * DeviceData is neither written nor read here.
 */
#region Header

using System;
using System.Xml;
using System.Xml.XPath;

#endregion Header

/// <summary>EC-Engineer API</summary>
namespace EcEniEngine
{
    /// <summary>Slave vendor identification reference into ESI file</summary>
    internal class EcConfigSlaveId
    {
        /// <summary>Vendor identification number</summary>
        public UInt32 VendorId { get; set; }

        /// <summary>Vendor name</summary>
        public string VendorName { get; set; }

        /// <summary>Reference to an ESI file</summary>
        public string EsiFileName { get; set; }

        /// <summary>Reference to ESI device data</summary>
        public EcDeviceData DeviceData { get; set; }

        /// <summary>Serialize to Xml</summary>
        /// <param name="writer">Xml writer</param>
        public void SerializeXml(XmlWriter writer)
        {
            writer.WriteStartElement("Id");
            writer.WriteStartElement("Vendor");
            writer.WriteAttributeString("Id", VendorId.ToString());
            // A null vendor name or file name is written as an empty value, so both elements
            // always appear.
            writer.WriteValue(VendorName ?? "");
            writer.WriteEndElement();
            writer.WriteElementString("EsiFileName", EsiFileName ?? "");
            writer.WriteEndElement();
        }

        /// <summary>Deserialize from Xml</summary>
        /// <param name="serInfo">Serialization informations</param>
        /// <param name="idNode">Xml Node</param>
        public void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator idNode)
        {
            XPathNavigator va_Node = idNode.SelectSingleNode("Vendor");
            if (va_Node == null)
            {
                // Without a Vendor element the whole read stops, so EsiFileName is not read
                // either.
                EcXmlUtility.ReportEsiError(serInfo, idNode, "Expected tag Device/Slave/Engine/Id/Vendor");
                return;
            }
            else
            {
                string vaId = va_Node.GetAttribute("Id", "");
                // An empty or missing Id attribute is reported and VendorId keeps its previous
                // value, but the vendor name below is still taken.
                if (vaId == string.Empty)
                {
                    EcXmlUtility.ReportEsiError(serInfo, va_Node, "Expected attribute Device/Slave/Engine/Id/Vendor@Id");
                }
                else
                {
                    VendorId = EcXmlUtility.ParseUint(vaId, serInfo, va_Node);
                }
            }
            // The navigator's Value is the element's text content, which is the vendor name
            // written by SerializeXml.
            VendorName = va_Node.Value;

            XPathNavigator esiNode = idNode.SelectSingleNode("EsiFileName");

            if (esiNode == null)
            {
                // A missing EsiFileName is reported and the property keeps its previous value.
                EcXmlUtility.ReportEsiError(serInfo, idNode, "Expected tag Device/Slave/Engine/Id/EsiFileName");
            }
            else
            {
                EsiFileName = esiNode.Value;
            }
        }
    }
}
