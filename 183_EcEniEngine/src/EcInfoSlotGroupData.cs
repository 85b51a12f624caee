using System;
using System.Xml.XPath;

namespace EcEniEngine
{
    /// <summary>
    /// Parses the XML data for slot group data.
    /// </summary>
    /// <exclude />
    internal class EcInfoSlotGroupData
    {
        #region Properties

        /// <summary>
        /// SlotGroup stays 0 when the attribute is absent, and 0 is always written back out.
        /// </summary>
        public UInt32 SlotGroup { get; set; }
        public String Name { get; set; }
        public byte[] ImageData { get; set; }

        #endregion Properties

        #region Overrides

        public override string ToString()
        {
            return Name;
        }

        #endregion Overrides

        /// <summary>
        /// Deserialize an ESI file into the SI representation data.
        /// </summary>
        /// <param name="serInfo">serInfo information.</param>
        /// <param name="slotGroupDataNode">XML node with slot group data.</param>
        public static EcInfoSlotGroupData DeserializeXml(EcSerializationInfo serInfo, XPathNavigator slotGroupDataNode)
        {
            EcInfoSlotGroupData result = new EcInfoSlotGroupData();

            // Get parameters
            String slotGroup = slotGroupDataNode.GetAttribute("SlotGroup", "");
            if (slotGroup != String.Empty)
            {
                // On a parse error SlotGroup is left at uint.MaxValue after reporting, not reset
                // to 0.
                result.SlotGroup = EcXmlUtility.ParseHexInt(slotGroup, serInfo, slotGroupDataNode);
                if (result.SlotGroup == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotGroupDataNode, "Slots.SlotGroupData.SlotGroup (Attribute)");
                }
            }

            result.Name = EcXmlUtility.ParseMultiLangText(serInfo, slotGroupDataNode, "Name");
            // A null XML source is passed here, while slots and module classes pass
            // serInfo.CurrentXmlSource.
            result.ImageData = EcXmlUtility.ParseImage(serInfo, slotGroupDataNode, (string)null);

            return result;
        }

        /// <summary>
        /// Serialize as Xml.
        /// </summary>
        public void SerializeToXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("SlotGroupData");

            // SlotGroup is written unconditionally, so an input without the attribute gains
            // SlotGroup 0 on output.
            writer.WriteAttributeString("SlotGroup", EcXmlUtility.ToHexDec(SlotGroup));

            // Output name and image data.
            if (Name != null)
            {
                writer.WriteElementString("Name", Name);
            }

            if (ImageData != null)
            {
                writer.WriteElementString("ImageData16x14", EcXmlUtility.ToHexBinary(ImageData));
            }

            writer.WriteEndElement();
        }
    }
}
