/*
 * Holds the slots description of a device. It is itself the list of EcInfoSlot entries and also
 * carries the settings the slots share, such as slot counts, PDO and index increments and module
 * download flags. DeserializeXml reads the Slots attributes, then each Slot child, passing this
 * list to every slot so its increment properties can fall back to the list values. It then reads
 * the SlotGroupData and ModulePdoGroup children. SerializeToXml writes the same structure back in
 * that order. FindSlotByNumber maps a running slot number onto slots by their instance counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraneZa;
using System.Xml.XPath;
using System.Xml;

namespace EcEniEngine
{
    /// <summary>
    /// Parses the XML data for the slots description.
    /// </summary>
    /// <exclude />
    internal class EcInfoSlotList : List<EcInfoSlot>
    {
        #region Members

        /// <summary>
        /// Backing fields stay null while the attribute is absent. The getters substitute defaults,
        /// but SerializeToXml writes these fields, so a default is never emitted as an attribute.
        /// </summary>
        private uint? _slotPdoIncrement;
        private uint? _slotGroupPdoIncrement;
        private uint? _slotIndexIncrement;
        private uint? _slotGroupIndexIncrement;

        #endregion Members

        #region Properties

        /// <summary>
        /// Null when the attribute is absent; uint.MaxValue after a failed parse.
        /// </summary>
        public uint? MaxSlotCount { get; set; }
        public uint? MaxSlotGroupCount { get; set; }

        /// <summary>
        /// PDO increment between slots.
        /// </summary>
        public uint SlotPdoIncrement
        {
            get { return _slotPdoIncrement ?? 0; }
            set { _slotPdoIncrement = value; }
        }

        /// <summary>
        /// PDO increment between slot groups.
        /// </summary>
        public uint SlotGroupPdoIncrement
        {
            get { return _slotGroupPdoIncrement ?? 0; }
            set { _slotGroupPdoIncrement = value; }
        }

        /// <summary>
        /// Index increment between slots
        /// </summary>
        public uint SlotIndexIncrement
        {
            // Unlike the other three increments, an unset slot index increment defaults to 16, so
            // a slot that sets nothing also gets 16 through its own fallback getter.
            get { return _slotIndexIncrement ?? 16; }
            set { _slotIndexIncrement = value; }
        }

        /// <summary>
        /// Index increment between slot groups
        /// </summary>
        public uint SlotGroupIndexIncrement
        {
            get { return _slotGroupIndexIncrement ?? 0; }
            set { _slotGroupIndexIncrement = value; }
        }

        /// <summary>
        /// If set to 1, the module Idents shall be shown to the user.
        /// </summary>
        public bool DownloadModuleIdentList { get; set; }

        /// <summary>
        /// If set to 1, a fixed ModuleAddressList shall be passed to the
        /// Master on startup.
        /// </summary>
        public bool? DownloadModuleAddressList { get; set; }

        /// <summary>
        /// Optional transition number S -> I till which the modules shall be
        /// downloaded, if ModuleAddressList was activated
        /// </summary>
        public EcTransitionType DownloadModuleListTransition { get; set; }

        /// <summary>
        /// Both lists are created only by DeserializeXml, even when no matching child elements
        /// exist, and SerializeToXml iterates them, so they must be non-null before serializing.
        /// </summary>
        public List<EcInfoModulePdoGroup> ModulePdoGroupList { get; set; }
        public List<EcInfoSlotGroupData> SlotGroupDataList { get; set; }

        #endregion Properties

        /// <summary>
        /// Deserialize an ESI file into the SI representation data.
        /// </summary>
        /// <param name="serInfo">SI serInfo information.</param>
        /// <param name="slotsNode">XML node with slots info.</param>
        public static EcInfoSlotList DeserializeXml(EcSerializationInfo serInfo, XPathNavigator slotsNode)
        {
            // A null node gives null rather than an empty list, so callers must handle both.
            if (slotsNode == null)
            {
                return null;
            }

            EcInfoSlotList slotList = new EcInfoSlotList();

            // Get parameters
            String maxSlotCount = slotsNode.GetAttribute("MaxSlotCount", "");
            if (maxSlotCount != String.Empty)
            {
                // Int -> inf = empty
                slotList.MaxSlotCount = EcXmlUtility.ParseHexInt(maxSlotCount, serInfo, slotsNode);
                // The parse result is stored even on error, so MaxSlotCount can end up as
                // uint.MaxValue alongside the reported error.
                if (slotList.MaxSlotCount == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotsNode, "Slots.MaxSlotCount (Attribute)");
                }
            }

            String maxSlotGroupCount = slotsNode.GetAttribute("MaxSlotGroupCount", "");
            if (maxSlotGroupCount != String.Empty)
            {
                // Int -> inf = empty
                slotList.MaxSlotGroupCount = EcXmlUtility.ParseHexInt(maxSlotGroupCount, serInfo, slotsNode);
                if (slotList.MaxSlotGroupCount == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotsNode, "Slots.MaxSlotGroupCount (Attribute)");
                }
            }

            String slotPdoIncrement = slotsNode.GetAttribute("SlotPdoIncrement", "");
            if (slotPdoIncrement != String.Empty)
            {
                // Setting through the property fills the backing field, so the attribute counts as
                // explicitly set and is written back even if its value equals the default.
                slotList.SlotPdoIncrement = EcXmlUtility.ParseHexInt(slotPdoIncrement, serInfo, slotsNode);
                if (slotList.SlotPdoIncrement == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotsNode, "Slots.SlotPdoIncrement (Attribute)");
                }
            }

            String slotGroupPdoIncrement = slotsNode.GetAttribute("SlotGroupPdoIncrement", "");
            if (slotGroupPdoIncrement != String.Empty)
            {
                slotList.SlotGroupPdoIncrement = EcXmlUtility.ParseHexInt(slotGroupPdoIncrement, serInfo, slotsNode);
                if (slotList.SlotGroupPdoIncrement == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotsNode, "Slots.SlotGroupPdoIncrement (Attribute)");
                }
            }

            String slotIndexIncrement = slotsNode.GetAttribute("SlotIndexIncrement", "");
            if (slotIndexIncrement != String.Empty)
            {
                slotList.SlotIndexIncrement = EcXmlUtility.ParseHexInt(slotIndexIncrement, serInfo, slotsNode);
                // Reading the property back here returns the value just set, not the default of
                // 16, because the backing field is now non-null.
                if (slotList.SlotIndexIncrement == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotsNode, "Slots.SlotIndexIncrement (Attribute)");
                }
            }

            String slotGroupIndexIncrement = slotsNode.GetAttribute("SlotGroupIndexIncrement", "");
            if (slotGroupIndexIncrement != String.Empty)
            {
                slotList.SlotGroupIndexIncrement = EcXmlUtility.ParseHexInt(slotGroupIndexIncrement, serInfo, slotsNode);
                if (slotList.SlotGroupIndexIncrement == uint.MaxValue) // Error
                {
                    EcXmlUtility.ReportEsiError(serInfo, slotsNode, "Slots.SlotGroupIndexIncrement (Attribute)");
                }
            }

            // Boolean -> false = empty
            String downloadModuleIdentList = slotsNode.GetAttribute("DownloadModuleIdentList", "");
            if (downloadModuleIdentList != String.Empty)
            {
                // An absent attribute leaves this false, the same state as an explicit false.
                slotList.DownloadModuleIdentList = EcXmlUtility.ParseBoolean(serInfo, downloadModuleIdentList);
            }

            // Boolean -> null = empty
            String downloadModuleAddressList = slotsNode.GetAttribute("DownloadModuleAddressList", "");
            if (downloadModuleAddressList != String.Empty)
            {
                // Being nullable, this keeps an absent attribute apart from an explicit false.
                slotList.DownloadModuleAddressList = EcXmlUtility.ParseBoolean(serInfo, downloadModuleAddressList);
            }

            // Transition type
            string downloadModuleListTransition = slotsNode.GetAttribute("DownloadModuleListTransition", "");
            if (downloadModuleListTransition != String.Empty)
            {
                // Parse receives EUndef as its receiver value; the result is then checked below
                // against the allowed set.
                slotList.DownloadModuleListTransition = EcTransitionTypeHelper.Parse(EcTransitionType.EUndef, downloadModuleListTransition);
                // Only the IP, PS and SO transitions are accepted; any other value is reported and
                // stored as EUndef.
                if (new[] { EcTransitionType.EIp, EcTransitionType.EPs, EcTransitionType.ESo }.All(t => t != slotList.DownloadModuleListTransition))
                {
                    // If the value doesn't match any of these we handle it by reverting back to undef.
                    slotList.DownloadModuleListTransition = EcTransitionType.EUndef;
                    // The error is reported after the value has been reset, so the stored state is
                    // EUndef whether or not the text parsed.
                    EcXmlUtility.ReportEsiError(serInfo, slotsNode, "Slots.DownloadModuleListTransition");
                }
            }

            // Read the <Slot> nodes.
            XPathNodeIterator slotNodeIt = slotsNode.Select("Slot");
            while (slotNodeIt.MoveNext())
            {
                // Each slot keeps a reference to this list, and its increment getters read the
                // list when called, so list values set above are seen through the slot.
                EcInfoSlot slot = EcInfoSlot.DeserializeXml(serInfo, slotNodeIt.Current, slotList);
                // Slots are added in document order, which FindSlotByNumber relies on for
                // numbering.
                slotList.Add(slot);
            }

            // Read the <SlotGroupData> nodes.
            slotList.SlotGroupDataList = new List<EcInfoSlotGroupData>();
            XPathNodeIterator slotGroupDataNodeIt = slotsNode.Select("SlotGroupData");
            while (slotGroupDataNodeIt.MoveNext())
            {
                EcInfoSlotGroupData slotGroupData = EcInfoSlotGroupData.DeserializeXml(serInfo, slotGroupDataNodeIt.Current);
                slotList.SlotGroupDataList.Add(slotGroupData);
            }

            // Read the <ModulePdoGroup> nodes.
            slotList.ModulePdoGroupList = new List<EcInfoModulePdoGroup>();

            XPathNodeIterator modulePdoGroupNodeIt = slotsNode.Select("ModulePdoGroup");
            while (modulePdoGroupNodeIt.MoveNext())
            {
                EcInfoModulePdoGroup modulePdoGroup = EcInfoModulePdoGroup.DeserializeXml(serInfo, modulePdoGroupNodeIt.Current);
                slotList.ModulePdoGroupList.Add(modulePdoGroup);
            }

            return slotList;
        }

        /// <summary>
        /// Serialize as Xml.
        /// </summary>
        public void SerializeToXml(XmlWriter writer)
        {
            writer.WriteStartElement("Slots");

            EcXmlUtility.WriteOptionalIntAttr(writer, "MaxSlotCount", MaxSlotCount);
            EcXmlUtility.WriteOptionalIntAttr(writer, "MaxSlotGroupCount", MaxSlotGroupCount);
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotPdoIncrement", _slotPdoIncrement);
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotGroupPdoIncrement", _slotGroupPdoIncrement);
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotIndexIncrement", _slotIndexIncrement);
            EcXmlUtility.WriteOptionalIntAttr(writer, "SlotGroupIndexIncrement", _slotGroupIndexIncrement);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "DownloadModuleIdentList", DownloadModuleIdentList);
            // The nullable flag goes through the separate helper that accepts a bool?.
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "DownloadModuleAddressList", DownloadModuleAddressList);
            // EUndef stands for both an absent attribute and a rejected one, so neither case is
            // written back.
            if (DownloadModuleListTransition != EcTransitionType.EUndef)
            {
                writer.WriteAttributeString("DownloadModuleListTransition", EcTransitionTypeHelper.GetName(DownloadModuleListTransition));
            }

            // Child order is slots, then slot group data, then PDO groups, matching the order the
            // reader collects them.
            foreach (EcInfoSlot slot in this)
            {
                slot.SerializeToXml(writer);
            }

            foreach (EcInfoSlotGroupData slotGroupData in SlotGroupDataList)
            {
                slotGroupData.SerializeToXml(writer);
            }

            foreach (EcInfoModulePdoGroup modulePdoGroup in ModulePdoGroupList)
            {
                modulePdoGroup.SerializeToXml(writer);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Find slot by a total slot number.
        /// </summary>
        public EcInfoSlot FindSlotByNumber(uint slotNumber)
        {
            // Numbers are 1-based and each slot takes MaxInstances consecutive numbers in list
            // order. With slots A (MaxInstances 2) and B (MaxInstances 3), numbers 1 and 2 give A,
            // 3 to 5 give B, and 6 gives null.
            uint i = 1;
            foreach (EcInfoSlot slot in this)
            {
                // A slot with MaxInstances 0 takes no numbers and can never be returned.
                for (uint j = 0; j < slot.MaxInstances; j++)
                {
                    // The comparison uses the value before incrementing, so i is the number of the
                    // current instance; a slotNumber of 0 never matches.
                    if (i++ == slotNumber)
                    {
                        return slot;
                    }
                }
            }
            // Reached when slotNumber is 0 or exceeds the sum of all MaxInstances.
            return null;
        }
    }
}
