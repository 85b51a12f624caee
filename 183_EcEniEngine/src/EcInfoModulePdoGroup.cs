/*
 * Reads and writes one ModulePdoGroup element of a slots description. The element carries three
 * optional attributes: a decimal Alignment and hex RxPdo and TxPdo values. An absent attribute
 * comes back from GetAttribute as an empty string and leaves its property null, so a missing value
 * stays distinct from zero when SerializeToXml writes it back.
 */
using System;
using System.Xml.XPath;

namespace EcEniEngine
{
    /// <summary>
    /// Parses the XML data for module PDO groups.
    /// </summary>
    /// <exclude />
    internal class EcInfoModulePdoGroup
    {
        #region Properties

        /// <summary>
        /// Null means the attribute was absent; uint.MaxValue means it was present but failed to
        /// parse.
        /// </summary>
        public uint? Alignment { get; set; }
        public uint? RxPdo { get; set; }
        public uint? TxPdo { get; set; }

        #endregion Properties

        /// <summary>
        /// Deserialize an ESI file into the SI representation data.
        /// </summary>
        /// <param name="serInfo">SI information.</param>
        /// <param name="moduleGroupNode">XML node with module PDO group info.</param>
        public static EcInfoModulePdoGroup DeserializeXml(EcSerializationInfo serInfo, XPathNavigator moduleGroupNode)
        {
            EcInfoModulePdoGroup result = new EcInfoModulePdoGroup();

            // Alignment
            String alignment = moduleGroupNode.GetAttribute("Alignment", "");
            if (alignment != String.Empty)
            {
                // Alignment is parsed as a plain unsigned number, unlike the two PDO attributes
                // below, which are hex.
                result.Alignment = EcXmlUtility.ParseUint(alignment, serInfo, moduleGroupNode);
                // The failed value stays stored after the error is reported, so callers see
                // uint.MaxValue rather than null.
                if (result.Alignment == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, moduleGroupNode, "Slots.ModulePdogroup.Alignment (Attribute)");
                }
            }

            // Read the RxPdo attribute.
            String rxPdo = moduleGroupNode.GetAttribute("RxPdo", "");
            if (rxPdo != String.Empty)
            {
                result.RxPdo = EcXmlUtility.ParseHexInt(rxPdo, serInfo, moduleGroupNode);
                if (result.RxPdo == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, moduleGroupNode, "Slots.ModulePdogroup.RxPdo (Attribute)");
                }
            }


            // Read the TxPdo attribute.
            String txPdo = moduleGroupNode.GetAttribute("TxPdo", "");
            if (txPdo != String.Empty)
            {
                result.TxPdo = EcXmlUtility.ParseHexInt(txPdo, serInfo, moduleGroupNode);
                if (result.TxPdo == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, moduleGroupNode, "Slots.ModulePdogroup.TxPdo (Attribute)");
                }
            }

            return result;
        }

        /// <summary>
        /// Serialize as Xml.
        /// </summary>
        public void SerializeToXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("ModulePdoGroup");

            // Alignment is written with the integer helper and the PDO values with the hex helper,
            // matching how each was read.
            EcXmlUtility.WriteOptionalIntAttr(writer, "Alignment", Alignment);
            EcXmlUtility.WriteOptionalHexAttr(writer, "RxPdo", RxPdo);
            EcXmlUtility.WriteOptionalHexAttr(writer, "TxPdo", TxPdo);

            writer.WriteEndElement();
        }
    }
}
