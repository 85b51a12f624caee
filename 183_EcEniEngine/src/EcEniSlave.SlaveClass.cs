/*
 * Wraps one configured bus slave and ties its stored configuration (EcConfigSlave) to the physical
 * network tree, its ports, its feature flags and the per-protocol property groups. Slaves are
 * built by the CreateSlave family, either from a vendor/product/revision identity looked up in the
 * ESI cache database or from serialized ESI bytes. Each path ends in SlaveConfig.UpdateDependency
 * followed by Init, which rebuilds Features, probes for a gateway and then calls
 * OnUpdateDependency to refresh settings, init commands and PDO/variable data. Serialized ESI data
 * is parsed and cached in memory by the nested EsiBinFile, and the slave memoizes its own bytes in
 * _esiBytes. Tree edits such as append, insert, move and remove go through the physical slave node
 * and then call Device.UpdateDependencies so the whole device stays consistent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using EcEniEngine.EniGenerator;
using EcEniEngine.Xsd.Esi;
using DraneZa;
using System.IO.Compression;
using EcEniEngine.Xml.Esi;
using System.Xml.XPath;
using System.Xml;
using EcEniEngine;
using System.Collections.ObjectModel;

namespace EcEniEngine
{
    #region Enumerations

    /// <summary>
    /// Holds a slave's configuration and exposes its ports, features, protocol data groups and tree
    /// operations; Dispose only detaches it from the physical tree.
    /// </summary>
    public class EcEniSlave : IDisposable
    {
        /// <summary>
        /// Capabilities a slave can advertise; Init and the property-group code fill the Features
        /// list, and IsSupported queries it.
        /// </summary>
        public enum EFeature
        {
            EMdp,
            EMdpAnyWithAny,
            EMdpSafetyParaMapping,

            EDc,
            EDcWithOversampling,

            EBootstrap,

            EMailBox,
            EMailBoxState,

            EChangeProcessDataMode,

            ECoe,
            ECoeSdoInfo,
            ECoeOfflineOd,
            ECoePdoUpload,
            ECoePdoAssign,
            ECoeCompleteAccess,
            ECoeDiagHistory,

            EFoe,
            EEoe,
            ESoe,
            ESoeOfflineOd,
            EAoe,
            EVoe,
        }


        /// <summary>
        /// Command codes for init commands; OnUpdateDependency fills InitCmd.Cmd by casting the
        /// numeric value from the dependency model, so these values must stay equal to that model's
        /// values.
        /// </summary>
        public enum ECommandType
        {
            ENop = 0x00,

            EAprd = 0x01,
            EApwr = 0x02,
            EAprw = 0x03,

            EFprd = 0x04,
            EFpwr = 0x05,
            EFprw = 0x06,

            EBrd = 0x07,
            EBwr = 0x08,
            EBrw = 0x09,

            ELrd = 0x0A,
            ELwr = 0x0B,
            ELrw = 0x0C,

            EArmw = 0x0D,

            EFrmw = 0x0E    // Only a master can execute this command
        }

        /// <summary>
        /// Also filled by a numeric cast in OnUpdateDependency, so member order and values must
        /// match the dependency model's enumeration.
        /// </summary>
        public enum ERequiresType
        {
            EUndefined,
            EFrame,
            ECycle
        }
        #endregion Enumerations

        #region Subclasses

        /// <summary>
        /// Parses serialized ESI slave data into EcEsiConfigSlave objects, turns such objects back
        /// into bytes, and keeps a shared static cache of both forms. Entries can be found by file
        /// name, by byte content or by object identity.
        /// </summary>
        internal class EsiBinFile
        {
            /// <summary>
            /// Shared by every slave and device in the process; ClearCache empties it for all of
            /// them.
            /// </summary>
            static readonly EcCache Cache = new EcCache(10);

            class CacheEntry : EcCache.IEntry
            {
                public string FileName { get; set; }
                public EcEsiConfigSlave ConfigSlave { get; set; }
                public byte[] EsiBytes { get; set; }

                /// <summary>
                /// A string matches by file name, a byte array matches by content even when it is a
                /// different array, and a config slave matches only when it is the same instance;
                /// any other type never matches.
                /// </summary>
                public bool IsMatch(object data)
                {
                    if (data is string) return FileName != null && FileName.Equals((string)data);
                    else if (data is byte[]) return EsiBytes.SequenceEqual((byte[])data);
                    else if (data is EcEsiConfigSlave) return ReferenceEquals(ConfigSlave, data);
                    return false;
                }

                public override string ToString()
                {
                    return string.Format("{0} ({1} bytes)", ConfigSlave.Information.Name, EsiBytes.Length);
                }
            }

            public static void ClearCache()
            {
                Cache.Clear();
            }

            /// <summary>
            /// Returns null unless a Load or Save with this file name has already put an entry into
            /// the cache.
            /// </summary>
            public static byte[] GetEsiBytes(string binFile)
            {
                CacheEntry entry = Cache.Find(binFile) as CacheEntry;
                return entry != null ? entry.EsiBytes : null;
            }

            /// <summary>
            /// A cache hit returns the already parsed object, so callers loading the same file
            /// share one EcEsiConfigSlave instance. On a miss the stream is copied fully into
            /// memory and released before parsing. A missing stream or a failed parse returns null
            /// and caches nothing.
            /// </summary>
            public static EcEsiConfigSlave Load(EcEsiConfigDevice device, string binFile)
            {
                CacheEntry entry = Cache.Find(binFile) as CacheEntry;
                if (entry != null) return entry.ConfigSlave;

                Stream stream = EcEniFile.GlobalIoManager.GetReadEsiBinStream(binFile);
                if (stream == null) return null;

                MemoryStream ms = new MemoryStream();
                EcXmlUtility.CopyStream(stream, ms);
                EcEniFile.GlobalIoManager.ReleaseStream(stream);
                byte[] bytes = ms.ToArray();

                EcEsiConfigSlave esiSlave = LoadNoCache(device, bytes);
                if (esiSlave == null) return null;

                Cache.Add(new CacheEntry { ConfigSlave = esiSlave, EsiBytes = bytes, FileName = binFile });
                return esiSlave;
            }

            /// <summary>
            /// Keyed by content, so two equal byte arrays return the same parsed object. The entry
            /// has no file name, so GetEsiBytes cannot find it.
            /// </summary>
            public static EcEsiConfigSlave Load(EcEsiConfigDevice device, byte[] bytes)
            {
                CacheEntry entry = Cache.Find(bytes) as CacheEntry;
                if (entry != null) return entry.ConfigSlave;

                EcEsiConfigSlave esiSlave = LoadNoCache(device, bytes);
                if (esiSlave == null) return null;

                Cache.Add(new CacheEntry { ConfigSlave = esiSlave, EsiBytes = bytes });
                return esiSlave;
            }

            public static EcEsiConfigSlave LoadNoCache(EcEsiConfigDevice device, byte[] bytes)
            {
                Xsd.Esi.EcEsiFile esiFile = new Xsd.Esi.EcEsiFile();
                return esiFile.Load(device, bytes, true);
            }

            /// <summary>
            /// Writes the bytes to the file stream and caches them under both the file name and the
            /// object. If serialization fails, nothing is written and nothing is cached.
            /// </summary>
            public static void Save(EcEsiConfigSlave esiSlave, string binFile, bool compress = true)
            {
                byte[] bytes = SaveNoCache(esiSlave, compress);
                if (bytes == null) return;

                Stream stream = EcEniFile.GlobalIoManager.GetWriteEsiBinStream(binFile);
                EcXmlUtility.CopyStream(new MemoryStream(bytes), stream);
                EcEniFile.GlobalIoManager.ReleaseStream(stream);

                Cache.Add(new CacheEntry { ConfigSlave = esiSlave, EsiBytes = bytes, FileName = binFile });
            }

            /// <summary>
            /// When this exact instance was serialized before, the cached bytes are returned even
            /// if compress differs from that earlier call.
            /// </summary>
            public static byte[] Save(EcEsiConfigSlave esiSlave, bool compress = true)
            {
                CacheEntry entry = Cache.Find(esiSlave) as CacheEntry;
                if (entry != null) return entry.EsiBytes;

                byte[] bytes = SaveNoCache(esiSlave, compress);
                if (bytes == null) return null;

                Cache.Add(new CacheEntry { ConfigSlave = esiSlave, EsiBytes = bytes });
                return bytes;
            }

            public static byte[] SaveNoCache(EcEsiConfigSlave esiSlave, bool compress = true)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    Xsd.Esi.EcEsiFile esiFile = new Xsd.Esi.EcEsiFile();
                    // A false result from the serializer turns into null for every caller in this
                    // class.
                    if (!esiFile.Save(esiSlave, ms, true, compress)) return null;
                    return ms.ToArray();
                }
            }
        }

        public class EcValidate
        {
            public byte[] Data { get; set; }
            public byte[] DataMask { get; set; }
            public uint? Timeout { get; set; }
        }

        public class SlavePort
        {
            public PortName Name { get; set; }
            public PortType Type { get; set; }
            public int Index { get; set; }
            public bool IsOutput { get; set; }
            public EcEniSlave ConnectedSlave { get; set; }

            /// <summary>
            /// Maps between the public PortName/PortType enums and the engine's
            /// EcEniPort/EcEniPortPhysics values; any value without a counterpart maps to the
            /// undefined or unused member.
            /// </summary>
            internal EcEniPort ToEcEniPort()
            {
                return ToEcEniPort(Name);
            }

            internal static EcEniPort ToEcEniPort(PortName name)
            {
                if (name == PortName.EPortA) return EcEniPort.EPortA;
                else if (name == PortName.EPortB) return EcEniPort.EPortB;
                else if (name == PortName.EPortC) return EcEniPort.EPortC;
                else if (name == PortName.EPortD) return EcEniPort.EPortD;
                else if (name == PortName.EPortBackplane) return EcEniPort.EPortBackplane;
                return EcEniPort.EPortUndef;
            }

            internal static EcEniPortPhysics ToEcEniPort(PortType type)
            {
                if (type == PortType.EEbus) return EcEniPortPhysics.EEbus;
                else if (type == PortType.EEthernet) return EcEniPortPhysics.EEthernet;
                else if (type == PortType.EBackplane) return EcEniPortPhysics.EBackplane;
                else if (type == PortType.EHotConnect) return EcEniPortPhysics.EHotConnect;
                return EcEniPortPhysics.EUnused;
            }

            internal static PortType FromEcEniPort(EcEniPortPhysics type)
            {
                if (type == EcEniPortPhysics.EEbus) return PortType.EEbus;
                else if (type == EcEniPortPhysics.EEthernet) return PortType.EEthernet;
                else if (type == EcEniPortPhysics.EBackplane) return PortType.EBackplane;
                else if (type == EcEniPortPhysics.EHotConnect) return PortType.EHotConnect;
                return PortType.EUnused;
            }

            internal static PortName FromEcEniPort(EcEniPort port)
            {
                PortName name = PortName.EPortUndef;
                if (port == EcEniPort.EPortA) name = PortName.EPortA;
                else if (port == EcEniPort.EPortB) name = PortName.EPortB;
                else if (port == EcEniPort.EPortC) name = PortName.EPortC;
                else if (port == EcEniPort.EPortD) name = PortName.EPortD;
                else if (port == EcEniPort.EPortBackplane) name = PortName.EPortBackplane;
                return name;
            }

            /// <summary>
            /// Short labels used in assertion messages and by ParseShortName; the backplane port is
            /// shown as "MDP".
            /// </summary>
            public static string GetPortShortName(PortName name)
            {
                switch (name)
                {
                    case SlavePort.PortName.EPortA:
                        return "A";
                    case SlavePort.PortName.EPortB:
                        return "B";
                    case SlavePort.PortName.EPortC:
                        return "C";
                    case SlavePort.PortName.EPortD:
                        return "D";
                    case SlavePort.PortName.EPortBackplane:
                        return "MDP";
                }
                return "Undef";
            }

            /// <summary>
            /// Only "A" to "D" are recognised; any other string yields EPortUndef.
            /// </summary>
            public static PortName ParseShortName(string name)
            {
                PortName port = PortName.EPortUndef;
                switch (name)
                {
                    case "A":
                        port = PortName.EPortA;
                        break;
                    case "B":
                        port = PortName.EPortB;
                        break;
                    case "C":
                        port = PortName.EPortC;
                        break;
                    case "D":
                        port = PortName.EPortD;
                        break;
                }
                return port;
            }

            /// <summary>
            /// Finds the port's position among the slave's existing A–D ports, in that order, and
            /// uses it to index the ESI port labels. Example: a slave with ports A and D gives D
            /// position 1, so ports[1].Label is returned. A port not in that list keeps position 0.
            /// Without labels, or with too few, the short name is returned.
            /// </summary>
            public static string GetPortEsiLabel(EcEniSlave slave, SlavePort port)
            {
                List<PortName> SortedPorts = new List<PortName> { PortName.EPortA, PortName.EPortB, PortName.EPortC, PortName.EPortD };
                int idx = 0;
                List<SlavePort> sortedList = (from sortedPort in SortedPorts
                                              select slave.Ports.FirstOrDefault(p => p.Name == sortedPort)).Where(port2 => port2 != null).ToList();
                for (int i = 0; i < sortedList.Count; i++)
                {
                    if (sortedList[i].Name == port.Name)
                    {
                        idx = i;
                        break;
                    }
                }
                List<EcInfoSlave.Port> ports = slave.SlaveConfig.Information.Ports;
                if (ports != null && ports.Count > idx)
                {
                    return ports[idx].Label;
                }
                return GetPortShortName(port.Name);
            }

            public enum PortName
            {
                EPortUndef = -1,
                EPortA = 10,
                EPortB = 11,
                EPortC = 12,
                EPortD = 13,
                EPortBackplane = 187
            }

            public enum PortType
            {
                EUnused = 0,
                EEbus = 1,
                EEthernet = 2,
                EBackplane = 3,
                EHotConnect = 4
            }
        }

        /// <summary>
        /// One init command, copied field by field from the dependency model in OnUpdateDependency.
        /// </summary>
        public class InitCmd : EcEniSlaveInitCmd
        {
            public ERequiresType Requires { get; set; }
            public ECommandType Cmd { get; set; }
            public uint? Adp { get; set; }
            public uint? Ado { get; set; }
            public uint Addr { get; set; }
            public uint DataLength { get; set; }
            public uint? Cnt { get; set; }
            public uint? Retries { get; set; }
            public uint? Timeout { get; set; }
        }
        #endregion Subclasses

        #region Fields

        /// <summary>
        /// These identity values are written by CreateFakeSlave and recognised by IsFakeEsiSlave,
        /// so they must stay in step.
        /// </summary>
        const string FakeEsiSlaveFileName = "valvovia_fake_slave_{0}_{1}_{2}.xml";
        const string FakeEsiSlaveVendorName = "valvovia technologies GmbH";
        const string FakeEsiSlaveName = "valvovia_fake_slave";
        const uint FakeEsiSlaveVendorId = 0x00004154;
        const uint FakeEsiSlaveProductCode = 0x46616B65;

        // Some vendor IDs that are referenced in the engine, for completeness I think it is not a bad idea
        // to document them, as other parties might want to use other PHYs
        public const uint VendorIdBeckhoff = 0x00000002;
        public const uint VendorIdOmron = 0x00000083;
        public const uint VendorIdNi = 0x000001F9;
        public const uint VendorIdKuka = 0x000060C8;
        public const uint VendorIdValvovia = 0x00004154;

        /// <summary>
        /// Set once in the constructor, either from the caller or as a new configuration for the
        /// device.
        /// </summary>
        readonly EcConfigSlave _slaveConfig;

        List<SlavePort> _ports;
        /// <summary>
        /// Memoized serialized ESI data. It is filled lazily by GetEsiDataAsBytes, set directly
        /// from bin files and from CreateSlaveFromEsiDataAsBytes, and can be overridden by
        /// SetEsiDataAsBytes.
        /// </summary>
        byte[] _esiBytes = null;

        #endregion Fields

        #region Properties

        internal EcConfigSlave SlaveConfig
        {
            get { return _slaveConfig; }
        }
        internal EcSlaveNode PhysicalTreeNode { get; set; }
        public EcEniDevice Device { get; set; }
        internal EcEniPortInfo Port { get; set; }
        public string PortPhysics
        {
            get
            {
                // Rebuilds the string from the parsed port info each time; CreateFakeSlave uses it
                // both as the new physics and as the source of the fake revision number.
                return Port.BuildPhysicsString();
            }
        }
        public byte[] IconAsBytes { get; set; }

        /// <summary>
        /// True if the slave is a first physical slave of a datalink-group that share the same logical addresses
        /// but are connected to different network masters
        /// </summary>
        public bool LinkedCopyLinkSlave { get; internal set; }

        /// <summary>
        /// True if the slave has a main sub-device ancestor.
        /// </summary>
        public bool IsSubDevice
        {
            // A MainSubDevice value of zero means the slave has no main sub-device ancestor.
            get { return MainSubDevice != 0; }
        }

        /// <summary>
        /// True if the slave is the main sub-device directly connected to the device root.
        /// </summary>
        public bool IsMainSubDevice { get; internal set; }
        public uint MainSubDevice { get; internal set; }

        public EcEsiConfigSlave EsiSlave
        {
            get
            {
                return SlaveConfig.EsiSlave;
            }
        }

        public List<string> EniEngineErrors { get; private set; }

        public bool IsRootSlave { get; set; }
        public bool IsFirstSlave
        {
            // Compared by reference with the device's first slave.
            get { return Device.FirstSlave == this; }
        }

        internal EcEniMdpModulesList MdpModulesList { get; set; }
        internal EcEniMdpSlotList MdpSlotList { get; set; }
        public List<EFeature> Features { get; set; }
        public EcEniSlaveDc DcData { get; private set; }
        public EcEniSlaveMdp MdpData { get; private set; }
        public EcEniSlaveCoe CoeData { get; private set; }
        public EcEniSlaveEoe EoeData { get; private set; }
        public EcEniSlaveSoe SoeData { get; private set; }
        public EcEniSlaveAoe AoeData { get; private set; }
        public EcEniSlaveSettings SettingsData { get; private set; }
        public EcEniSlavePdo PdosData { get; private set; }
        public EcEniSlaveVariables VariablesData { get; private set; }
        public EcEniSlaveXml XmlSlaveData { get; private set; }
        public List<InitCmd> InitCmds { get; private set; }
        public EcEniSlavePatch PatchData { get; private set; }
        public EcEniGateway Gateway { get; private set; }

        public EcEniSlave Parent
        {
            get
            {
                // The upstream neighbour is whatever is connected to port A; a slave without an
                // input port therefore has no parent.
                SlavePort port = Ports.FirstOrDefault(p => p.Name == SlavePort.PortName.EPortA);
                return port != null ? port.ConnectedSlave : null;
            }
        }

        public string Name
        {
            get
            {
                return SlaveConfig.Settings.CustomName;
            }
            set
            {
                // Dependencies are recomputed only on a real change, because UpdateDependencies
                // works on the whole device.
                if (SlaveConfig.Settings.CustomName != value)
                {
                    SlaveConfig.Settings.CustomName = value;
                    Device.UpdateDependencies();
                }
            }
        }

        public int? DeviceId { get; set; }


        public string Description
        {
            get
            {
                return SlaveConfig.Information.Name;
            }
        }

        public string Type
        {
            get { return SlaveConfig.Information.Type; }
        }

        public uint Address
        {
            get
            {
                return SlaveConfig.Settings.PhysAddr;
            }

            set
            {
                if (SlaveConfig.Settings.PhysAddr != value)
                {
                    SlaveConfig.Settings.PhysAddr = value;
                    Device.UpdateDependencies();
                }
            }
        }

        public int AutoIncrementAddress
        {
            get
            {
                // Zero when no dependency data has been computed yet.
                return SlaveConfig.Dependency != null ? SlaveConfig.Dependency.AutoIncrementAddress : 0;
            }
        }

        public uint VendorId
        {
            get { return SlaveConfig.Id.VendorId; }
        }

        public string VendorName
        {
            get { return SlaveConfig.Id.VendorName; }
        }

        public string EsiFileName
        {
            get { return SlaveConfig.Id.EsiFileName; }
        }

        public uint ProductCode
        {
            get
            {
                return SlaveConfig.Information.ProductCode;
            }
        }

        public uint RevisionNo
        {
            get
            {
                // A missing revision number reads as 0.
                return SlaveConfig.Information.RevisionNo.GetValueOrDefault();
            }
        }

        public uint SerialNo
        {
            get
            {
                return SlaveConfig.Information.SerialNo;
            }
            set
            {
                SlaveConfig.Information.SerialNo = value;
            }
        }

        public UInt16 IdentificationValueRegister
        {
            get { return SlaveConfig.Information.IdentificationValueRegister; }
        }
        
        public bool IsImportedSafetySlave
        {
            get
            {
                return SlaveConfig.Settings.IsImportedSafetySlave;
            }
        }

        public bool IsEsiInfoValid
        {
            get
            {
                // True only when both the slave's own Id and the attached ESI object carry a
                // non-empty ESI file name. RemoveSlaves uses this to keep
                // Device.InvalidSlavesCounter in step.
                return !string.IsNullOrEmpty(SlaveConfig.Id.EsiFileName) && SlaveConfig.EsiSlave != null && !string.IsNullOrEmpty(SlaveConfig.EsiSlave.Id.EsiFileName);
            }
        }

        public bool IsSci
        {
            get { return SlaveConfig.Information.IsSci; }
        }

        public bool IsFakeEsiSlave
        {
            // Matches exactly the vendor and product values written by CreateFakeSlave.
            get { return VendorId == FakeEsiSlaveVendorId && ProductCode == FakeEsiSlaveProductCode; }
        }

        public XmlDocument VendorSpecific
        {
            get { return SlaveConfig.Information.VendorSpecific; }
        }

        internal EcEniPhysicalSlaveNode PhysicalSlaveNode
        {
            get { return PhysicalTreeNode as EcEniPhysicalSlaveNode; }
        }

        /// <summary>
        /// Built on first access and cached; only ParsePortPhysics clears the cache, so the list
        /// reflects Port and Features as they were then.
        /// </summary>
        public ReadOnlyCollection<SlavePort> Ports
        {
            get
            {
                if (_ports == null)
                {
                    List<SlavePort> ports = new List<SlavePort>();

                    // Index is counted across every candidate, and skipped output ports still use
                    // up a number. Example: an E-bus input with only the first output in use gives
                    // A index 0, that output index 1, and an MDP backplane port index 4.
                    int i = 0;

                    // InputPort
                    EcEniPortPhysics topPhysics = Port.InPhysics;
                    // Port A exists only when the input physics is one of the four known kinds;
                    // otherwise the list has no input port and Parent is null.
                    if (topPhysics == EcEniPortPhysics.EEbus) ports.Add(new SlavePort { IsOutput = false, Name = SlavePort.PortName.EPortA, Type = SlavePort.PortType.EEbus, Index = i++ });
                    else if (topPhysics == EcEniPortPhysics.EEthernet) ports.Add(new SlavePort { IsOutput = false, Name = SlavePort.PortName.EPortA, Type = SlavePort.PortType.EEthernet, Index = i++ });
                    else if (topPhysics == EcEniPortPhysics.EBackplane) ports.Add(new SlavePort { IsOutput = false, Name = SlavePort.PortName.EPortA, Type = SlavePort.PortType.EBackplane, Index = i++ });
                    else if (topPhysics == EcEniPortPhysics.EHotConnect) ports.Add(new SlavePort { IsOutput = false, Name = SlavePort.PortName.EPortA, Type = SlavePort.PortType.EHotConnect, Index = i++ });

                    // Output Port
                    for (int j = 0; j < 3; j++)
                    {
                        SlavePort port = new SlavePort { IsOutput = true, Name = SlavePort.PortName.EPortUndef, Type = SlavePort.PortType.EUnused, Index = i++ };
                        // The loop position j is turned into a concrete port name by
                        // EcEniPortInfo.ToOutName, so which of B, C and D is checked first is
                        // decided there.
                        EcEniPort ecEniPort = EcEniPortInfo.ToOutName(j);
                        port.Name = SlavePort.FromEcEniPort(ecEniPort);
                        EcEniPortPhysics topPhysics2 = Port.GetPhysics(ecEniPort);
                        if (topPhysics2 == EcEniPortPhysics.EEbus) port.Type = SlavePort.PortType.EEbus;
                        else if (topPhysics2 == EcEniPortPhysics.EEthernet) port.Type = SlavePort.PortType.EEthernet;
                        else if (topPhysics2 == EcEniPortPhysics.EBackplane) port.Type = SlavePort.PortType.EBackplane;
                        else if (topPhysics2 == EcEniPortPhysics.EHotConnect) port.Type = SlavePort.PortType.EHotConnect;

                        if (port.Type != SlavePort.PortType.EUnused) ports.Add(port);
                    } 
                    
                    // Modular Device Profile
                    if (IsSupported(EFeature.EMdp))
                    {
                        // Present only when the MDP feature flag is set at the moment the list is
                        // built.
                        ports.Add(new SlavePort { IsOutput = true, Name = SlavePort.PortName.EPortBackplane, Type = SlavePort.PortType.EBackplane, Index = i });
                    }

                    _ports = ports;
                }

                return _ports.AsReadOnly();
            }
        }

        #endregion Properties

        #region Construction / Destruction

        internal EcEniSlave(EcEniDevice device, EcEniSlave parent, EcConfigSlave cfg)
        {
            // Throws when the assertion reports that device is null; the other CreateSlave entry
            // points assert and return null instead.
            if (Logger.InternalError.AssertArgument(device != null, "EcEniSlave: device is null."))
                throw new ArgumentNullException("device");

            EniEngineErrors = new List<string>();
            Device = device;
            Port = new EcEniPortInfo();
            // Links the new tree node below the parent's node when a parent is given; the parent's
            // child list itself is not changed here.
            PhysicalTreeNode = new EcEniPhysicalSlaveNode(this, parent == null ? null : parent.PhysicalTreeNode);
            _slaveConfig = cfg ?? new EcConfigSlave(device.ConfigDevice);

            // Features, InitCmds and PatchData must exist before Init, because Init clears
            // Features and OnUpdateDependency refills InitCmds.
            Features = new List<EFeature>();
            InitCmds = new List<InitCmd>();
            PatchData = new EcEniSlavePatch(this);

            Init();
        }

        /// <summary>
        /// Releases all resources hold by an instance.
        /// </summary>
        public void Dispose()
        {
            // Dispose managed and unmanaged resources
            Dispose(true);
            // Tell the GC that the Finalize process no longer needs to be run for this object
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all resources hold by an instance.
        /// </summary>
        /// <param name="disposing">
        /// If true the method has been called directly or indirectly by a user's code. Managed and unmanaged resources can be disposed.
        /// If false the method has been called by the run-time from inside the Finalize method. Only unmanaged resources can be disposed.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Only managed state is released, so nothing happens on the finalizer path.
            if (disposing == false) return;

            // Clearing the children and the parent link detaches this node from the tree;
            // afterwards Device and Port are null, so members that use them cannot be used any
            // more.
            if (PhysicalTreeNode != null)
            {
                PhysicalTreeNode.Children.Clear();
                PhysicalTreeNode.Parent = null;
                PhysicalTreeNode = null;
            }
            Device = null;
            Port = null;
        }
        #endregion Construction / Destruction

        public void GenerateDefaultSlaveName()
        {
            // Pads to three digits, so address 5 gives "Slave_005" and 1001 gives "Slave_1001".
            // The field is written directly, so unlike the Name setter this does not trigger
            // UpdateDependencies.
            SlaveConfig.Settings.CustomName = string.Format("Slave_{0:D3}", SlaveConfig.Settings.PhysAddr);
        }

        #region Methods

        public override string ToString()
        {
            return SlaveConfig.Information.Type + " [" + SlaveConfig.Settings.PhysAddr + "]";
        }

        /// <summary>
        /// Can run several times, from the constructor, from CreateSlave after ports are parsed,
        /// and after ESI reloads. Each run rebuilds Features from scratch and replaces every
        /// property group object.
        /// </summary>
        public void Init()
        {
            EcInfoSlave info = SlaveConfig.Information;

            // The MDP module and slot lists are rebuilt from the current ESI information on every
            // run.
            if (info.MdpSupported)
            {
                MdpModulesList = new EcEniMdpModulesList(info.Modules, info.Slots);
                MdpSlotList = new EcEniMdpSlotList(this);
            }

            if (SlaveConfig == null) return;
            Features.Clear();

            if (SlaveConfig.Information.MdpSupported)
            {
                Features.Add(EFeature.EMdp);
                if (SlaveConfig.Information.MdpSupportType == EcInfoSlave.EMdpSupportType.EAnyWithAny) Features.Add(EFeature.EMdpAnyWithAny);
                if (SlaveConfig.Information.HasSafetyParaMapping) Features.Add(EFeature.EMdpSafetyParaMapping);
            }

            // Dependencies are refreshed between the MDP and mailbox checks, so later steps see
            // current dependency data.
            SlaveConfig.UpdateDependency();

            // Check next Mailbox features
            if (SlaveConfig.Information.Mailbox != null)
            {
                Features.Add(EFeature.EMailBox);
                if (SlaveConfig.Information.Mailbox.MboxStateSupported) Features.Add(EFeature.EMailBoxState);
            }

            // Check gateway
            Gateway = null;
            // SCI slaves never get a gateway. Otherwise the candidates are tried in the order
            // below and the first one that accepts this slave wins.
            if (!IsSci)
            {
                // Add new gateway implementations here...
                if (Gateway == null && EcEniGatewayBk1120.IsSupportedGateway(this)) Gateway = new EcEniGatewayBk1120(this);
                if (Gateway == null && EcEniGatewayEl6224.IsSupportedGateway(this)) Gateway = new EcEniGatewayEl6224(this);
                if (Gateway == null && EcEniGatewayEl66310010.IsSupportedGateway(this)) Gateway = new EcEniGatewayEl66310010(this);
                if (Gateway == null && EcEniGatewayEl6731.IsSupportedGateway(this)) Gateway = new EcEniGatewayEl6731(this);
                if (Gateway == null && EcEniGatewayEl67310010.IsSupportedGateway(this)) Gateway = new EcEniGatewayEl67310010(this);
                if (Gateway == null && EcEniGatewayEl6751.IsSupportedGateway(this)) Gateway = new EcEniGatewayEl6751(this);
                if (Gateway == null && EcEniGatewayEl67510010.IsSupportedGateway(this)) Gateway = new EcEniGatewayEl67510010(this);
            }

            // Create objects that represent groups of ENI file properties
            SettingsData = EcEniSlaveSettings.Create(this);
            DcData = EcEniSlaveDc.Create(this);
            MdpData = EcEniSlaveMdp.Create(this);
            CoeData = EcEniSlaveCoe.Create(this);
            EoeData = EcEniSlaveEoe.Create(this);
            SoeData = EcEniSlaveSoe.Create(this);
            AoeData = EcEniSlaveAoe.Create(this);
            PdosData = EcEniSlavePdo.Create(this);
            VariablesData = EcEniSlaveVariables.Create(this);
            XmlSlaveData = EcEniSlaveXml.Create(this);

            // Check other features
            if (SlaveConfig.Information.Mailbox != null && SlaveConfig.Information.Mailbox.Voe != null) Features.Add(EFeature.EVoe);
            if (SlaveConfig.Information != null)
            {
                if (SlaveConfig.Information.Eeprom != null && SlaveConfig.Information.Eeprom.BootStrap != null) Features.Add(EFeature.EBootstrap);
                if (SlaveConfig.Information.Mailbox != null && SlaveConfig.Information.Mailbox.Foe != null) Features.Add(EFeature.EFoe);
            }

            // Runs last, so the settings, init commands and property groups match the features
            // just computed.
            OnUpdateDependency();
        }

        public bool UpdateDependency()
        {
            // Returns false without changing anything while the slave or its device has no
            // dependency data or process image yet.
            if (SlaveConfig.Dependency == null || SlaveConfig.ConfigurationDevice.Dependency.ProcessImage == null) return false;

            SlaveConfig.UpdateDependency();
            OnUpdateDependency();

            return true;
        }

        /// <summary>
        /// Needs SlaveConfig.Dependency and the property group objects created by Init. The gateway
        /// hooks run before and after the refresh, around the whole update.
        /// </summary>
        public void OnUpdateDependency()
        {
            if (Gateway != null) Gateway.OnUpdateDependency();

            // Update slave settings
            SettingsData.Read();

            // Update init commands
            InitCmds.Clear();
            foreach (EcDependencyInitCommand cmd in SlaveConfig.Dependency.InitCommands)
            {
                InitCmd initCmd = new InitCmd();
                initCmd.Comment = cmd.Comment;
                foreach (EcTransitionType transition in cmd.Transition)
                {
                    // Transition, command and Requires values are converted by numeric cast, so
                    // the enumerations on both sides must keep the same values.
                    initCmd.Transition.Add((EcEniSlaveInitCmd.ETransition)transition);
                }
                initCmd.Retries = cmd.Retries;
                initCmd.Addr = cmd.Addr;
                initCmd.Ado = cmd.Ado;
                initCmd.Adp = cmd.Adp;
                initCmd.Cmd = (ECommandType)cmd.Cmd;
                initCmd.Cnt = cmd.Cnt;
                initCmd.Data = cmd.Data;
                initCmd.DataLength = cmd.DataLength;
                initCmd.Requires = (ERequiresType)cmd.Requires;
                initCmd.Timeout = cmd.Timeout;

                InitCmds.Add(initCmd);
            }

            // Check and update each property group of this slave
            if (IsSupported(EFeature.EDc)) DcData.Read();
            if (IsSupported(EFeature.EMdp)) MdpData.Read();
            if (IsSupported(EFeature.ECoe)) CoeData.Read();
            if (IsSupported(EFeature.EEoe)) EoeData.Read();
            if (IsSupported(EFeature.ESoe)) SoeData.Read();
            if (IsSupported(EFeature.EAoe)) AoeData.Read();
            // PDO and variable data are re-read on every update, whatever the feature flags say.
            PdosData.Read();
            VariablesData.Read();
            if (Gateway != null) Gateway.OnAfterUpdateDependency();
        }

        #region Operations

        /// <summary>
        /// With an empty ESI file name the configured slave is discarded and a new one is built
        /// from its vendor, product and revision. Otherwise the port physics are parsed and Init is
        /// run again, because the constructor's Init ran before the ports were known.
        /// </summary>
        internal static EcEniSlave CreateSlave(EcEniDevice device, EcConfigSlave cfgSlave)
        {
            EcEniSlave newSlave = new EcEniSlave(device, null, cfgSlave);

            if (string.IsNullOrEmpty(newSlave.SlaveConfig.Id.EsiFileName))
            {
                // Create fake device
                return CreateSlave(device, cfgSlave.Id.VendorId, cfgSlave.Information.ProductCode, cfgSlave.Information.RevisionNo.GetValueOrDefault());
            }
            else
            {
                // Create known EsiDevice
                newSlave.Port.Parse(cfgSlave.Information.Physics);
                newSlave.SlaveConfig.UpdateDependency();
                newSlave.Init();

                return newSlave;
            }
        }

        public static EcEniSlave CreateSlave(EcEniDevice device, uint vendorId, uint productCode, uint? revisionNo, int? deviceId = null, bool forTryOnly = false)
        {
            if (Logger.InternalError.AssertArgument(device != null, "CreateSlave: device is null!")) return null;
            // A null revision is passed on as 0.
            return CreateSlave(device, vendorId, productCode, revisionNo.GetValueOrDefault(), deviceId, forTryOnly);
        }

        public static EcEniSlave CreateSlave(EcEniDevice device, EcEsiManager.Device deviceRow)
        {
            if (Logger.InternalError.AssertArgument(device != null, "CreateSlave: device is null!")) return null;
            if (Logger.InternalError.AssertArgument(deviceRow != null, "CreateSlave: deviceRow is null!")) return null;
            return CreateSlave(device, deviceRow.VendorId, deviceRow.ProductCode, deviceRow.RevisionNo);
        }

        public static EcEniSlave CreateSlave(EcEniDevice device)
        {
            // Creates a slave with an empty default configuration and no ESI lookup.
            return new EcEniSlave(device, null, null);
        }

        internal static EcEniSlave CreateFakeSlave(EcEniDevice device, EcEniSlave orgSlave)
        {
            EcEniSlave newSlave = new EcEniSlave(device, orgSlave.Parent, null);

            // Packs the physics characters into a uint with the last character in the lowest byte.
            // Example: "AB" gives 0x41 << 8 + 0x42 = 0x4142. A character four or more places from
            // the end is shifted out entirely and adds nothing.
            int i = 0;
            uint revisionNo = 0;
            char[] portPhysics = orgSlave.PortPhysics.ToCharArray();
            for (int j = portPhysics.Length - 1; j >= 0; j--)
            {
                uint portPhysicsValue = Convert.ToUInt32(portPhysics[j]);
                for (int i2 = 0; i2 < i; i2++) portPhysicsValue <<= 8;

                revisionNo += portPhysicsValue;

                i++;
            }

            newSlave.Port.Parse(orgSlave.PortPhysics);
            newSlave.SlaveConfig.Id.EsiFileName = string.Format(FakeEsiSlaveFileName, orgSlave.VendorId, orgSlave.SlaveConfig.Information.ProductCode, orgSlave.SlaveConfig.Information.RevisionNo.GetValueOrDefault());
            newSlave.SlaveConfig.Id.VendorName = FakeEsiSlaveVendorName;
            newSlave.SlaveConfig.Id.VendorId = FakeEsiSlaveVendorId;
            newSlave.SlaveConfig.Information.ProductCode = FakeEsiSlaveProductCode;
            newSlave.SlaveConfig.Information.RevisionNo = revisionNo;
            newSlave.SlaveConfig.Information.Type = orgSlave.SlaveConfig.Information.Type + " - FAKE";
            newSlave.SlaveConfig.Information.Name = FakeEsiSlaveName;
            newSlave.SlaveConfig.Information.Physics = orgSlave.PortPhysics;

            return newSlave;
        }

        internal static string GenerateFakeEsiFileName(uint vendorId, uint productCode, uint? revisionNo)
        {
            // Uses the same format as CreateFakeSlave; a null revision becomes 0.
            return string.Format(FakeEsiSlaveFileName, vendorId, productCode, revisionNo.GetValueOrDefault());
        }

        /// <summary>
        /// Looks the device up by deviceId when given, otherwise takes the first database row that
        /// matches the identity. Without a row the slave keeps only the given identity, and its
        /// ports stay unparsed.
        /// </summary>
        internal static EcEniSlave CreateSlave(EcEniDevice device, uint vendorId, uint productCode, uint revisionNo, int? deviceId = null, bool forTryOnly = false)
        {
            EcEniSlave slave = new EcEniSlave(device, null, null);
            slave.SlaveConfig.Id.VendorId = vendorId;
            slave.SlaveConfig.Information.ProductCode = productCode;
            slave.SlaveConfig.Information.RevisionNo = revisionNo;
            slave.DeviceId = deviceId ?? null;

            // find device for IO image, name,...
            EcEsiCacheDb.DeviceRow deviceRow = deviceId.HasValue ? EcEsiManager.Create(device.ConfigDevice.EniEngine).FindDeviceById(deviceId.Value) : EcEsiManager.Create(device.ConfigDevice.EniEngine).FindFirstDevice(vendorId, productCode, revisionNo);

            if (deviceRow != null)
            {
                EcConfigSlaveId id = slave.SlaveConfig.Id;
                    id.EsiFileName = EcEsiManager.Create(device.ConfigDevice.EniEngine).FindEsiFileNameByFileId(deviceRow.FileId);
                slave.Port.Parse(deviceRow.Physics);
                EcEsiCacheDb.VendorRow vendorRow = deviceRow.VendorRow;
                id.VendorId = deviceRow.VendorId;
                id.VendorName = vendorRow.VendorName;

                // The icon comes from the device's own image, then the group's, then the vendor's;
                // with none of them IconAsBytes stays null.
                if (deviceRow.ImageId > 0)
                {
                    slave.IconAsBytes = deviceRow.GetImageData(deviceRow.ImageId);
                }
                else if (deviceRow.GroupRow != null && deviceRow.GroupRow.ImageId > 0)
                {
                    slave.IconAsBytes = deviceRow.GetImageData(deviceRow.GroupRow.ImageId);
                }
                else if (deviceRow.VendorRow != null && deviceRow.VendorRow.ImageId > 0)
                {
                    slave.IconAsBytes = deviceRow.GetImageData(deviceRow.VendorRow.ImageId);
                }
            }

            // The slave takes the device's next station address, which the default name below then
            // uses.
            slave.SlaveConfig.Settings.PhysAddr = device.NextStationAddress;
            // The application-wide error list is cleared before and after loading, so the slave
            // keeps only the errors from its own ESI load.
            device.AppInstance.EniEngineErrors.Clear();
            slave.LoadEsiDefaults(vendorId, productCode, revisionNo, deviceId, false);
            if (device.AppInstance.EniEngineErrors.Count > 0)
            {
                slave.EniEngineErrors.AddRange(device.AppInstance.EniEngineErrors);
                device.AppInstance.EniEngineErrors.Clear();
            }
            slave.SlaveConfig.UpdateDependency();
            slave.Init();

            slave.GenerateDefaultSlaveName();
            return slave;
        }

        /// <summary>
        /// Copies by round-tripping the ESI bytes, and the copy is added to the same device. Any
        /// exception is reported through the engine's notify channel and turns into null.
        /// </summary>
        public EcEniSlave Copy()
        {
            try
            {
                return CreateSlaveFromEsiDataAsBytes(Device, GetEsiDataAsBytes());
            }
            catch (Exception)
            {
                Device.ConfigDevice.EniEngine.Notify(EcEniEngineCode.EErrCopySlaveFailed, SlaveConfig.Settings.PhysAddr);
                return null;
            }
        }

        internal byte[] EsiSlaveToBytes(bool compress = true)
        {
            // Keyed by the ESI object's identity, so later calls return the cached bytes.
            return EsiBinFile.Save(SlaveConfig.EsiSlave, compress);
        }

        /// <summary>
        /// Reads data that may be gzip-compressed XML, loads the "EsiSlave" element, builds a
        /// temporary slave that is not added to the device, and serializes it again in the current
        /// format.
        /// </summary>
        public static byte[] UpgradeToV31(EcEniDevice device, byte[] esiCache)
        {
            if (Logger.InternalError.AssertArgument(device != null, "UpgradeToV31: device is null.")) return null;
            if (Logger.InternalError.AssertArgument(esiCache != null, "UpgradeToV31: esiCache is null.")) return null;

            Stream ms;
            if (EcXmlUtility.IsStreamGzipCompressed(new MemoryStream(esiCache)))
                ms = new GZipStream(new MemoryStream(esiCache), CompressionMode.Decompress);
            else
                ms = new MemoryStream(esiCache);

            using (XmlReader xml = XmlReader.Create(ms))
            {
                xml.MoveToContent();
                XPathNavigator navigator = new XPathDocument(xml).CreateNavigator();

                EcEsiSerializationInfo data = new EcEsiSerializationInfo
                {
                    FileType = EcEsiSerializationInfo.EFileType.ECustom,
                    DeviceConfiguration = device.ConfigDevice.EsiDevice,
                    CurrentXmlSource = "",
                    LanguageTag = device.AppInstance.LanguageTag
                };

                XPathNavigator navSlave = navigator.SelectSingleNode("EsiSlave");
                EcEsiConfigSlave slave = EcEsiConfigSlave.LoadConfiguration(data, navSlave);

                EcEniSlave newSlave = EsiSlaveFromEsiData(device, slave);
                return newSlave.EsiSlaveToBytes();
            }
        }

        public static byte[] UpgradeToV32(EcEniDevice device, byte[] esiCache)
        {
            if (Logger.InternalError.AssertArgument(device != null, "UpgradeToV32: device is null.")) return null;
            if (Logger.InternalError.AssertArgument(esiCache != null, "UpgradeToV32: esiCache is null.")) return null;

            // Parses without the cache and re-saves. The new object is not in the cache yet, so
            // Save always produces fresh bytes.
            EcEsiConfigSlave esiSlave = EsiBinFile.LoadNoCache(device.ConfigDevice.EsiDevice, esiCache);
            if (esiSlave == null)
                return null;

            return EsiBinFile.Save(esiSlave);
        }

        internal static EcEniSlave EsiSlaveFromEsiDataAsBytes(EcEniDevice device, byte[] bytes)
        {
            if (Logger.InternalError.AssertArgument(device != null, "EsiSlaveFromEsiDataAsBytes: device is null!")) return null;
            if (Logger.InternalError.AssertArgument(bytes != null, "EsiSlaveFromEsiDataAsBytes: bytes is null!")) return null;

            // Goes through the content-keyed cache, so slaves built from equal bytes share one
            // EcEsiConfigSlave instance.
            EcEsiConfigSlave esiSlave = EsiBinFile.Load(device.ConfigDevice.EsiDevice, bytes);
            if (esiSlave == null)
                return null;

            return EsiSlaveFromEsiData(device, esiSlave);
        }

        /// <summary>
        /// Wraps the ESI object in a new configuration, loads its settings and then builds the
        /// slave from that configuration. If the loaded configuration has no ESI file name,
        /// CreateSlave falls back to the identity lookup.
        /// </summary>
        internal static EcEniSlave EsiSlaveFromEsiData(EcEniDevice device, EcEsiConfigSlave esiSlave)
        {
            EcConfigSlave configSlave = new EcConfigSlave(device.ConfigDevice) { EsiSlave = esiSlave };
            EcSerializationInfo data = new EcSerializationInfo
            {
                FileType = EcSerializationInfo.EFileType.ECustom,
                CurrentXmlSource = "",
                DeviceConfiguration = device.ConfigDevice,
                LanguageTag = device.AppInstance.LanguageTag
            };

            EcConfigSlave.LoadConfiguration(data, configSlave);

            EcEniSlave slave = CreateSlave(device, configSlave);
            if (slave == null) return null;

            slave.IconAsBytes = configSlave.EsiSlave.Information.IconAsBytes;
            return slave;
        }

        public byte[] GetEsiDataAsBytes()
        {
            // Serializes once and then returns the same array on later calls until
            // SetEsiDataAsBytes or a bin-file load replaces it.
            return _esiBytes ?? (_esiBytes = EsiSlaveToBytes());
        }

        public void SetEsiDataAsBytes(byte[] bytes)
        {
            _esiBytes = bytes;
        }

        public static EcEniSlave CreateSlaveFromEsiDataAsBytes(EcEniDevice device, byte[] bytes, bool addToDevice = true)
        {
            if (Logger.InternalError.AssertArgument(device != null, "EcEniSlave.CreateSlaveFromEsiDataAsBytes: device is null!")) return null;
            if (Logger.InternalError.AssertArgument(bytes != null, "EcEniSlave.CreateSlaveFromEsiDataAsBytes: bytes is null!")) return null;

            EcEniSlave newSlave = EsiSlaveFromEsiDataAsBytes(device, bytes);
            if (newSlave == null) return null;

            // Keeps the exact input bytes, so copies of this slave reuse them instead of
            // serializing again.
            newSlave._esiBytes = bytes;
            // AddSlave is called with false as its second argument.
            if (addToDevice) newSlave.Device.AddSlave(newSlave, false);

            return newSlave;
        }

        /// <summary>
        /// Unlike the bytes variant, this never adds the new slave to the device.
        /// </summary>
        public static EcEniSlave CreateSlaveFromEsiData(EcEniDevice device, EcEniSlave eniSlave)
        {
            if (Logger.InternalError.AssertArgument(device != null, "EcEniSlave.CreateSlaveFromEsiData: device is null!")) return null;
            if (Logger.InternalError.AssertArgument(eniSlave != null, "EcEniSlave.CreateSlaveFromEsiData: eniSlave is null!")) return null;

            return EsiSlaveFromEsiData(device, eniSlave.SlaveConfig.EsiSlave);
        }

        /// <summary>
        /// A member count of zero is left alone. Otherwise it is capped at the size of the subtree,
        /// which counts this slave as well. Example: a count of 5 with only two downstream slaves
        /// becomes 3.
        /// </summary>
        public void AdjustGroupMemberCount()
        {
            EcConfigSlaveGroupSettings groupSettings = SlaveConfig.Settings.GroupSettings;
            if (groupSettings.GroupMemberCnt != 0)
            {
                List<EcEniSlave> memberSlaves = new List<EcEniSlave>();
                CollectChildren(memberSlaves);

                // Avoid Warning 402: Group size has been increased to the number of group members and no HC group will be detected!
                if (groupSettings.GroupMemberCnt > memberSlaves.Count)
                    groupSettings.GroupMemberCnt = (uint)memberSlaves.Count;
            }
        }

        #endregion

        public bool IsSupported(EFeature feature)
        {
            // Linear search over the flags.
            return Features.Any(f => f == feature);
        }

        public void OpChangeParentLink(uint address, SlavePort.PortName portName)
        {
            throw new NotSupportedException();
        }

        #endregion Methods

        /// <summary>
        /// When DeviceId is set, only a row with that exact id counts, so nothing happens if that
        /// row is gone even when other rows match the identity. Defaults are loaded with
        /// forceReload set, and the slave is then re-initialized.
        /// </summary>
        public void ReloadEsiDefaults()
        {
            EcEniSlave slave = this;
            IEnumerable<EcEsiCacheDb.DeviceRow> db_devices = EcEsiManager.Create(Device.ConfigDevice.EniEngine).Devices.Device.Cast<EcEsiCacheDb.DeviceRow>().Where(deviceRow => deviceRow.VendorId == slave.SlaveConfig.Id.VendorId && deviceRow.ProductCode == slave.SlaveConfig.Information.ProductCode && deviceRow.RevisionNo == slave.SlaveConfig.Information.RevisionNo);
            EcEsiCacheDb.DeviceRow db_device = db_devices.FirstOrDefault();
            if (slave.DeviceId != null) db_device = db_devices.FirstOrDefault(d => d.DeviceId == slave.DeviceId);
            if (db_device != null)
            {
                bool nameChanged = false;
                // Only a slave that had no ESI file name gets the database file name, a
                // regenerated default name and rebuilt MDP lists.
                if (string.IsNullOrEmpty(slave.SlaveConfig.Id.EsiFileName))
                {
                    nameChanged = true;
                    slave.SlaveConfig.Id.EsiFileName = db_device.FileRow.FileName;
                }

                EcConfigSlaveId id = slave.SlaveConfig.Id;
                LoadEsiDefaults(id.VendorId, slave.SlaveConfig.Information.ProductCode, slave.SlaveConfig.Information.RevisionNo.GetValueOrDefault(), slave.DeviceId, true);

                if (nameChanged)
                {
                    slave.GenerateDefaultSlaveName();
                    EcInfoSlave info = slave.SlaveConfig.Information;
                    if (info.MdpSupported)
                    {
                        slave.MdpModulesList = new EcEniMdpModulesList(info.Modules, info.Slots);
                        slave.MdpSlotList = new EcEniMdpSlotList(slave);
                    }
                }

                slave.SlaveConfig.UpdateDependency();
                Init();
            }
        }

        /// <summary>
        /// Uses the same row selection as ReloadEsiDefaults; null when no row matches.
        /// </summary>
        public EcEsiCacheDb.GroupRow GetEsiGroup()
        {
            EcEniSlave slave = this;
            IEnumerable<EcEsiCacheDb.DeviceRow> db_devices = EcEsiManager.Create(Device.ConfigDevice.EniEngine).Devices.Device.Cast<EcEsiCacheDb.DeviceRow>().Where(deviceRow => deviceRow.VendorId == slave.SlaveConfig.Id.VendorId && deviceRow.ProductCode == slave.SlaveConfig.Information.ProductCode && deviceRow.RevisionNo == slave.SlaveConfig.Information.RevisionNo);
            EcEsiCacheDb.DeviceRow db_device = db_devices.FirstOrDefault();
            if (slave.DeviceId != null) db_device = db_devices.FirstOrDefault(d => d.DeviceId == slave.DeviceId);
            if (db_device != null)
            {
                return db_device.GroupRow;
            }

            return null;
        }
        /// <summary>
        /// Tries the cached binary ESI first. Only when that fails does it parse the full ESI data
        /// and then write a binary copy for next time, provided a bin file name is known.
        /// forceReload affects only the full-parse path.
        /// </summary>
        private void LoadEsiDefaults(uint vendorId, uint productCode, uint revisionNo, int? deviceId, bool forceReload = false)
        {
            string binFile = GetBinFileName(deviceId);
            if (LoadBinEsiFile(binFile))
            {
                SlaveConfig.LoadEsiDefaultsBin(Device.AppInstance.LanguageTag, forceReload: false);
            }
            else
            {
                SlaveConfig.LoadEsiDefaults(vendorId, productCode, revisionNo, deviceId, Device.AppInstance.LanguageTag, forceReload);
                if (!string.IsNullOrEmpty(binFile)) SaveBinEsiFile(binFile);
            }
        }

        /// <summary>
        /// Returns null when binary support is switched off, an empty string when no database row
        /// exists, and otherwise the row's bin file name; LoadEsiDefaults treats null and empty the
        /// same.
        /// </summary>
        private string GetBinFileName(int? deviceId)
        {
            if (EcEniEngineDefaults.DisableBinEsiFileSupport) return null;

            EcEsiCacheDb.DeviceRow db_device = deviceId.HasValue ? EcEsiManager.Create(SlaveConfig.ConfigurationDevice.EniEngine).FindDeviceById(deviceId.Value) : EcEsiManager.Create(SlaveConfig.ConfigurationDevice.EniEngine).FindFirstDevice(VendorId, ProductCode, RevisionNo);
            if (db_device == null) return "";

            return db_device.BinFile;
        }

        private bool LoadBinEsiFile(string binFile)
        {
            if (string.IsNullOrEmpty(binFile)) return false;

            EcEsiConfigSlave EsiSlave = EsiBinFile.Load(SlaveConfig.ConfigurationDevice.EsiDevice, binFile);
            if (EsiSlave == null) return false;

            // Takes the bytes from the cache that Load has just filled, so GetEsiDataAsBytes
            // returns the file's content without serializing again.
            _esiBytes = EsiBinFile.GetEsiBytes(binFile);
            SlaveConfig.EsiSlave = EsiSlave;
            return true;
        }

        private void SaveBinEsiFile(string binFile)
        {
            EsiBinFile.Save(SlaveConfig.EsiSlave, binFile);
            _esiBytes = EsiBinFile.GetEsiBytes(binFile);
        }

        /// <summary>
        /// Returns the serializer's success flag.
        /// </summary>
        public bool ExportSci(string filename)
        {
            EcSciFile sciFile = new EcSciFile();
            if (!sciFile.Save(SlaveConfig.EsiSlave, this, filename, false, false)) return false;

            return true;
        }

        public bool IsHotConnectChangable()
        {
            EcConfigHotConnectGroupSettings hcSettings = null;
            if (SlaveConfig.Settings != null && SlaveConfig.Settings.GroupSettings != null) hcSettings = SlaveConfig.Settings.GroupSettings.HotConnectGroupSettings;
            // A slave that already has HotConnect group settings is asked whether it may leave the
            // group; any other slave is asked whether it may start one.
            return hcSettings != null ? PhysicalSlaveNode.IsHcRemovalAllowed() : PhysicalSlaveNode.IsHcGroupAllowed(false);
        }

        public bool IsHeadOfFloatingHcGroup()
        {
            return PhysicalSlaveNode.IsDetachedHcNode();
        }

        public void MoveHcGroupToEnd(bool detachHcNode)
        {
            PhysicalSlaveNode.MoveHcGroupToEnd(detachHcNode);
            // The tree change is followed by a full dependency update.
            Device.UpdateDependencies();
        }

        public bool RemoveHcGroup(bool tryOnly)
        {
            if (PhysicalSlaveNode.RemoveHcGroup(tryOnly))
            {
                // In dry-run mode the tree is not changed, so dependencies are not updated.
                if (!tryOnly) Device.UpdateDependencies();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hangs this node directly under the root slave's node and adds it to the root's children.
        /// No dependency update happens here.
        /// </summary>
        public void AddAsDetachedHcNode()
        {
            PhysicalTreeNode.Parent = Device.RootSlave.PhysicalTreeNode;
            Device.RootSlave.PhysicalTreeNode.Children.Add(PhysicalTreeNode);
        }

        public void ResetGroupSettings()
        {
            SlaveConfig.Settings.GroupSettings.Reset();
        }

        public void ResetPhysicalTreeNode()
        {
            PhysicalTreeNode.Parent = null;
            // Each child slot is set to null but kept, so the number of slots stays the same. The
            // children's own Parent links are not touched.
            for (int i = 0; i < PhysicalTreeNode.Children.Count; i++) PhysicalTreeNode.Children[i] = null;
        }

        public void ResetMdpSettings()
        {
            SlaveConfig.Settings.SlotModulePairs.Clear();
        }

        public void ResetCopyLinks()
        {
            SlaveConfig.Settings.SlaveToSlaveCopyLinks.Clear();
        }

        /// <summary>
        /// Does the same work as ResetGroupSettings, ResetMdpSettings and ResetCopyLinks together.
        /// </summary>
        public void ResetCopySlave()
        {
            ResetGroupSettings();
            SlaveConfig.Settings.SlotModulePairs.Clear();
            SlaveConfig.Settings.SlaveToSlaveCopyLinks.Clear();
        }

        public EcEniDevice.GroupMember GetGroupMemberData()
        {
            // Finds only a group headed by this slave, so IsGroupMember is false for a slave that
            // is a non-head member.
            return Device.Groups.FirstOrDefault(g => g.HeadSlave == this);
        }

        public bool IsGroupMember()
        {
            return GetGroupMemberData() != null;
        }

        /// <summary>
        /// With no aggregate physics, the answer is whether any output port has the same physics as
        /// the input. Otherwise the first character is skipped and the rest is searched for the
        /// input's id; for example, with "XYZ" only "YZ" is checked. A null row or an empty
        /// aggregate string gives false.
        /// </summary>
        public bool IsPossibleToAddMultipleDevices(EcEsiManager.Device deviceRow, string portPhysics)
        {
            EcEniPortInfo portInfo = new EcEniPortInfo();
            portInfo.Parse(portPhysics);
            if (deviceRow != null)
            {
                if (deviceRow.AggregatePhysics == null)
                    return portInfo.OutPhysics.Any(physics => physics == portInfo.InPhysics);

                string physics = deviceRow.AggregatePhysics;
                if (physics.Length > 0)
                {
                    physics = physics.Substring(1);
                    return physics.Any(physics1 => physics1 == EcEniPortHelper.GetId(portInfo.InPhysics));
                }
            }
            return false;
        }

        public SlavePort.PortType GetPortPhysics(SlavePort.PortName name)
        {
            SlavePort port = Ports.FirstOrDefault(p => p.Name == name);
            return port != null ? port.Type : SlavePort.PortType.EUnused;
        }

        /// <summary>
        /// The outputs are set to 0 and EPortUndef before the early return, so callers always get
        /// defined values. The name goes through ParseShortName, so only ports A to D can come
        /// back.
        /// </summary>
        public bool GetPreviousPortFromConfigSettings(out uint physAddr, out SlavePort.PortName portName)
        {
            physAddr = 0;
            portName = SlavePort.PortName.EPortUndef;

            if (SlaveConfig.Settings.PreviousPort == null) return false;

            physAddr = SlaveConfig.Settings.PreviousPort.PhysAddr;
            string name = EcPortNumberHelper.GetName(SlaveConfig.Settings.PreviousPort.Port);
            portName = SlavePort.ParseShortName(name);
            return true;
        }

        /// <summary>
        /// Only port A is ever built as an input, so these checks look at that one port.
        /// </summary>
        public bool IsInputPortTypeEthernet()
        {
            return Ports.FirstOrDefault(port => port.IsOutput == false && port.Type == SlavePort.PortType.EEthernet) != null;
        }

        public bool IsInputPortTypeEbus()
        {
            return Ports.FirstOrDefault(port => port.IsOutput == false && port.Type == SlavePort.PortType.EEbus) != null;
        }

        public bool IsInputPortTypeFastHotConnect()
        {
            return Ports.FirstOrDefault(port => port.IsOutput == false && port.Type == SlavePort.PortType.EHotConnect) != null;
        }

        public SlavePort.PortType GetInputPortType()
        {
            SlavePort port = Ports.FirstOrDefault(p => p.IsOutput == false);
            return port != null ? port.Type : SlavePort.PortType.EUnused;
        }

        /// <summary>
        /// In dry-run mode only CanAppend is asked and nothing changes. A real append that fails
        /// raises an assertion naming the source as "MASTER" for the root slave.
        /// </summary>
        public bool AppendSlave(EcEniSlave newSlave, SlavePort.PortName port = SlavePort.PortName.EPortUndef, bool tryOnly = false)
        {
            EcEniPort ecPort = SlavePort.ToEcEniPort(port);

            if (tryOnly)
                return PhysicalTreeNode.CanAppend(newSlave, ecPort);

            if (PhysicalTreeNode.Append(newSlave, ecPort))
            {
                Device.UpdateDependencies();
                return true;
            }
            else
            {
                Logger.InternalError.ShowAssertion(string.Format("EcEniSlave.AppendSlave({0} -> {1})", IsRootSlave ? "MASTER" : Address.ToString(), newSlave.Address));
                return false;
            }
        }

        /// <summary>
        /// Behaves like AppendSlave, but inserts the given slave in front of this one.
        /// </summary>
        public bool InsertSlaveBefore(EcEniSlave insertTopSlave, bool tryOnly = false)
        {
            if (tryOnly)
                return PhysicalSlaveNode.CanInsertBefore(insertTopSlave);

            if (PhysicalSlaveNode.InsertBefore(insertTopSlave))
            {
                Device.UpdateDependencies();
                return true;
            }
            else
            {
                Logger.InternalError.ShowAssertion(string.Format("EcEniSlave.InsertSlaveBefore({0} -> {1})", IsRootSlave ? "MASTER" : Address.ToString(), insertTopSlave.Address));
                return false;
            }
        }

        public bool CanAppendSlaves()
        {
            return PhysicalTreeNode.CanAppend();
        }

        /// <summary>
        /// Unlike AppendSlave, a failure here returns false without raising an assertion.
        /// </summary>
        public bool AppendSlaves(List<EcEniSlave> newSlaves, SlavePort.PortName childPort)
        {
            if (PhysicalTreeNode.Append(newSlaves, SlavePort.ToEcEniPort(childPort)))
            {
                Device.UpdateDependencies();
                return true;
            }
            else return false;
        }

        public bool CanInsertAfterSlaves()
        {
            // True when at least one child slot is occupied.
            int accepted = PhysicalTreeNode.Children.Count(t => t != null);
            return accepted != 0;
        }

        /// <summary>
        /// skipUpdateDependencies lets callers batch several inserts and run one update at the end.
        /// </summary>
        public bool InsertAfterSlave(EcEniSlave newSlave, SlavePort.PortName childPort, bool skipUpdateDependencies = false)
        {
            List<EcEniSlave> slaves = new List<EcEniSlave> { newSlave };
            if (PhysicalTreeNode.InsertAfter(slaves, SlavePort.ToEcEniPort(childPort)))
            {
                if (!skipUpdateDependencies) Device.UpdateDependencies();
                return true;
            }
            else
            {
                Logger.InternalError.ShowAssertion(string.Format("EcEniSlave.InsertAfterSlave({0} -> {1} [{2}])", IsRootSlave ? "MASTER" : Address.ToString(), newSlave, SlavePort.GetPortShortName(childPort)));
                return false;
            }
        }

        private static IEnumerable<EcEniSlave> SlaveNodeListToSlaveList(IEnumerable<EcSlaveNode> nodeSlaves)
        {
            // A null input stays null instead of becoming an empty list; otherwise the result is
            // materialized as a list.
            if (nodeSlaves == null) return null;
            return nodeSlaves.Select(ecSlaveNode => ecSlaveNode.Value).ToList();
        }

        public IEnumerable<EcEniSlave> GetSlaveToRemove()
        {
            return SlaveNodeListToSlaveList(PhysicalSlaveNode.SelectToBeRemoved());
        }

        public bool RemoveSlaves(bool skipUpdateDependencies = false /* for performance - Be aware! Update dependencies to avoid inconsistent physical network tree */)
        {
            // The cut comes first and the slaves to remove are selected afterwards, from the
            // node's state after the cut.
            EcEniSlave newSelectedLastSlave = PhysicalSlaveNode.CutUntilCompatibleOwnChild();
            if (newSelectedLastSlave != null) // null if head of Hotconnect group, or path to newSelectedLastSlave not found
            {
                List<EcEniSlave> slavesToRemove = GetSlaveToRemove().ToList();

                foreach (EcEniSlave slave in slavesToRemove)
                {
                    // Slaves without valid ESI info were counted in Device.InvalidSlavesCounter,
                    // so each one removed decrements it.
                    if (!slave.IsEsiInfoValid)
                        Device.InvalidSlavesCounter--;
                }

                Device.ResetSyncUnitsOfSlaves(slavesToRemove, true);
                if (!skipUpdateDependencies) Device.UpdateDependencies();
                return true;
            }
            return false;
        }

        public bool MoveSlave(EcEniSlave dst, bool insert, bool skipUpdateDependencies = false/* for performance - Be aware! Update dependencies to avoid inconsistent physical network tree */)
        {
            // The cut already happens before the target is tried; if the insert or append then
            // fails, false is returned and nothing here re-attaches the cut part.
            EcEniSlave src = CutUntilCompatibleOwnChild();
            if (src == null)
                return false;

            // Inserts in front of dst, or appends below dst and lets the node choose the port.
            bool bSuccess = insert ? dst.PhysicalSlaveNode.InsertBefore(src) : dst.PhysicalTreeNode.Append(src, EcEniPort.EPortUndef);
            if (!bSuccess)
                return false;

            if (!skipUpdateDependencies)
            {
                Device.UpdateDependencies();
            }

            return true;
        }

        public EcEniSlave CutUntilCompatibleOwnChild()
        {
            return PhysicalSlaveNode.CutUntilCompatibleOwnChild();
        }

        /// <summary>
        /// Allowed only when the node permits removal and a dry-run removal of the HotConnect group
        /// also succeeds.
        /// </summary>
        public bool IsHcRemovalAllowed()
        {
            if (PhysicalSlaveNode.IsHcRemovalAllowed())
            {
                return RemoveHcGroup(true);
            }
            return false;
        }

        public IEnumerable<EcEniSlave> SelectUntilNextGroup()
        {
            return SlaveNodeListToSlaveList(PhysicalSlaveNode.SelectUntilNextGroup());
        }

        public bool IsHcGroupAllowed()
        {
            return PhysicalSlaveNode.IsHcGroupAllowed(true);
        }

        /// <summary>
        /// The count includes this slave, so a slave with no children returns 1.
        /// </summary>
        public int EnumerateChildren()
        {
            List<EcEniSlave> children = new List<EcEniSlave>();
            CollectChildren(children);
            return children.Count;
        }

        // Collect all downstream EcEniSlaves for all link-ports
        public void CollectChildren(List<EcEniSlave> children)
        {
            // Walks depth first and adds each node before its children; empty child slots are
            // skipped.
            EcEniSlave node = this;
            children.Add(node);
            foreach (EcSlaveNode child in node.PhysicalTreeNode.Children)
            {
                if (child == null)
                {
                    continue;
                }
                child.Value.CollectChildren(children);
            }
        }

        public bool IsSlaveConnectedWithMii(EcEniSlave ecSlave)
        {
            // Child slot 2 always counts. Slot 1 counts only when port B has Ethernet physics. The
            // child list must have at least three slots.
            if (PhysicalTreeNode.Children[2] == ecSlave.PhysicalTreeNode || (Port.PortBPhysics == EcEniPortPhysics.EEthernet && PhysicalTreeNode.Children[1] == ecSlave.PhysicalTreeNode))
            {
                // Slave on port 2
                return true;
            }

            return false;
        }

        /// <summary>
        /// Member of any group
        /// </summary>
        public bool IsMemberOfGroup()
        {
            // Returns true on the first group that has this slave as head or among its members.
            foreach (EcEniDevice.GroupMember g in Device.Groups)
            {
                if (g.HeadSlave == this) return true;

                var member = g.Slaves.FirstOrDefault(s => s == this);
                if (member != null) return true;
            }
            return false;
        }

        /// <summary>
        /// Member of a HotConnect Group
        /// </summary>
        public bool IsMemberOfHcGroup()
        {
            foreach (EcEniDevice.GroupMember g in Device.Groups)
            {
                // Only groups with a HotConnect identification value are considered.
                if (!g.HcIdentificationValue.HasValue)
                    continue;

                if (g.HeadSlave == this) return true;

                var member = g.Slaves.FirstOrDefault(s => s == this);
                if (member != null) return true;
            }
            return false;
        }

        /// <summary>
        /// Head of any group
        /// </summary>
        public bool IsHeadOfGroup()
        {
            EcEniDevice.GroupMember groupMember = Device.Groups.FirstOrDefault(g => g.HeadSlave == this);
            return groupMember != null;
        }

        /// <summary>
        /// Head of a HotConnect Group
        /// </summary>
        public bool IsHeadOfHcGroup()
        {
            EcEniDevice.GroupMember groupMember = Device.Groups.FirstOrDefault(g => g.HeadSlave == this);
            return groupMember != null && groupMember.HcIdentificationValue.HasValue;
        }

        public bool IsHeadOfSingleGroup()
        {
            EcEniDevice.GroupMember groupMember = Device.Groups.FirstOrDefault(g => g.HeadSlave == this);
            // A head whose group has no further members.
            return groupMember != null && groupMember.Slaves.Count == 0;
        }

        public bool IsLastOfGroup()
        {
            // A head counts as last, and so does the final entry of a group's member list.
            foreach (EcEniDevice.GroupMember o in Device.Groups)
            {
                if (o.HeadSlave == this) return true;

                if (o.Slaves.Count > 0)
                {
                    EcEniSlave lastSlave = o.Slaves[o.Slaves.Count - 1];
                    if (lastSlave == this) return true;
                }
            }

            return false;
        }

        public EcEniSlave GetHeadOfGroup()
        {
            // Returns the head of the first group that contains this slave, which is the slave
            // itself when it heads that group.
            foreach (EcEniDevice.GroupMember g in Device.Groups)
            {
                if (g.HeadSlave == this) return g.HeadSlave;

                EcEniSlave slave = g.Slaves.FirstOrDefault(s => s == this);
                if (slave != null) return g.HeadSlave;
            }
            return null;
        }

        public void ParsePortPhysics(string physicsString)
        {
            Port.Parse(physicsString);
            // Clears the cached Ports list so that the next read rebuilds it from the new physics.
            _ports = null;
        }

        public static SlavePort.PortName PortIdxToName(int idx)
        {
            // Turns an output index into a public port name through the same mapping that Ports
            // uses.
            return SlavePort.FromEcEniPort(EcEniPortInfo.ToOutName(idx));
        }

        public static string BuildPortPhysicsString(byte portDescriptor)
        {
            EcEniPortInfo portInfo = new EcEniPortInfo();
            portInfo.Parse(portDescriptor);
            return portInfo.BuildPhysicsString();
        }

        /// <summary>
        /// Index 0 is the input port, and index i ≥ 1 is output i − 1, so i = 1 reads
        /// OutPhysics[0]. An index past the outputs, a null string or a negative index gives a
        /// space.
        /// </summary>
        public static char BuildPortPhysicsString(string physicsString, int i)
        {
            if (Logger.InternalError.AssertArgument(physicsString != null && i >= 0, "BuildPortPhysicsString: physicsString is null!")) return ' ';
            EcEniPortInfo portInfo = new EcEniPortInfo();
            portInfo.Parse(physicsString);
            if (i > 0 && i > portInfo.OutPhysics.Length) return ' ';
            return EcEniPortInfo.LookupPhysicsId(i == 0 ? portInfo.InPhysics : portInfo.OutPhysics[i - 1]);
        }

        /// <summary>
        /// Port A reads the input physics; B, C and D read OutPhysics[1], [2] and [0]. Any other
        /// name gives EUnused.
        /// </summary>
        public static SlavePort.PortType GetPortPhysics(string physicsString, SlavePort.PortName port)
        {
            EcEniPortInfo portInfo = new EcEniPortInfo();
            portInfo.Parse(physicsString);
            if (port == SlavePort.PortName.EPortA)
            {
                return SlavePort.FromEcEniPort(portInfo.InPhysics);
            }
            else if (port == SlavePort.PortName.EPortB)
            {
                return SlavePort.FromEcEniPort(portInfo.OutPhysics[1]);
            }
            else if (port == SlavePort.PortName.EPortC)
            {
                return SlavePort.FromEcEniPort(portInfo.OutPhysics[2]);
            }
            else if (port == SlavePort.PortName.EPortD)
            {
                return SlavePort.FromEcEniPort(portInfo.OutPhysics[0]);
            }
            return SlavePort.PortType.EUnused;
        }

        public bool CanReloadEsiData()
        {
            // Checks by identity only, ignoring DeviceId, unlike ReloadEsiDefaults.
            EcEsiCacheDb.DeviceRow db_device = EcEsiManager.Create(Device.ConfigDevice.EniEngine).FindFirstDevice(VendorId, ProductCode, RevisionNo);
            if (db_device != null) return true;
            return false;
        }

        public void ReloadEsiData(bool resetModulesCache)
        {
            // Reloads this slave's ESI defaults and then recomputes dependencies for the whole
            // device.
            ReloadEsiDefaults();
            Device.UpdateDependencies();
        }
    }
}
