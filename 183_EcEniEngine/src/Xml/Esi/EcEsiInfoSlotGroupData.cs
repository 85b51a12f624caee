using System;
using System.Xml.XPath;
using DraneZa;
using System.Xml;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Data of a "SlotGroupData" element.
    /// </summary>
    public class EcEsiInfoSlotGroupData
    {
        /// <summary>
        /// Gets or sets the slot group of the slot group.
        /// </summary>
        public uint SlotGroup { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="EcEsiText"/> from element "Name".
        /// </summary>
        public EcEsiText Name { get; set; }

        /// <summary>
        /// Gets or sets the ImageData element, if not null.
        /// </summary>
        public byte[] ImageData { get; set; }
		
		/// <summary>
		/// Overrides the ToString method.
		/// </summary>
		/// <returns>The name of the slot group for language 1033, or an empty string.</returns>
		public override string ToString()
		{
			// Language 1033 is English (United States); other languages are not tried.
			return Name != null ? Name.Get(1033) : "";
		}

        /// <summary>
        /// Deserializes a "SlotGroupData" node into a new instance of EcEsiInfoSlotGroupData.
        /// </summary>
		/// <param name="serInfo">Used to report deserialize errors.</param>
		/// <param name="slotGroupDataNode">The node to deserialize.</param>
        /// <returns>The new instance, or null if an argument is null.</returns>
        public static EcEsiInfoSlotGroupData DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator slotGroupDataNode)
        {
		    if (Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null."))
			    return null;

		    if (Logger.InternalError.AssertArgument(slotGroupDataNode != null, "DeserializeXml: slotGroupDataNode is null."))
			    return null;

            EcEsiInfoSlotGroupData slotGroupData = new EcEsiInfoSlotGroupData();

            string tmpAttr = slotGroupDataNode.GetAttribute("SlotGroup", "");

            // SlotGroup is not nullable, so a missing attribute leaves 0 and is written back as 0.
            if (tmpAttr != string.Empty)
            {
                slotGroupData.SlotGroup = EcXmlUtility.ParseHexInt(tmpAttr, serInfo, slotGroupDataNode);

                // A parse failure leaves uint.MaxValue in SlotGroup, which is then serialized.
                if (slotGroupData.SlotGroup == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotGroupDataNode, "Slots.SlotGroupData.SlotGroup (Attribute)");
                }
            }

            slotGroupData.Name = EcXmlUtility.ParseMultiLangText(slotGroupDataNode, "Name");

            // No XML source is passed here, unlike ModuleClass, which passes
            // serInfo.CurrentXmlSource.
            slotGroupData.ImageData = EcXmlUtility.ParseImage(serInfo, slotGroupDataNode, null);

            return slotGroupData;
        }

        /// <summary>
        /// Serializes this instance as a "SlotGroupData" element.
        /// </summary>
		/// <param name="writer">The XmlWriter to write to.</param>
        public void SerializeToXml(XmlWriter writer)
        {
		    if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null."))
			    return;
			    
            writer.WriteStartElement("SlotGroupData");

            writer.WriteAttributeString("SlotGroup", EcXmlUtility.ToHexDec(SlotGroup));

            EcXmlUtility.WriteMultiLangText(writer, "Name", Name);

            if (ImageData != null)
            {
                // Written as ImageData16x14 hex binary, whatever element ParseImage read it from.
                writer.WriteElementString("ImageData16x14", EcXmlUtility.ToHexBinary(ImageData));
            }

            writer.WriteEndElement();
        }
    }
}
