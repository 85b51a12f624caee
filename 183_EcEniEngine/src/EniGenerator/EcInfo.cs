/*
 * Builds the generator's in-memory description of one slave's device information from the parsed
 * ESI data in serInfo.SlaveConfiguration.EsiInformation. It covers the mailbox protocols (CoE,
 * EoE, FoE, SoE) with their init commands, the module type lists, and the object dictionary with
 * its data types and objects. Each mailbox class has a static DeserializeXml that returns null
 * when the slave's ESI lacks that protocol node, so callers must null-check. The object dictionary
 * is built top-down: EcInfoOd loads its data types and then its objects, and each object loads its
 * info, flags and properties, with child items holding a reference to their parent. ESI enum
 * values, such as init command transitions, are carried over by numeric cast, and the Clone and
 * DepthCopy methods produce copies of commands and object maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EcEniEngine.Xml.Esi;
using System.Net;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// CoE mailbox settings of one slave. Flags under "Properties" are plain bools, where a value
    /// absent from the ESI ends up as false.
    /// </summary>
    internal class EcInfoMailboxCoe
    {
         // Configuration
        public EcConfigSlave Configuration { get; set; }

        // Properties
        public bool SdoInfo { get; set; }
        public bool PdoAssign { get; set; }
        public bool PdoConfig { get; set; }
        public bool PdoUpload { get; set; }        
        public bool CompleteAccess { get; set; }
        public String EdsFile { get; set; }

        // Config Provided
        public bool SegmentedSdo { get; set; }
        public bool DiagHistory { get; set; }
        /// <summary>
        /// These two stay nullable, unlike the other flags, so "not given in the ESI" remains
        /// distinguishable from false.
        /// </summary>
        public bool? SdoUploadWithMaxLength { get; set; }
        public bool? TimeDistribution { get; set; }
        public List<EcInfoCoeInitCommand> CoEInitCommands { get; set; }

        /// <summary>
        /// Starts with an empty init command list, so an instance built without DeserializeXml
        /// still has a usable collection.
        /// </summary>
        public EcInfoMailboxCoe(EcConfigSlave slave)
        {
            Configuration = slave;
            CoEInitCommands = new List<EcInfoCoeInitCommand>();
        }

        /// <summary>
        /// Returns null when the ESI mailbox has no CoE node. Otherwise it copies the capability
        /// flags and converts every ESI init command in ESI order.
        /// </summary>
        public static EcInfoMailboxCoe DeserializeXml(EcSerializationInfo serInfo)
        {
            if (serInfo.SlaveConfiguration.EsiInformation.Mailbox.Coe == null)
            {
                return null;
            }

            EcConfigSlave slave = serInfo.SlaveConfiguration;
            EcInfoMailboxCoe coe = new EcInfoMailboxCoe(slave);
            // GetValueOrDefault turns an absent attribute into false; for example, an ESI without
            // SdoInfo yields SdoInfo == false.
            coe.SdoInfo = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Coe.SdoInfo.GetValueOrDefault();
            coe.PdoAssign = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Coe.PdoAssign.GetValueOrDefault();
            coe.PdoConfig = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Coe.PdoConfig.GetValueOrDefault();
            coe.PdoUpload = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Coe.PdoUpload.GetValueOrDefault();
            coe.CompleteAccess = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Coe.CompleteAccess.GetValueOrDefault();
            coe.EdsFile = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Coe.EdsFile;

            coe.SegmentedSdo = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Coe.SegmentedSdo.GetValueOrDefault();
            coe.DiagHistory = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Coe.DiagHistory.GetValueOrDefault();
            coe.SdoUploadWithMaxLength = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Coe.SdoUploadWithMaxLength;
            coe.TimeDistribution = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Coe.TimeDistribution;

            // Replaces the empty list from the constructor with converted commands, one per ESI
            // command, in the same order.
            coe.CoEInitCommands = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Coe.CoEInitCommands.Select(x => Convert(x)).ToList();
            return coe;
        }

        /// <summary>
        /// Copies one ESI CoE init command. MdpSlotNo and Id are not assigned here, so MdpSlotNo
        /// keeps InvalidSlot and Id stays 0. Data refers to the same array as the ESI command.
        /// </summary>
        public static EcInfoCoeInitCommand Convert(EcEsiInfoCoeInitCommand initCmd)
        {
            EcInfoCoeInitCommand coeInitCommand = new EcInfoCoeInitCommand()
            {
                Fixed = initCmd.Fixed,
                Index = initCmd.Index,
                SubIndex = initCmd.SubIndex,
                Ccs = initCmd.Ccs,
                Data = initCmd.Data ,
                Comment = initCmd.Comment,
                CompleteAccess = initCmd.CompleteAccess,
                DependOnSlot = initCmd.DependOnSlot,
                DependOnSlotGroup = initCmd.DependOnSlotGroup
            };

            foreach (EcEsiTransitionType t in initCmd.Transition)
            {
                // The enum cast keeps the numeric value, so a transition survives only if
                // EcEsiTransitionType and EcTransitionType use the same numbers for the same
                // states.
                coeInitCommand.Transition.Add((EcTransitionType)t);
            }

            return coeInitCommand;
        }
    }


    /// <summary>
    /// One CoE init command addressed by Index and SubIndex. It carries Data and the list of
    /// transitions it is attached to.
    /// </summary>
    internal class EcInfoCoeInitCommand
    {
        /// <summary>
        /// Sentinel for MdpSlotNo meaning no slot has been assigned; equal to uint.MaxValue.
        /// </summary>
        public const uint InvalidSlot = 0xffffffff;

        // Properties
        public bool Fixed { get; set; }
        public bool CompleteAccess { get; set; }
        public uint Ccs { get; set; }
        public List<EcTransitionType> Transition { get; set; }
        public uint Index { get; set; }
        public bool DependOnSlot { get; set; }
        public bool DependOnSlotGroup { get; set; }
        public uint SubIndex { get; set; }
        public byte[] Data { get; set; }
        public String Comment { get; set; }

        /// <summary>
        /// Get the displayable name
        /// </summary>
        public string DisplayName
        {
            // Index is padded to four uppercase hex digits and SubIndex to three decimal digits;
            // for example, Index 0x1C12 with SubIndex 1 gives "0x1C12:001".
            get { return string.Format("0x{0:X4}:{1:D3}", Index, SubIndex); }
        }

        /// Item type; always CoE
        public string Type
        {
            get { return "CoE"; }
        }

        public uint MdpSlotNo { get; set; }
        public uint Id { get; set; }

        /// <summary>
        /// Ccs starts at 1 and MdpSlotNo at InvalidSlot. An object initializer, as in Convert, can
        /// overwrite Ccs right after this runs.
        /// </summary>
        public EcInfoCoeInitCommand()
        {
            Transition = new List<EcTransitionType>();
            Ccs = 1;
            MdpSlotNo = InvalidSlot; 
        }

        /// <summary>
        /// MemberwiseClone copies the value fields and string references. Transition and Data are
        /// then replaced by new copies, so changing the clone's list or bytes leaves the original
        /// untouched. Data must be non-null, since Data.Clone is called on it.
        /// </summary>
        internal EcInfoCoeInitCommand Clone()
        {
            EcInfoCoeInitCommand clone = (EcInfoCoeInitCommand)MemberwiseClone();
            clone.Transition = new List<EcTransitionType>(Transition);
            clone.Data = (byte[])Data.Clone();
            return clone;
        }
    }


    /// <summary>
    /// EoE mailbox settings of one slave. Capability flags come from the ESI, while the address and
    /// DNS properties are configuration that DeserializeXml leaves unset.
    /// </summary>
    internal class EcInfoMailboxEoe
    {
        // Configuration
        public EcConfigSlave Configuration { get; set; }

        // Properties
        public bool IpAddressAssigned { get; set; }
        public bool VirtualMacAddressAssigned { get; set; }
        public bool TimeStampSupported { get; set; }

        // Config provided
        public byte[] MacAddress { get; protected set; }
        public IPAddress IpAddress { get; set; }
        public IPAddress SubnetMask { get; set; }
        public IPAddress DefaultGateway { get; set; }
        public IPAddress DnsServerIpAddress { get; set; }
        public String DnsName { get; set; }
        public List<EcInfoEoeInitCommand> EoEInitCommands { get; set; } 
        public bool VirtualSwitchPortEnabled { get; set; }
        public bool EoESetIpRequest { get; set; }
        public bool UserdefinedMacAddress { get; set; }

        public EcInfoMailboxEoe(EcConfigSlave slave)
        {
            // VirtualSwitchPortEnabled defaults to true, while the other bools start false and the
            // IP properties start null.
            VirtualSwitchPortEnabled = true; //Default state
            Configuration = slave;
            MacAddress = new byte[6];
            EoEInitCommands = new List<EcInfoEoeInitCommand>();
        }

        /// <summary>
        /// Returns null when there is no EoE node. Otherwise it copies the three capability flags
        /// and builds one EcInfoEoeInitCommand per ESI command, in ESI order.
        /// </summary>
        public static EcInfoMailboxEoe DeserializeXml(EcSerializationInfo serInfo)
        {
            if (serInfo.SlaveConfiguration.EsiInformation.Mailbox.Eoe == null)
            {
                return null;
            }

            EcInfoMailboxEoe eoe = new EcInfoMailboxEoe(serInfo.SlaveConfiguration);
            eoe.IpAddressAssigned = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Eoe.IpAddressAssigned;
            eoe.VirtualMacAddressAssigned = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Eoe.VirtualMacAddressAssigned;
            eoe.TimeStampSupported = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Eoe.TimeStampSupported;

            foreach (var e in serInfo.SlaveConfiguration.EsiInformation.Mailbox.Eoe.EoEInitCommands)
            {
                EcInfoEoeInitCommand cmd = new EcInfoEoeInitCommand()
                {
                    Fixed = e.Fixed,
                    EoeFrameType = (EEoeFrameType)e.EsiEoeFrameType,
                    Comment = e.Comment,
                    Data = e.Data                
                };

                foreach (EcEsiTransitionType up in e.Transition)
                {
                    cmd.Transition.Add((EcTransitionType)up);
                }

                eoe.EoEInitCommands.Add(cmd);
            }

            return eoe;
        }
    }

    /// <summary>
    /// One EoE init command. It has no index to show, so DisplayName is an empty string.
    /// </summary>
    internal class EcInfoEoeInitCommand
    {
        // Properties
        public bool Fixed { get; set; }
        public List<EcTransitionType> Transition { get; set; }
        public EEoeFrameType EoeFrameType{ get; set; }
        public byte[] Data { get; set; }
        public String Comment { get; set; }
        public string DisplayName
        {
            get { return ""; }
        }
        public string Type
        {
            get { return "EoE"; }
        }

        public EcInfoEoeInitCommand()
        {
            Transition = new List<EcTransitionType>();
        }
    }



    /// <summary>
    /// Only records that the slave supports FoE. DeserializeXml returns null without an FoE node,
    /// and otherwise returns an instance that holds just the slave configuration.
    /// </summary>
    internal class EcInfoMailboxFoe
    {
        // Configuration
        public EcConfigSlave Configuration { get; set; }

        public EcInfoMailboxFoe(EcConfigSlave slave)
        {
            Configuration = slave;
        }

        public static EcInfoMailboxFoe DeserializeXml(EcSerializationInfo serInfo)
        {
            if (serInfo.SlaveConfiguration.EsiInformation.Mailbox.Foe == null)
            {
                return null;
            }

            return new EcInfoMailboxFoe(serInfo.SlaveConfiguration);
        }
    }

    /// <summary>
    /// SoE mailbox settings of one slave: the channel count and the converted init commands.
    /// </summary>
    internal class EcInfoMailboxSoe
    {
        // Configuration
        public EcConfigSlave Configuration { get; set; }

        // Config provided
        public uint ChannelCount { get; set; }
        public List<EcInfoSoeInitCommand> SoEInitCommands { get; set; }

        public EcInfoMailboxSoe(EcConfigSlave slave)
        {
            Configuration = slave;
            SoEInitCommands = new List<EcInfoSoeInitCommand>();
        }

        /// <summary>
        /// Returns null when there is no SoE node. Otherwise it copies ChannelCount and converts
        /// each ESI init command, keeping the order.
        /// </summary>
        public static EcInfoMailboxSoe DeserializeXml(EcSerializationInfo serInfo)
        {
            if (serInfo.SlaveConfiguration.EsiInformation.Mailbox.Soe == null)
            {
                return null;
            }

            EcConfigSlave slave = serInfo.SlaveConfiguration;
            EcInfoMailboxSoe soe = new EcInfoMailboxSoe(slave);

            soe.ChannelCount = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Soe.ChannelCount;
            soe.SoEInitCommands = serInfo.SlaveConfiguration.EsiInformation.Mailbox.Soe.SoEInitCommands.Select(x => Convert(x)).ToList();

            return soe;
        }

        /// <summary>
        /// Copies one ESI SoE init command. Disabled is not set here, so it starts false, and Data
        /// shares the ESI command's array.
        /// </summary>
        public static EcInfoSoeInitCommand Convert(EcEsiInfoSoeInitCommand initCmd)
        {
            EcInfoSoeInitCommand soeInitCommand = new EcInfoSoeInitCommand()
            {
                Fixed = initCmd.Fixed,
                Chn = initCmd.Chn,
                Idn = initCmd.Idn,
                Data = initCmd.Data,
                Comment = initCmd.Comment
            };

            foreach (EcEsiTransitionType t in initCmd.Transition)
            {
                soeInitCommand.Transition.Add((EcTransitionType)t);
            }

            return soeInitCommand;
        }
    }


    /// <summary>
    /// One SoE init command addressed by channel Chn and identifier Idn.
    /// </summary>
    internal class EcInfoSoeInitCommand
    {
        /// Fixed member
        public bool Fixed { get; set; }
        public uint Chn { get; set; }
        /// Specifies whether the Init Command is disabled
        public bool Disabled { get; set; }
        public List<EcTransitionType> Transition { get; set; }
        public uint Idn { get; set; }
        public byte[] Data { get; set; }
        public String Comment { get; set; }

        /// <summary>
        /// Get the displayable name
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Idn is split into bit 15 as the P/S type, bits 12..14 as the set and bits 0..11
                // as the number. For example, Idn 0x8021 with Chn 0 gives "P-0-0033 (A)", and Idn
                // 0x1005 with Chn 1 gives "S-1-0005 (B)".
                uint ty = (Idn & 0x8000);
                uint set = ((Idn >> 12) & 7);
                uint idn = (Idn & 0x0fff);

                return String.Format("{0}-{1}-{2:D4} ({3})",
                                     ty != 0 ? "P" : "S",
                                     set,
                                     idn,
                                     (char)('A' + Chn));
            }
        }

        /// Item type; always SoE
        public string Type
        {
            get { return "SoE"; }
        }

        public EcInfoSoeInitCommand()
        {
            Transition = new List<EcTransitionType>();
        }

        /// <summary>
        /// Returns the same list instance, not a copy, so changes made through it alter this
        /// command.
        /// </summary>
        public List<EcTransitionType> GetTransitions()
        {
            return Transition;
        }

        /// <summary>
        /// Same copy scheme as the CoE Clone: the clone gets its own Transition list and Data
        /// array, and Data must be non-null.
        /// </summary>
        internal EcInfoSoeInitCommand Clone()
        {
            EcInfoSoeInitCommand clone = (EcInfoSoeInitCommand)MemberwiseClone();
            clone.Transition = new List<EcTransitionType>(Transition);
            clone.Data = (byte[])Data.Clone();
            return clone;
        }

    }










    /// <summary>
    /// A list of module types read from the ESI reference lists, optionally restricted to entries
    /// with one modules file name.
    /// </summary>
    internal class EcInfoModuleTypeList : List<EcInfoModuleType>
    {
        // if this list shall contain only entries with a certain name, set this value
        public string ModulesFilename { get; set; }
        public uint ReferenceCounter { get; set; }

        public EcInfoModuleTypeList(string modulesFilename = null)
        {
            ModulesFilename = modulesFilename;
        }

        /// <summary>
        /// Returns the first module whose ModuleIdent equals id, or null if there is none. If ids
        /// repeat, the module added earliest wins.
        /// </summary>
        public EcInfoModuleType GetModuleById(uint id)
        {
            return this.FirstOrDefault(module => module.ModuleIdent == id);
        }

        /// <summary>
        /// Appends modules from every ESI module list that passes the file name filter; entries
        /// already in the list are kept.
        /// </summary>
        public void DeserializeXml(EcSerializationInfo serInfo)
        {
            foreach (EcEsiInfoModuleTypeList moduleTypeList in serInfo.SlaveConfiguration.EsiInformation.InfoReferenceList)
            {
                // A list is skipped only when both names are non-empty and differ. For example,
                // filter "a.xml" skips a list named "b.xml" but keeps a list with no name, and an
                // empty filter keeps every list.
                if (!String.IsNullOrEmpty(ModulesFilename)
                    && !String.IsNullOrEmpty(moduleTypeList.ModulesFilename))
                {
                    if (!ModulesFilename.Equals(moduleTypeList.ModulesFilename))
                    {
                        continue;
                    }
                }

                foreach (var module in moduleTypeList)
                {
                    // create module info object
                    EcInfoModuleType moduleType = new EcInfoModuleType(this);
                    // Each module is created with this list as its owner. A module whose
                    // DeserializeXml returns false is dropped without being added.
                    if (!moduleType.DeserializeXml(serInfo, module))
                    {
                        continue;
                    }

                    Add(moduleType);
                }
            }
        }
    }



    /// <summary>
    /// Maps object index to object. As a SortedDictionary, it enumerates entries in ascending index
    /// order.
    /// </summary>
    internal class EcInfoOdItemMap : SortedDictionary<UInt32, EcInfoOdObject>
    {
        // Standard constructor
        public EcInfoOdItemMap()
        {
            // NOP.
        }

        // Private copy constructor; NOT for test purposes (use Create(copy) instead)
        private EcInfoOdItemMap(EcInfoOdItemMap copy) : base(copy)
        {
            // NOP.
        }

        // This method does NOT depth copy!!
        public static EcInfoOdItemMap Create(EcInfoOdItemMap copy)
        {
            // When AssertArgument returns true for a null copy, Create returns null. Otherwise the
            // new map holds the same EcInfoOdObject instances as copy.
            return DraneZa.Logger.InternalError.AssertArgument(copy != null,
                "EcInfoOdItemMap: copy is null.") ? null
                : new EcInfoOdItemMap(copy);
        }

        /// <summary>
        /// Builds a new map with the same keys, putting each object's own DepthCopy result in place
        /// of the original value.
        /// </summary>
        public EcInfoOdItemMap DepthCopy()
        {
            EcInfoOdItemMap copy = new EcInfoOdItemMap();
            foreach(var entry in this)
            {
                EcInfoOdObject objCopy = entry.Value.DepthCopy();
                copy.Add(entry.Key, objCopy);
            }
            return copy;
        }
    }


    /// <summary>
    /// Converts the OD flag enums to and from their short ESI strings. The Parse methods ignore
    /// their receiver and use only value, so any instance of the enum can serve as the call target.
    /// </summary>
    internal static class EcInfoOdFlagsHelper
    {
        // Get the to-be-stringified access flags
        public static String GetName(this EcInfoOdAccessFlags input)
        {
            switch (input)
            {
                case EcInfoOdAccessFlags.EWo: return "wo";
                case EcInfoOdAccessFlags.ERw: return "rw";
                case EcInfoOdAccessFlags.ERo: return "ro";
                // Unlisted values give "??", and Parse turns "??" (or any other unknown string,
                // including null) into ERo, not into the original value.
                default: return "??";
            }
        }

        public static EcInfoOdAccessFlags Parse(this EcInfoOdAccessFlags input, string value)
        {
            // Matching is case-sensitive, so "RW" falls through to the default and becomes ERo.
            switch (value)
            {
                case "wo": return EcInfoOdAccessFlags.EWo;
                case "rw": return EcInfoOdAccessFlags.ERw;
                default: return EcInfoOdAccessFlags.ERo;
            }
        }

        // Get the to-be-stringified category
        public static String GetName(this EcInfoOdCategory input)
        {
            switch (input)
            {
                case EcInfoOdCategory.EConditional: return "c";
                case EcInfoOdCategory.EMandatory: return "m";
                case EcInfoOdCategory.EOptional: return "o";
                // Parse maps anything other than "c" or "m", including this "??", to EOptional.
                default: return "??";
            }
        }
        public static EcInfoOdCategory Parse(this EcInfoOdCategory input, string value)
        {
            switch (value)
            {
                case "c": return EcInfoOdCategory.EConditional;
                case "m": return EcInfoOdCategory.EMandatory;
                default: return EcInfoOdCategory.EOptional;
            }
        }

        // Get the to-be-stringified PDO mapping
        public static String GetName(this EcInfoOdPdoMapping input)
        {
            switch (input)
            {
                case EcInfoOdPdoMapping.ETxOrRxPdo: return "tr";
                case EcInfoOdPdoMapping.ERxPdo: return "r";
                case EcInfoOdPdoMapping.ETxPdo: return "t";
                // ENone and any unlisted value give the empty string, which Parse below maps back
                // to ENone.
                default: return ""; // = no name
            }
        }

        public static EcInfoOdPdoMapping Parse(this EcInfoOdPdoMapping input, string value)
        {
            // Null is handled before ToLower, which would otherwise throw.
            if (value == null) return EcInfoOdPdoMapping.ENone;

            // Matching is case-insensitive and accepts both orders: "RT" and "tr" both give
            // ETxOrRxPdo, and GetName returns "tr" for it.
            switch (value.ToLower())
            {
                case "tr": return EcInfoOdPdoMapping.ETxOrRxPdo;
                case "rt": return EcInfoOdPdoMapping.ETxOrRxPdo;
                case "r": return EcInfoOdPdoMapping.ERxPdo;
                case "t": return EcInfoOdPdoMapping.ETxPdo;
                default: return EcInfoOdPdoMapping.ENone;
            }
        }

        public static String GetName(this EcInfoOdAccessRestrictions input)
        {
            switch (input)
            {
                case EcInfoOdAccessRestrictions.EPreOp: return "PreOP";
                case EcInfoOdAccessRestrictions.EPreOpSafeOp: return "PreOP_SafeOP";
                case EcInfoOdAccessRestrictions.EPreOpOp: return "PreOP_OP";
                case EcInfoOdAccessRestrictions.ESafeOp: return "SafeOP";
                case EcInfoOdAccessRestrictions.ESafeOpOp: return "SafeOP_OP";
                case EcInfoOdAccessRestrictions.EOp: return "OP";
                default: return "No Restrictions";
            }
        }

        /// <summary>
        /// Case-sensitive match. Any other string, including "No Restrictions" from GetName, gives
        /// ENoRestrictions.
        /// </summary>
        public static EcInfoOdAccessRestrictions Parse(this EcInfoOdAccessRestrictions input, string value)
        {
            switch (value)
            {
                case "PreOP": return EcInfoOdAccessRestrictions.EPreOp;
                case "PreOP_SafeOP": return EcInfoOdAccessRestrictions.EPreOpSafeOp;
                case "PreOP_OP": return EcInfoOdAccessRestrictions.EPreOpOp;
                case "SafeOP": return EcInfoOdAccessRestrictions.ESafeOp;
                case "SafeOP_OP": return EcInfoOdAccessRestrictions.ESafeOpOp;
                case "OP": return EcInfoOdAccessRestrictions.EOp;
                default: return EcInfoOdAccessRestrictions.ENoRestrictions;
            }
        }
    }


    /// <summary>
    /// One device object dictionary, holding data type declarations and objects, built through the
    /// static DeserializeXml.
    /// </summary>
    internal class EcInfoOd
    {
        // The data type declarations
        public EcInfoOdDataTypeMap DataTypes { get; set; }

        // Objects of the OD
        public EcInfoOdItemMap Objects { get; set; }

        internal EcInfoOd()
        {
            DataTypes = new EcInfoOdDataTypeMap();
            Objects = new EcInfoOdItemMap();
        }

        /// <summary>
        /// Returns without loading anything when AssertArgument returns true for a null argument.
        /// Data types are loaded before objects, so DataTypes is filled by the time the object
        /// nodes are processed.
        /// </summary>
        private void InternalDeserializeXml(EcSerializationInfo serInfo, EcEsiInfoOd odNode)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && odNode != null,
                "DeserializeXml: serInfo or odNode is null!"))
                return;

            // data types
            foreach (EcEsiInfoOdDataType dtNode in odNode.DataTypes.Entries)
            {
                DeserializeDataType(serInfo, dtNode);
            }

            // objects
            foreach (var keyPair in odNode.Objects)
            {
                var objNode = keyPair.Value;
                // Each object gets this dictionary as its Parent before it deserializes.
                EcInfoOdObject objInfo = new EcInfoOdObject(this);
                objInfo.DeserializeXml(serInfo, objNode);
                // Objects are keyed by their Index, and SortedDictionary.Add throws
                // ArgumentException if two ESI objects share an index.
                Objects.Add(objInfo.Index, objInfo);
            }
        }

        // Static create method
        public static EcInfoOd DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoOd odNode)
        {
            // Returns null when the assertion on serInfo reports a failure. A null odNode also
            // gives null, meaning the slave has no object dictionary.
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null,
                "DeserializeXml: serInfo is null!")) return null;

            // No OD defined; valid situation
            if (odNode == null) return null;

            // Create new object info and deserialize it
            EcInfoOd od = new EcInfoOd();
            od.InternalDeserializeXml(serInfo, odNode);
            return od;
        }

        /// <summary>
        /// Creates the data type subclass that matches the ESI node's runtime type; the first
        /// matching test wins, and any other node is treated as a simple type.
        /// </summary>
        private void DeserializeDataType(EcSerializationInfo serInfo, EcEsiInfoOdDataType dtNode)
        {
            // Create data type of appropriate type
            EcInfoOdDataType dataType;
            if (dtNode is EcEsiInfoOdDataTypeArray)
            {
                dataType = new EcInfoOdDataTypeArray(this);
            }
            else if (dtNode is EcEsiInfoOdDataTypeEnum)
            {
                dataType = new EcInfoOdDataTypeEnum(this);
            }
            else if (dtNode is EcEsiInfoOdDataTypeComplex)
            {
                dataType = new EcInfoOdDataTypeComplex(this);
            }
            else // = simple
            {
                dataType = new EcInfoOdDataTypeSimple(this);
            }

            // Deserialize its properties and store it
            dataType.DeserializeXml(serInfo, dtNode);
            // The key is read after DeserializeXml, so Name must be filled in by the subclass's
            // deserialization.
            this.DataTypes.Add(dataType.Name, dataType);
        }
    }

    /// <summary>
    /// One object dictionary entry, with its Parent OD, descriptive data, optional Info, Flags and
    /// Properties.
    /// </summary>
    internal class EcInfoOdObject
    {
        // Parent OD
        public EcInfoOd Parent { get; private set; }


        public uint Index { get; set; }

        public bool DependOnSlot { get; set; }
        public bool DependOnSlotGroup { get; set; }
        public bool OverwrittenByModule { get; set; }
        public string Name { get; set; }
        public string TypeName { get; set; }
        public uint BitSize { get; set; }
        public EcInfoOdObjectInfo Info { get; set; }

        public EcInfoOdFlags Flags { get; set; }


        // Child items
        public List<EcInfoOdProperty> Properties { get; private set; }


        // Standard constructor
        public EcInfoOdObject(EcInfoOd parent)
        {
            Parent = parent;
            Properties = new List<EcInfoOdProperty>();
            Flags = new EcInfoOdFlags();
            // Flags get defaults first, so an object whose ESI node has no flags still has an
            // Access object and PdoMapping ENone.
            Flags.InitDefaults();
        }


        public override string ToString()
        {
            // Uses lowercase hex without padding; for example, Index 0x1A00 with Name "TxPDO"
            // gives "0x1a00:TxPDO".
            return String.Format("0x{0:x}:{1}", Index, Name);
        }


        // Depth copy -- ensure to update whenever construction of new objects of this class changes!!
        public EcInfoOdObject DepthCopy()
        {
            // Copy all immutable data
            EcInfoOdObject copy = (EcInfoOdObject)MemberwiseClone();

            return copy;
        }

        // Deserialization from XML
        public void DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoOdObject objNode)
        {
            // Returns without changes when AssertArgument returns true for a null argument.
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && objNode != null,
                "DeserializeXml: serInfo or objNode is null!")) return;

            // Add simple data
            this.Index = objNode.Index;
            this.DependOnSlot = objNode.DependOnSlot;
            this.DependOnSlotGroup = objNode.DependOnSlotGroup;
            this.OverwrittenByModule = objNode.OverwrittenByModule;
            // The name is resolved through EcEsiText.Get with serInfo rather than copied straight
            // from the node.
            this.Name = EcEsiText.Get(serInfo, objNode.Name);
            this.TypeName = objNode.TypeName;
            this.BitSize = objNode.BitSize;

            // Add info (if available)
            if (objNode.Info != null)
            {
                // Info stays null when the ESI object has no info node.
                Info = new EcInfoOdObjectInfo();
                Info.DeserializeXml(serInfo, objNode.Info);
            }

            // Add flags (if available)
            if (objNode.Flags != null)
            {
                // Only overlays the fields present in the node; the defaults set in the
                // constructor survive for the rest.
                Flags.DeserializeXml(serInfo, objNode.Flags);                
            }

            // Add properties (if available)
            EcInfoOdProperty.DeserializeXml(serInfo, objNode.Properties, Properties);
        }
    }












    /// <summary>
    /// Value limits, defaults, display name, unit and sub items of one OD object.
    /// </summary>
    internal class EcInfoOdObjectInfo
    {
        // Property values
        public string DefaultString { get; set; }
        public byte[] MinData { get; set; }
        public byte[] MaxData { get; set; }
        public byte[] DefaultData { get; set; }
        public UInt64? MinValue { get; set; }
        public UInt64? MaxValue { get; set; }
        public UInt64? DefaultValue { get; set; }

        public List<EcInfoOdSubItem> SubItems { get; private set; }

        public string DisplayName { get; set; }
        public uint? Unit { get; set; }

        public EcInfoOdObjectInfo()
        {
            SubItems = new List<EcInfoOdSubItem>();
        }

        // Deserialization from XML
        public void DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoOdObjectInfo objInfoNode)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && objInfoNode != null,
                "DeserializeXml: serInfo or objInfoNode is null!")) return;

            this.DefaultString = objInfoNode.DefaultString;
            this.MinData = objInfoNode.MinData;
            this.MaxData = objInfoNode.MaxData;
            this.DefaultData = objInfoNode.DefaultData;
            this.MinValue = objInfoNode.MinValue;
            this.MaxValue = objInfoNode.MaxValue;
            this.DefaultValue = objInfoNode.DefaultValue;
            this.DisplayName = objInfoNode.DisplayName;
            this.Unit = objInfoNode.Unit;

            // Each sub item is created with this info as its parent and added in ESI order, after
            // any items already in the list.
            foreach (var subNode in objInfoNode.SubItems)
            {
                EcInfoOdSubItem sub = new EcInfoOdSubItem(this);
                sub.DeserializeXml(serInfo, subNode);
                SubItems.Add(sub);
            }
        }
    }
















    /// <summary>
    /// A freshly constructed instance holds the zero value of each enum until deserialization sets
    /// it.
    /// </summary>
    internal class EcInfoOdAccess
    {
        public EcInfoOdAccessFlags AccessFlags { get; set; }
        public EcInfoOdAccessRestrictions ReadRestrictions { get; set; }
        public EcInfoOdAccessRestrictions WriteRestrictions { get; set; }

        public EcInfoOdAccess()
        {
        }
    }
}
