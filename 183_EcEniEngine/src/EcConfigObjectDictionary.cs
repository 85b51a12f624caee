/*
 * Holds one slave's engine settings. It decides where the slave's PDO lists, CoE init commands and
 * object-dictionary profile come from: the modular-device configuration, the distributed-clock
 * dependency or the slave's information set, depending on the MDP feature flags and safety role.
 * It also writes these settings to a "Settings" XML element and reads them back, and removes init
 * commands from the slave's lists. EcConfigSlotData carries one slot's PDOs, commands and profile,
 * and EcConfigSlotDataOrg keeps a cloned snapshot of that data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using EcEniEngine;
using DraneZa;

namespace EcEniEngine
{
    /// <summary>
    /// Settings attached to one EcConfigSlave. The constructor wires the slot/module pairs,
    /// previous-port and group settings to that slave, and the data getters below read from
    /// Slave.Information and Slave.Dependency at each call.
    /// </summary>
    internal class EcConfigSlaveSettings
    {
        public enum ESafetyDeviceType
        {
            ENoSafetyDevice,
            ESafetyMaster,
            ESafetySlave
        }

        /// <summary>
        /// EMdpDisabled is zero and is not a real bit, so it cannot be tested with '&amp;';
        /// HasMdpFeature handles it as a separate case.
        /// </summary>
        [Flags]
        public enum MdpFeatureFlag : UInt32
        {
            EMdpDisabled = 0x00000000,
            EMdpPdos = 0x00000001,
            EMdpCoeInitCmds = 0x00000002,
            EMdpObjectDictionary = 0x00000004
        }

        public EcConfigSlave Slave { get; set; }
        public UInt32 PhysAddr { get; set; }
        public UInt32 UniqueId { get; set; }
        public bool HasPreviousPort { get; set; }
        /// <summary>
        /// Only written to XML when HasPreviousPort is true; DeserializeXml sets that flag from
        /// whether a PreviousPort element exists.
        /// </summary>
        public EcConfigPortConnection PreviousPort { get; protected set; }
        public bool UseLrw { get; set; }
        public EcConfigSlaveGroupSettings GroupSettings { get; protected set; }
        public bool CheckVendorId { get; set; }
        /// <summary>
        /// Serialized under the element name "MailboxAccessTimeout".
        /// </summary>
        public UInt32 MailboxAccessTimout { get; set; }
        public EcMboxStateModeType MailboxStateMode { get; set; }
        public bool MboxStateSupported { get; set; }
        public UInt32 MailboxPollPeriod { get; set; }
        /// <summary>
        /// The two nullable mailbox sizes are not written by SerializeXml or read by
        /// DeserializeXml.
        /// </summary>
        public UInt32? MailBoxInputSize { get; set; }
        public UInt32? MailBoxOutputSize { get; set; }
        public EcConfigSlotModulePairList SlotModulePairs { get; protected set; }

        /// <summary>
        /// Chooses a source in a fixed order: null without information; the modular-device output
        /// PDOs when the PDO MDP feature is on (null if no modular config exists); the DC
        /// dependency's list when DC is supported and that list is non-empty; otherwise the
        /// information set's list. The chosen list object itself is returned, so callers that edit
        /// it edit the source.
        /// </summary>
        public List<EcInfoPdo> OutputPdos
        {
            get
            {
                EcInformationSet info = Slave.Information;
                if (info == null)
                {
                    return null;
                }
                if (HasMdpFeature(MdpFeatureFlag.EMdpPdos))
                {
                    if (Slave.Dependency.ModularDeviceConfig == null)
                    {
                        return null;
                    }
                    return Slave.Dependency.ModularDeviceConfig.OutputPdOs;
                }
                else if (info.DcSupported && Slave.Dependency.Dc.OutputPdos.Count > 0)
                {
                    return Slave.Dependency.Dc.OutputPdos;
                }
                return info.OutputPdos;
            }
        }

        /// <summary>
        /// Same selection order as OutputPdos, using the input lists.
        /// </summary>
        public List<EcInfoPdo> InputPdos
        {
            get
            {
                EcInformationSet info = Slave.Information;
                if (info == null)
                {
                    return null;
                }
                if (HasMdpFeature(MdpFeatureFlag.EMdpPdos))
                {
                    if (Slave.Dependency.ModularDeviceConfig == null)
                    {
                        return null;
                    }
                    return Slave.Dependency.ModularDeviceConfig.InputPdOs;
                }
                else if (info.DcSupported && Slave.Dependency.Dc.InputPdos.Count > 0)
                {
                    return Slave.Dependency.Dc.InputPdos;
                }
                return info.InputPdos;
            }
        }

        /// <summary>
        /// Starts empty in the constructor and is not part of the XML written or read here.
        /// </summary>
        public List<EcEniSlavePatch.Entry> Patches { get; private set; }

        #region Metadata from info.xml
        /// <summary>
        /// The information set must have a mailbox with a CoE section even when the commands come
        /// from the modular config, because that check runs before the MDP branch.
        /// </summary>
        public List<EcInfoCoEInitCommand> CoEInitCommands
        {
            get
            {
                EcInformationSet info = Slave.Information;
                if (info == null || info.Mailbox == null || info.Mailbox.CoE == null)
                {
                    return null;
                }
                if (HasMdpFeature(MdpFeatureFlag.EMdpCoeInitCmds))
                {
                    if (Slave.Dependency.ModularDeviceConfig == null)
                    {
                        return null;
                    }
                    return Slave.Dependency.ModularDeviceConfig.CoEInitCommands;
                }
                return info.Mailbox.CoE.CoEInitCommands;
            }
        }

        /// <summary>
        /// Unlike the CoE commands, there is no modular-device branch; the commands always come
        /// from the information set's SoE section when it exists.
        /// </summary>
        public List<EcInfoSoEInitCommand> SoEInitCommands
        {
            get
            {
                EcInformationSet info = Slave.Information;
                if (info == null || info.Mailbox == null || info.Mailbox.SoE == null)
                {
                    return null;
                }
                return info.Mailbox.SoE.SoEInitCommands;
            }
        }

        /// <summary>
        /// Null when there is no information set, or when the object-dictionary MDP feature is on
        /// but no modular config exists.
        /// </summary>
        internal EcInfoProfile Profile
        {
            get
            {
                EcInformationSet info = Slave.Information;
                if (info == null)
                {
                    return null;
                }
                if (HasMdpFeature(MdpFeatureFlag.EMdpObjectDictionary))
                {
                    if (Slave.Dependency.ModularDeviceConfig == null)
                    {
                        return null;
                    }
                    return Slave.Dependency.ModularDeviceConfig.Profile;
                }
                return info.FirstProfile;
            }
        }
        #endregion

        #region Metadata from config.dat
        public String CustomName { get; set; }
        /// <summary>
        /// Filled by DeserializeXml and written inside a CopyLinks element only when non-empty.
        /// </summary>
        public List<EcConfigSlaveToSlaveCopyLink> SlaveToSlaveCopyLinks { get; private set; }
        public List<EcConfigVariableAlias> AliasList { get; set; }
        #endregion

        #region Safety specific data from config.dat
        public ESafetyDeviceType SafetyDeviceType { get; set; }
        #endregion

        #region Cached lookups
        /// <summary>
        /// Shared by every instance; each constructor pre-increments it, so the first slave created
        /// gets address 1, the second 2, and so on. DeserializeXml overwrites PhysAddr but leaves
        /// this counter unchanged.
        /// </summary>
        private static UInt32 _lastStationAddress;
        #endregion

        #region Properties
        /// <summary>
        /// True for both safety masters and safety slaves.
        /// </summary>
        public bool IsImportedSafetySlave
        {
            get { return SafetyDeviceType != ESafetyDeviceType.ENoSafetyDevice; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// True only for a non-safety slave whose MdpSupportType is None, because a safety slave's
        /// flags are EMdpPdos.
        /// </summary>
        public bool IsMdpFeatureDisabled()
        {
            return HasMdpFeature(MdpFeatureFlag.EMdpDisabled);
        }

        /// <summary>
        /// Builds the effective flag set, then tests it. A safety slave yields EMdpPdos only, so
        /// HasMdpFeature(EMdpPdos) is true and HasMdpFeature(EMdpCoeInitCmds) is 1 &amp; 2 = 0,
        /// false. For a non-safety slave it reads Slave.Information.MdpSupportType. The getters
        /// above call this only after confirming Information is non-null.
        /// </summary>
        public bool HasMdpFeature(MdpFeatureFlag flags)
        {
            MdpFeatureFlag mdpFlags;
            if (IsImportedSafetySlave)
            {
                // All safety slaves have PDO setup from their safety master, so treat all of these as PDOs
                mdpFlags = MdpFeatureFlag.EMdpPdos;
            }
            else
            {
                switch (Slave.Information.MdpSupportType)
                {
                    case EcMdpSupportType.None:
                        mdpFlags = MdpFeatureFlag.EMdpDisabled;
                        break;
                    default:
                        // Any support type other than None turns every bit on, so any non-zero
                        // flag requested returns true.
                        mdpFlags = (MdpFeatureFlag)0xFFFFFFFF;
                        break;
                }
            }

            if (flags == MdpFeatureFlag.EMdpDisabled)
            {
                // EMdpDisabled is not an AND ('&') flag, ignore 'flags' bitmask and instead check if mdpFlags is MdpDisabled
                return mdpFlags == MdpFeatureFlag.EMdpDisabled;
            }
            else
            {
                return (mdpFlags & flags) != 0;
            }
        }

        /// <summary>
        /// Sets the defaults used when no XML is loaded: a poll period of 10, LRW on, vendor-ID
        /// check on and the name "Slave". MboxStateSupported stays false here, while DeserializeXml
        /// defaults it to true.
        /// </summary>
        public EcConfigSlaveSettings(EcConfigSlave slave)
        {
            Slave = slave;
            PhysAddr = ++_lastStationAddress;
            CheckVendorId = true;
            MailboxPollPeriod = 10;
            UseLrw = true;
            CustomName = "Slave";
            SlaveToSlaveCopyLinks = new List<EcConfigSlaveToSlaveCopyLink>();
            AliasList = new List<EcConfigVariableAlias>();
            SlotModulePairs = new EcConfigSlotModulePairList(slave);
            PreviousPort = new EcConfigPortConnection();
            // Passes this settings object to the group settings, so they are created in the
            // constructor and are never null.
            GroupSettings = new EcConfigSlaveGroupSettings(this);
            Patches = new List<EcEniSlavePatch.Entry>();
        }
        #endregion

        #region ISerializable Members
        /// <summary>
        /// Writes the settings as one "Settings" element in a fixed child order. PreviousPort,
        /// slave group, CustomName and CopyLinks are written only when they exist or are non-empty.
        /// The mailbox sizes, aliases and patches are not written.
        /// </summary>
        public void SerializeXml(XmlWriter writer)
        {
            writer.WriteStartElement("Settings");
            writer.WriteElementString("StationAddress", PhysAddr.ToString());
            writer.WriteElementString("UniqueId", UniqueId.ToString());
            if (HasPreviousPort)
            {
                PreviousPort.SerializeXml(writer);
            }
            writer.WriteElementString("UseLRW", UseLrw ? "true" : "false");
            if (GroupSettings.GroupMemberCnt > 0)
            {
                GroupSettings.SerializeXml(writer);
            }
            writer.WriteElementString("CheckVendorId", CheckVendorId ? "true" : "false");
            writer.WriteElementString("MailboxAccessTimeout", MailboxAccessTimout.ToString());
            // Any mode other than MailboxState is written as "Polling", which matches how
            // DeserializeXml maps the text back.
            writer.WriteElementString("MailboxStateMode", (MailboxStateMode == EcMboxStateModeType.MailboxState) ? "MailboxState" : "Polling");
            writer.WriteElementString("MboxStateSupported", MboxStateSupported ? "true" : "false");
            writer.WriteElementString("MailboxPollPeriod", MailboxPollPeriod.ToString());
            if (CustomName != null)
            {
                writer.WriteStartElement("CustomName");
                // Written as CDATA so that XML-special characters in the name need no escaping;
                // DeserializeXml gets the text back through node.Value.
                writer.WriteCData(CustomName);
                writer.WriteEndElement();
            }

            SlotModulePairs.SerializeToXml(writer);

            String safetyDeviceTypeString = "NoSafetyDevice";
            if (SafetyDeviceType == ESafetyDeviceType.ESafetyMaster)
            {
                safetyDeviceTypeString = "SafetyMaster";
            }
            else if (SafetyDeviceType == ESafetyDeviceType.ESafetySlave)
            {
                safetyDeviceTypeString = "SafetySlave";
            }
            writer.WriteElementString("SafetyDeviceType", safetyDeviceTypeString);

            // The wrapper element is opened and closed under the same count test, and the loop
            // runs zero times when the list is empty, so no empty CopyLinks element is produced.
            if (SlaveToSlaveCopyLinks.Count > 0)
            {
                writer.WriteStartElement("CopyLinks");
            }
            foreach (EcConfigSlaveToSlaveCopyLink link in SlaveToSlaveCopyLinks)
            {
                link.SerializeXml(writer);
            }
            if (SlaveToSlaveCopyLinks.Count > 0)
            {
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads children of the given Settings node. A missing required element is reported
        /// through ReportEsiError and the property keeps its current value. Missing optional
        /// elements (UniqueId, SlaveGroup, CustomName, AssignedModules) leave their properties
        /// unchanged.
        /// </summary>
        public void DeserializeXml(EcSerializationInfo serInfo, XPathNavigator settingsNode)
        {
            XPathNavigator node = settingsNode.SelectSingleNode("StationAddress");
            if (node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, settingsNode, "Expected tag Device/Slave/Engine/Settings/StationAddress");
            }
            else
            {
                PhysAddr = EcXmlUtility.ParseUint(serInfo, node);
            }

            node = settingsNode.SelectSingleNode("UniqueId");
            if (node != null)
            {
                UniqueId = EcXmlUtility.ParseUint(serInfo, node);
            }

            // Cleared first so that reloading XML without a PreviousPort element does not keep an
            // earlier true value.
            HasPreviousPort = false;
            node = settingsNode.SelectSingleNode("PreviousPort");
            if (node != null)
            {
                PreviousPort.DeserializeXml(serInfo, node);
                HasPreviousPort = true;
            }

            node = settingsNode.SelectSingleNode("UseLRW");
            if (node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, settingsNode, "Expected tag Device/Slave/Engine/Settings/UseLRW");
            }
            else
            {
                UseLrw = EcXmlUtility.ParseBoolean(serInfo, node.Value);
            }

            node = settingsNode.SelectSingleNode("SlaveGroup");
            if (node != null)
            {
                GroupSettings.DeserializeXml(serInfo, node);
            }

            node = settingsNode.SelectSingleNode("CheckVendorId");
            if (node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, settingsNode, "Expected tag Device/Slave/Engine/Settings/CheckVendorId");
            }
            else
            {
                CheckVendorId = EcXmlUtility.ParseBoolean(serInfo, node.Value);
            }

            node = settingsNode.SelectSingleNode("MailboxAccessTimeout");
            if (node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, settingsNode, "Expected tag Device/Slave/Engine/Settings/MailboxAccessTimeout");
            }
            else
            {
                MailboxAccessTimout = EcXmlUtility.ParseUint(serInfo, node);
            }

            node = settingsNode.SelectSingleNode("MailboxStateMode");
            if (node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, settingsNode, "Expected tag Device/Slave/Engine/Settings/MailboxStateMode");
            }
            else
            {
                // Case-sensitive comparison; any text other than "MailboxState" becomes Polling.
                MailboxStateMode = node.Value.Equals("MailboxState") ? EcMboxStateModeType.MailboxState : EcMboxStateModeType.Polling;
            }

            node = settingsNode.SelectSingleNode("MboxStateSupported");
            if (node != null)
            {
                MboxStateSupported = EcXmlUtility.ParseBoolean(serInfo, node.Value);
            }
            else
            {
                // An absent element means supported.
                MboxStateSupported = true;
            }

            node = settingsNode.SelectSingleNode("MailboxPollPeriod");
            if (node == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, settingsNode, "Expected tag Device/Slave/Engine/Settings/MailboxPollPeriod");
            }
            else
            {
                MailboxPollPeriod = EcXmlUtility.ParseUint(serInfo, node);
            }

            node = settingsNode.SelectSingleNode("CustomName");
            if (node != null)
            {
                CustomName = node.Value;
            }

            node = settingsNode.SelectSingleNode("AssignedModules");
            if (node != null)
            {
                XPathNodeIterator modules = node.Select("Module");
                SlotModulePairs.DeserializeXml(serInfo, modules);
            }

            // Reset before reading, so an absent element or an unrecognised value such as
            // "safetyslave" leaves NoSafetyDevice.
            SafetyDeviceType = ESafetyDeviceType.ENoSafetyDevice;
            node = settingsNode.SelectSingleNode("SafetyDeviceType");
            if (node != null)
            {
                if (node.Value.Equals("SafetyMaster"))
                {
                    SafetyDeviceType = ESafetyDeviceType.ESafetyMaster;
                }
                else if (node.Value.Equals("SafetySlave"))
                {
                    SafetyDeviceType = ESafetyDeviceType.ESafetySlave;
                }
            }

            // Links are appended to the existing list without clearing it, so each call adds the
            // file's links again.
            XPathNodeIterator linklist = settingsNode.Select("CopyLinks/CopyLink");
            while (linklist.MoveNext())
            {
                EcConfigSlaveToSlaveCopyLink link = new EcConfigSlaveToSlaveCopyLink(Slave);
                link.DeserializeXml(serInfo, linklist.Current);
                SlaveToSlaveCopyLinks.Add(link);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns how many commands were removed: those here plus those the modular config
        /// reports. For example, 5 commands with 2 not fixed give 2 from this list. FindAll returns
        /// a separate list, so removing from coeCommands while looping does not disturb the
        /// enumeration.
        /// </summary>
        public UInt32 RemoveNonFixedInitCmds()
        {
            UInt32 ret = 0;
            // CoE-commands
            List<EcInfoCoEInitCommand> coeCommands = Slave.Information.Mailbox.CoE.CoEInitCommands;
            if (coeCommands != null)
            {
                foreach (EcInfoCoEInitCommand currentCommand in coeCommands.FindAll(p => p.Fixed == false))
                {
                    if (coeCommands.Remove(currentCommand))
                    {
                        ret++;
                    }
                }
            }

            if (Slave.Dependency.ModularDeviceConfig != null)
            {
                ret += Slave.Dependency.ModularDeviceConfig.RemoveNonFixedInitCmds();
            }
            return ret;
        }

        /// <summary>
        /// An MdpSlotNo of UInt32.MaxValue marks a command that belongs to the slave's own list.
        /// Any other slot number is handed to the modular config, and false is returned when no
        /// modular config exists.
        /// </summary>
        public bool RemoveCoEInitCommand(EcInfoCoEInitCommand cmd)
        {
            if (cmd.MdpSlotNo == UInt32.MaxValue)
            {
                return Slave.Information.Mailbox.CoE.CoEInitCommands.Remove(cmd);
            }
            else if (Slave.Dependency.ModularDeviceConfig != null)
            {
                return Slave.Dependency.ModularDeviceConfig.RemoveCoEInitCommand(cmd);
            }
            return false;
        }

        /// <summary>
        /// Returns List.Remove's result: false when the command is not in the information set's SoE
        /// list.
        /// </summary>
        public bool RemoveSoEInitCommand(EcInfoSoEInitCommand cmd)
        {
            return Slave.Information.Mailbox.SoE.SoEInitCommands.Remove(cmd);
        }
        #endregion
    }

    /// <summary>
    /// One slot's data. ReferenceCounter is a public field that nothing in this class reads or
    /// changes.
    /// </summary>
    internal class EcConfigSlotData
    {
        public List<EcInfoPdo> OutputPdos { get; set; }
        public List<EcInfoPdo> InputPdos { get; set; }
        public List<EcInfoCoEInitCommand> CoEInitCommands { get; set; }
        public EcInfoProfile Profile { get; set; }
        public EcConfigSlotDataOrg OrgData { get; set; }
        public UInt32 ReferenceCounter;
    }

    /// <summary>
    /// Snapshot of slot data. Create clones each PDO and init command into new lists and
    /// deep-copies the profile, keeping a null profile as null. The three source lists must be
    /// non-null, because LINQ Select throws ArgumentNullException on a null source.
    /// </summary>
    internal class EcConfigSlotDataOrg
    {
        public static EcConfigSlotDataOrg Create(EcConfigSlotData data)
        {
            return new EcConfigSlotDataOrg()
            {
                InputPdos = data.InputPdos.Select(p => p.Clone()).ToList(),
                OutputPdos = data.OutputPdos.Select(p => p.Clone()).ToList(),
                CoEInitCommands = data.CoEInitCommands.Select(p => p.Clone()).ToList(),
                Profile = (data.Profile != null) ? data.Profile.DepthCopy() : null
            };
        }
        public List<EcInfoPdo> OutputPdos { get; set; }
        public List<EcInfoPdo> InputPdos { get; set; }
        public List<EcInfoCoEInitCommand> CoEInitCommands { get; set; }
        public EcInfoProfile Profile { get; set; }
    }
}
