/*
 * Holds the Slots element of a modular device: a list of slots plus list-wide limits, PDO and
 * index increments, module-list download settings, slot group data and module PDO groups.
 * DeserializeXml reads the attributes first, then each Slot child through
 * EcEsiInfoSlot.DeserializeXml with this list as owner, then the SlotGroupData and ModulePdoGroup
 * children. SerializeToXml writes the same parts in the same order. Slots read their increments
 * from here whenever they set none of their own. FindSlotByNumber maps a 1-based slot number onto
 * the slot entries by their instance counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// This list is a abstract serialization object corresponding to an AE93xx [MODULAR DEVICE].
    /// CoE slots are a supported concept where slotgroups can contain multiple slots, that has
    /// similar PDO definition and behaviour. For single slotgroups no slots are defined.
    /// </summary>
    public class EcEsiInfoSlotList : List<EcEsiInfoSlot>
    {
        /// <summary>
        /// Null when the attribute was absent, so it can be left out on writing; a parse failure
        /// stores UInt32.MaxValue instead.
        /// </summary>
        public uint? MaxSlotCount { get; set; }
        
        public uint? MaxSlotGroupCount { get; set; }

        /// <summary>
        /// When an attribute was never set, the increment getters return built-in defaults: 0 for
        /// both PDO increments and for the group index increment, and 16 for SlotIndexIncrement.
        /// Serialization writes only the backing fields, so these defaults are not written out.
        /// Slots without their own value inherit them, e.g. 16 for SlotIndexIncrement.
        /// </summary>
        private UInt32? _slotPdoIncrement;
        public UInt32 SlotPdoIncrement
        {
            get { return _slotPdoIncrement ?? 0; }
            set { _slotPdoIncrement = value; }
        }

        private UInt32? _slotGroupPdoIncrement;
        public UInt32 SlotGroupPdoIncrement
        {
            get { return _slotGroupPdoIncrement ?? 0; }

            set { _slotGroupPdoIncrement = value; }
        }

        private UInt32? _slotIndexIncrement;
        public UInt32 SlotIndexIncrement
        {
            get { return _slotIndexIncrement ?? 16; }
            set { _slotIndexIncrement = value; }
        }

        private UInt32? _slotGroupIndexIncrement;
        public UInt32 SlotGroupIndexIncrement
        {
            get { return _slotGroupIndexIncrement ?? 0; }
            set { _slotGroupIndexIncrement = value; }
        }

        /// <summary>
        /// Unlike DownloadModuleAddressList, this flag is not nullable, so an absent attribute and
        /// an explicit false both read as false.
        /// </summary>
        public bool DownloadModuleIdentList { get; set; }

        /// <summary>
        /// Null means the attribute was absent; SerializeToXml hands the nullable value to
        /// WriteOptionalBoolAttr2.
        /// </summary>
        public bool? DownloadModuleAddressList { get; set; }

        public EcEsiTransitionType DownloadModuleListTransition { get; set; }

        public List<EcEsiInfoModulePdoGroup> ModulePdoGroupList { get; set; }

        public List<EcEsiInfoSlotGroupData> SlotGroupDataList { get; set; }

        public static EcEsiInfoSlotList DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator slotsNode)
        {

            // A missing Slots element yields null rather than an empty list, and serInfo is not
            // checked here.
            if (slotsNode == null)
                    return null;


            EcEsiInfoSlotList slotList = new EcEsiInfoSlotList();


            string maxSlotCountAttr = slotsNode.GetAttribute("MaxSlotCount", "");
            if (maxSlotCountAttr != String.Empty)
            {
                slotList.MaxSlotCount = EcXmlUtility.ParseHexInt(maxSlotCountAttr, serInfo, slotsNode);
                // UInt32.MaxValue from ParseHexInt is treated as a failed parse. An error is
                // reported and the value stays stored; the same check follows each numeric
                // attribute below.
                if (slotList.MaxSlotCount == UInt32.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotsNode, "Slots.MaxSlotCount (Attribute)");
                }
            }

            string maxSlotGroupCountAttr = slotsNode.GetAttribute("MaxSlotGroupCount", "");
            if (maxSlotGroupCountAttr != String.Empty)
            {
                slotList.MaxSlotGroupCount = EcXmlUtility.ParseHexInt(maxSlotGroupCountAttr, serInfo, slotsNode);
                if (slotList.MaxSlotGroupCount == UInt32.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotsNode, "Slots.MaxSlotGroupCount (Attribute)");
                }
            }

            string slotPdoIncrementAttr = slotsNode.GetAttribute("SlotPdoIncrement", "");
            if (slotPdoIncrementAttr != String.Empty)
            {
                // Setting the property fills the backing field, so an explicit value is written
                // back even when it equals the getter's default.
                slotList.SlotPdoIncrement = EcXmlUtility.ParseHexInt(slotPdoIncrementAttr, serInfo, slotsNode);
                if (slotList.SlotPdoIncrement == UInt32.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotsNode, "Slots.SlotPdoIncrement (Attribute)");
                }
            }

            string slotGroupPdoIncrementAttr = slotsNode.GetAttribute("SlotGroupPdoIncrement", "");
            if (slotGroupPdoIncrementAttr != String.Empty)
            {
                slotList.SlotGroupPdoIncrement = EcXmlUtility.ParseHexInt(slotGroupPdoIncrementAttr, serInfo, slotsNode);
                if (slotList.SlotGroupPdoIncrement == UInt32.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotsNode, "Slots.SlotGroupPdoIncrement (Attribute)");
                }
            }

            string slotIndexIncrement = slotsNode.GetAttribute("SlotIndexIncrement", "");
            if (slotIndexIncrement != String.Empty)
            {
                slotList.SlotIndexIncrement = EcXmlUtility.ParseHexInt(slotIndexIncrement, serInfo, slotsNode);
                if (slotList.SlotIndexIncrement == UInt32.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotsNode, "Slots.SlotIndexIncrement (Attribute)");
                }
            }

            string slotGroupIndexIncrement = slotsNode.GetAttribute("SlotGroupIndexIncrement", "");
            if (slotGroupIndexIncrement != String.Empty)
            {
                slotList.SlotGroupIndexIncrement = EcXmlUtility.ParseHexInt(slotGroupIndexIncrement, serInfo, slotsNode);
                if (slotList.SlotGroupIndexIncrement == UInt32.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotsNode, "Slots.SlotGroupIndexIncrement (Attribute)");
                }
            }

            string downloadModIdentsAttr = slotsNode.GetAttribute("DownloadModuleIdentList", "");
            if (downloadModIdentsAttr != string.Empty)
            {
                // Both download flags are read with the same boolean parser.
                // DownloadModuleAddressList stays null when its attribute is absent, while
                // DownloadModuleIdentList stays false.
                slotList.DownloadModuleIdentList = EcXmlUtility.ParseBoolean(serInfo, downloadModIdentsAttr);
            }

            string downloadModAddrAttr = slotsNode.GetAttribute("DownloadModuleAddressList", "");
            if (downloadModAddrAttr != string.Empty)
            {
                slotList.DownloadModuleAddressList = EcXmlUtility.ParseBoolean(serInfo, downloadModAddrAttr);
            }

            string downloadModListTransition = slotsNode.GetAttribute("DownloadModuleListTransition", "");
            if (downloadModListTransition != string.Empty)
            {
                // Only IP, PS and SO are accepted. Any other value, including an unknown one, is
                // reset to EUndef so that it is not written back out, and an error is reported.
                slotList.DownloadModuleListTransition = EcEsiTransitionTypeHelper.Parse(
                    EcEsiTransitionType.EUndef, downloadModListTransition);

                // All returns true only when the parsed value differs from each of the three
                // accepted types. This includes EUndef, the default handed to Parse for text it
                // does not map.
                EcEsiTransitionType[] acceptedTypes = { EcEsiTransitionType.EIp, EcEsiTransitionType.EPs, EcEsiTransitionType.ESo };
                if (acceptedTypes.All(t => t != slotList.DownloadModuleListTransition))
                {
                    slotList.DownloadModuleListTransition = EcEsiTransitionType.EUndef;
                    EcXmlUtility.ReportEsiError(serInfo, slotsNode, "Slots.DownloadModuleListTransition");
                }
            }

            // load children
            XPathNodeIterator slotEntryNodeIt = slotsNode.Select("Slot");
            while (slotEntryNodeIt.MoveNext())
            {
                // The list passes itself as owner, so each slot's increment fallbacks resolve to
                // the attributes read above.
                EcEsiInfoSlot slot = EcEsiInfoSlot.DeserializeXml(serInfo, slotEntryNodeIt.Current, slotList);
                slotList.Add(slot);
            }

            // SlotGroupDataList and ModulePdoGroupList are assigned fresh lists here, so after
            // reading both exist even when the XML has no such children.
            slotList.SlotGroupDataList = new List<EcEsiInfoSlotGroupData>();
            XPathNodeIterator slotGroupDataEntryIt = slotsNode.Select("SlotGroupData");
            while (slotGroupDataEntryIt.MoveNext())
            {
                EcEsiInfoSlotGroupData slotGroupData = EcEsiInfoSlotGroupData.DeserializeXml(serInfo, slotGroupDataEntryIt.Current);
                slotList.SlotGroupDataList.Add(slotGroupData);
            }

            slotList.ModulePdoGroupList = new List<EcEsiInfoModulePdoGroup>();
            XPathNodeIterator modGroupEntryIt = slotsNode.Select("ModulePdoGroup");
            while (modGroupEntryIt.MoveNext())
            {
                EcEsiInfoModulePdoGroup modulePdoGroup = EcEsiInfoModulePdoGroup.DeserializeXml(serInfo, modGroupEntryIt.Current);
                slotList.ModulePdoGroupList.Add(modulePdoGroup);
            }

            return slotList;
        }

        public void SerializeToXml(XmlWriter writer)
        {
            // Attributes are all written before the Slot children, since XmlWriter accepts
            // attributes only before element content.
            writer.WriteStartElement("Slots");

            // write attributes
            EcXmlUtility.WriteOptionalIntAttr(writer, "MaxSlotCount", MaxSlotCount);
            EcXmlUtility.WriteOptionalIntAttr(writer, "MaxSlotGroupCount", MaxSlotGroupCount);

            // Backing fields are passed, so increments that were never set, and therefore read as
            // defaults, are not written.
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotPdoIncrement", _slotPdoIncrement);
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotGroupPdoIncrement", _slotGroupPdoIncrement);
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotIndexIncrement", _slotIndexIncrement);
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotGroupIndexIncrement", _slotGroupIndexIncrement);

            EcXmlUtility.WriteOptionalBoolAttr(writer, "DownloadModuleIdentList", DownloadModuleIdentList);
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "DownloadModuleAddressList", DownloadModuleAddressList);

            // EUndef, which includes any transition rejected during reading, is left out.
            if (DownloadModuleListTransition != EcEsiTransitionType.EUndef)
                {
                writer.WriteAttributeString("DownloadModuleListTransition", DownloadModuleListTransition.GetName());
            }

            // write children
            foreach (EcEsiInfoSlot slot in this)
                slot.SerializeToXml(writer);

            // Children follow the read order: Slot entries, then SlotGroupData, then
            // ModulePdoGroup.
            foreach (EcEsiInfoSlotGroupData slotGroupData in SlotGroupDataList)
                slotGroupData.SerializeToXml(writer);

            foreach (EcEsiInfoModulePdoGroup modPdoGroup in ModulePdoGroupList)
                modPdoGroup.SerializeToXml(writer);
            
            writer.WriteEndElement();
        }


        /// <summary>
        /// Numbers slot instances from 1, giving each entry MaxInstances consecutive numbers in
        /// list order. Example: slots A (MaxInstances 2) and B (MaxInstances 3) give numbers 1 to 2
        /// to A and 3 to 5 to B. So 4 returns B, while 0 or 6 returns null. An entry with
        /// MaxInstances 0 takes no number at all.
        /// </summary>
        public EcEsiInfoSlot FindSlotByNumber(uint slotNumber)
        {
            uint i = 1;
            foreach (EcEsiInfoSlot slot in this)
            {
                for (UInt32 k = 0; k < slot.MaxInstances; k++)
                {
                    // i is incremented after the comparison, so it always holds the next number to
                    // hand out.
                    if (i++ == slotNumber)
                    {
                        return slot;
                    }
                }
            }
            return null;
        }

    }
}
