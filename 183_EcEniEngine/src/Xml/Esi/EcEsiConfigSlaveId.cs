/*
 * Writes and reads a slave's vendor identity as XML: an Id element that holds a Vendor element
 * (numeric Id attribute plus name text) and an EsiFileName element. SerializeXml writes the vendor
 * name only in language 1033, and DeserializeXml stores the name read back under the same
 * language. Missing parts found while reading are reported through EcXmlUtility.ReportEsiError.
 * DeviceData is neither written nor read here.
 */
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    public class EcEsiConfigSlaveId
    {
        public uint VendorId { get; set; }
        public EcEsiText VendorName { get; set; }
        public string EsiFileName { get; set; }
        public EcEsiDeviceData DeviceData { get; set; }

        public void SerializeXml(System.Xml.XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeXml: writer is null!"))
                return;

            writer.WriteStartElement("Id");
            writer.WriteStartElement("Vendor");
            writer.WriteAttributeString("Id", this.VendorId.ToString());
            // A null VendorName still writes the Vendor element, with empty text.
            writer.WriteValue((this.VendorName != null) ? this.VendorName.Get(1033) : "");
            writer.WriteEndElement();
            writer.WriteElementString("EsiFileName", this.EsiFileName != null ? this.EsiFileName : "");
            writer.WriteEndElement();
        }

        public void DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator idNode)
        {
            if (Logger.InternalError.AssertArgument(idNode != null, "DeserializeXml: idNode is null!"))
                return;

            XPathNavigator node = idNode.SelectSingleNode("Vendor");

            if (node == null)
            {
                // Returning here also skips EsiFileName, so it keeps its previous value.
                EcXmlUtility.ReportEsiError(serInfo, idNode, "Expected tag Device/Slave/Engine/Id/Vendor");
                return;
            } 
            else 
            {
                string attr = node.GetAttribute("Id", "");
                // GetAttribute gives an empty string for an absent attribute, so a missing and an
                // empty Id are both reported. VendorId then keeps its previous value, and reading
                // goes on.
                if (attr == string.Empty)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, "Expected attribute Device/Slave/Engine/Id/Vendor@Id");
                }
                else
                {
                    this.VendorId = EcXmlUtility.ParseUint(attr, serInfo, node);
                }
                // The name is taken even when the Id attribute was missing or reported.
                this.VendorName = new EcEsiText(node.Value, 1033);
            }

            node = idNode.SelectSingleNode("EsiFileName");
            if (node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, idNode, "Expected tag Device/Slave/Engine/Id/EsiFileName");
                return;
            } 
            else 
            {
                this.EsiFileName = node.Value;
            }
        }
    }
}
