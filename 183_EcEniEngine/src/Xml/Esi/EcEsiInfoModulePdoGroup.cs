/*
 * Reads the three optional attributes of a ModulePdoGroup element into nullable properties and
 * writes them back as attributes. Alignment goes through the unsigned parser, while RxPdo and
 * TxPdo go through the hex parser. Serialization pairs each property with the matching integer or
 * hex attribute writer. A property stays null when its attribute is absent or empty.
 */
using System;
using System.Xml.XPath;
using DraneZa;
using System.Xml;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Data of a "ModulePdoGroup" element.
    /// </summary>
    public class EcEsiInfoModulePdoGroup
    {
        public uint? Alignment { get; set; }
        
        public uint? RxPdo { get; set; }
        
        public uint? TxPdo { get; set; }

        /// <summary>
        /// Deserializes a "ModulePdoGroup" node into a new instance of EcEsiInfoModulePdoGroup.
        /// </summary>
		/// <param name="serInfo">Used to report deserialize errors.</param>
		/// <param name="moduleGroupNode">The node to deserialize.</param>
        /// <returns>The new instance, or null if an argument is null.</returns>
        public static EcEsiInfoModulePdoGroup DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator moduleGroupNode)
        {
		    // Both null checks return null before any object is built, so callers must handle a
		    // null result.
		    if (Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null."))
		    {
			    return null;
		    }

		    if (Logger.InternalError.AssertArgument(moduleGroupNode != null, "DeserializeXml: moduleGroupNode is null."))
		    {
			    return null;
		    }

            EcEsiInfoModulePdoGroup moduleGroup = new EcEsiInfoModulePdoGroup();

            // GetAttribute yields an empty string rather than null for a missing attribute, so the
            // comparison below covers both a missing and an empty value.
            string tmpAttr = moduleGroupNode.GetAttribute("Alignment", "");

            if (tmpAttr != string.Empty)
            {
                moduleGroup.Alignment = EcXmlUtility.ParseUint(tmpAttr, serInfo, moduleGroupNode);

                // A uint.MaxValue result is treated as a parse failure: the error is reported, but
                // the property keeps that value, so Alignment then reads 4294967295 rather than
                // null.
                if (moduleGroup.Alignment == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, moduleGroupNode, "Slots.ModulePdogroup.Alignment (Attribute)");
                }
            }

            tmpAttr = moduleGroupNode.GetAttribute("RxPdo", "");

            if (tmpAttr != string.Empty)
            {
                // Unlike Alignment, the PDO indexes are read with the hex parser, and the same
                // uint.MaxValue check follows.
                moduleGroup.RxPdo = EcXmlUtility.ParseHexInt(tmpAttr, serInfo, moduleGroupNode);

                if (moduleGroup.RxPdo == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, moduleGroupNode, "Slots.ModulePdogroup.RxPdo (Attribute)");
                }
            }

            tmpAttr = moduleGroupNode.GetAttribute("TxPdo", "");

            if (tmpAttr != string.Empty)
            {
                moduleGroup.TxPdo = EcXmlUtility.ParseHexInt(tmpAttr, serInfo, moduleGroupNode);

                if (moduleGroup.TxPdo == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, moduleGroupNode, "Slots.ModulePdogroup.TxPdo (Attribute)");
                }
            }

            return moduleGroup;
        }

        /// <summary>
        /// Serializes this instance as a "ModulePdoGroup" element.
        /// </summary>
		/// <param name="writer">The XmlWriter to write to.</param>
        public void SerializeToXml(XmlWriter writer)
        {
		    if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null."))
			    return;
			    
            writer.WriteStartElement("ModulePdoGroup");

            // The writers follow the read order, and the hex writer is paired with the hex-parsed
            // PDO values.
            EcXmlUtility.WriteOptionalIntAttr(writer, "Alignment", Alignment);
            EcXmlUtility.WriteOptionalHexAttr(writer, "RxPdo", RxPdo);
            EcXmlUtility.WriteOptionalHexAttr(writer, "TxPdo", TxPdo);

            writer.WriteEndElement();
        }
    }
}
