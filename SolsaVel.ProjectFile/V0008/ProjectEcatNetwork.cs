using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SolsaVel.Common.Utility;

namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// An EtherCAT network as the project file keeps it: the master, the slaves in the order they
    /// were added (each with its sub-devices) and how their ports are linked. It is written alone
    /// as JSON text too (the network's export and the controller's copy of the project).
    /// </summary>
    public class ProjectEcatNetwork : ProjectNetworkBase
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
        };

        public ProjectEcatNetwork()
        {
        }

        public ProjectEcatNetwork(Guid id)
            : base(id)
        {
        }

        public ProjectNodeInfo_ECAT_Master Master { get; set; } = new ProjectNodeInfo_ECAT_Master();

        public List<ProjectNodeInfo_ECAT_Device> Slaves { get; set; } = new List<ProjectNodeInfo_ECAT_Device>();

        public string GetSerializeProjectString()
        {
            return JsonConvert.SerializeObject(this, Settings);
        }

        /// <summary>The ESI identity (vendor, product code, revision) of each slave.</summary>
        public List<(uint VendorId, uint ProductCode, uint RevisionNo)> GetSlavesNodeEsiInfoList()
        {
            return Slaves.ConvertAll(x => (x.ProjectInformation.VendorId, x.ProjectInformation.ProductCode, x.ProjectInformation.RevisionNo));
        }

        /// <summary>
        /// Reads a network that GetSerializeProjectString wrote; fileVersion is the project file
        /// version the text was written with (this version reads its own form).
        /// </summary>
        public static MyResult<ProjectEcatNetwork> LoadProjectEcatNetwork(string fileVersion, string content)
        {
            try
            {
                var network = JsonConvert.DeserializeObject<ProjectEcatNetwork>(content, Settings);
                if (network == null)
                {
                    return MyResult<ProjectEcatNetwork>.Failure($"The EtherCAT project (version {fileVersion}) holds no network.");
                }
                return MyResult<ProjectEcatNetwork>.OK(network);
            }
            catch (JsonException ex)
            {
                return MyResult<ProjectEcatNetwork>.Failure(ex);
            }
        }
    }

    /// <summary>
    /// The master of an EtherCAT network: the controller module it stands for and its settings;
    /// only its port B leads to slaves.
    /// </summary>
    public class ProjectNodeInfo_ECAT_Master
    {
        public Guid Id { get; set; }

        public Guid ModuleId { get; set; }

        public string UserDefinedName { get; set; }

        public string Comment { get; set; }

        public uint SyncCycleTime { get; set; }

        public bool IsDisableAllSlaves { get; set; }

        public bool IsMasterModuleExisted { get; set; }

        public ProjectEcatPort PortB { get; set; } = new ProjectEcatPort();
    }

    /// <summary>
    /// A port of a node: its physical type and the node (and port of it) it is linked to; an
    /// unlinked port keeps ConnectTo null.
    /// </summary>
    public class ProjectEcatPort
    {
        public PhysicsType PhysicsType { get; set; }

        public ProjectConnectTo ConnectTo { get; set; }
    }

    /// <summary>
    /// The far end of a link: the id of the node and the port on that node.
    /// </summary>
    public class ProjectConnectTo
    {
        public Guid ConnectToGuid { get; set; }

        public Port Port { get; set; }
    }

    /// <summary>
    /// What identifies a slave: vendor, product code and revision of its ESI, and its station
    /// address.
    /// </summary>
    public class ProjectInformation
    {
        public uint VendorId { get; set; }

        public uint ProductCode { get; set; }

        public uint RevisionNo { get; set; }

        public uint StationAddress { get; set; }
    }

    /// <summary>
    /// What a slave and a sub-device keep alike: identity, name, ports, slots and the settings
    /// of each page of the slave (options, PDO mapping, init commands, parameters, distributed
    /// clock, I/O mapping, hot-connect group).
    /// </summary>
    public abstract class ProjectNodeInfo_ECAT_DeviceBase
    {
        public Guid Id { get; set; }

        public string UserDefinedName { get; set; }

        public string Comment { get; set; }

        public ProjectInformation ProjectInformation { get; set; } = new ProjectInformation();

        public ProjectEcatPort PortA { get; set; } = new ProjectEcatPort();

        public ProjectEcatPort PortB { get; set; } = new ProjectEcatPort();

        public ProjectEcatPort PortC { get; set; } = new ProjectEcatPort();

        public ProjectEcatPort PortD { get; set; } = new ProjectEcatPort();

        public List<ProjectEcatSlot> Slots { get; set; } = new List<ProjectEcatSlot>();

        public ProjectSlaveOptions ProjectOptions { get; set; }

        public ProjectPdoMapping ProjectPdoMapping { get; set; }

        public List<ProjectInitCommand> ProjectInitCommands { get; set; } = new List<ProjectInitCommand>();

        public List<ProjectParameter> ProjectParameters { get; set; } = new List<ProjectParameter>();

        public ProjectDistributedClock ProjectDistributedClock { get; set; }

        public List<ProjectIoMapping> ProjectIoMapping { get; set; } = new List<ProjectIoMapping>();

        /// <summary>
        /// Null when the slave is in no hot-connect group.
        /// </summary>
        public ProjectGroup ProjectGroup { get; set; }
    }

    public class ProjectNodeInfo_ECAT_Device : ProjectNodeInfo_ECAT_DeviceBase
    {
        public List<ProjectNodeInfo_ECAT_SubDevice> ProjectNodeInfo_ECAT_SubDevices { get; set; } = new List<ProjectNodeInfo_ECAT_SubDevice>();
    }

    public class ProjectNodeInfo_ECAT_SubDevice : ProjectNodeInfo_ECAT_DeviceBase
    {
    }

    /// <summary>
    /// A slot of a modular slave; an empty slot keeps ModuleIdent and ModuleId null.
    /// </summary>
    public class ProjectEcatSlot
    {
        public uint Index { get; set; }

        public uint? ModuleIdent { get; set; }

        public Guid? ModuleId { get; set; }
    }

    public class ProjectGroup
    {
        public string GroupName { get; set; }

        public bool IsGroupMaster { get; set; }

        public ushort IdentificationValue { get; set; }

        public ulong IdentificationOffset { get; set; }
    }

    public class ProjectDistributedClock
    {
        public string OpMode { get; set; }
    }

    /// <summary>
    /// An init command; only the transitions it is checked for are kept.
    /// </summary>
    public class ProjectInitCommand
    {
        public uint Index { get; set; }

        public uint SubIndex { get; set; }

        public string Value { get; set; }

        public bool CompleteAccess { get; set; }

        public ModifySymbol ModifySymbol { get; set; }

        public string Comment { get; set; }

        public uint? DependingSlot { get; set; }

        public List<Transition> Transitions { get; set; } = new List<Transition>();
    }

    public class ProjectIoMapping
    {
        public string Name { get; set; }

        public string Comment { get; set; }

        public string DataType { get; set; }

        public string Offset { get; set; }

        public string Symbol { get; set; }
    }

    /// <summary>
    /// The value of one parameter (object) of a slave: a plain value, or the values of an array
    /// by subindex; IsEnabled is 1 or 0.
    /// </summary>
    public class ProjectParameter
    {
        public uint Index { get; set; }

        public uint SubIndex { get; set; }

        /// <summary>The slot of a slot parameter; -1 for a parameter of the slave itself.</summary>
        public int? SlotIndex { get; set; }

        public int IsEnabled { get; set; }

        public string Value { get; set; }

        public Dictionary<uint, string> ArrayValue { get; set; } = new Dictionary<uint, string>();
    }

    public class ProjectPdoMapping
    {
        public List<ProjectPdoInfo> RxPdos { get; set; } = new List<ProjectPdoInfo>();

        public List<ProjectPdoInfo> TxPdos { get; set; } = new List<ProjectPdoInfo>();
    }

    public enum ProjectPdoMappingType
    {
        RxPdo,
        TxPdo
    }

    public class ProjectPdoInfo
    {
        public ProjectPdoMappingType MappingType { get; set; }

        public bool IsAssigned { get; set; }

        public ModifySymbol ModifySymbol { get; set; }

        public ulong Index { get; set; }

        public string Name { get; set; }

        public List<ulong> Excludes { get; set; } = new List<ulong>();

        public bool Mandatory { get; set; }

        public bool Fixed { get; set; }

        public uint? DependingSlotIndex { get; set; }

        public List<ProjectPdoEntryInfo> PdoEntries { get; set; } = new List<ProjectPdoEntryInfo>();
    }

    public class ProjectPdoEntryInfo
    {
        public ModifySymbol ModifySymbol { get; set; }

        public string Name { get; set; }

        public string Comment { get; set; }

        public ulong Index { get; set; }

        public uint Subindex { get; set; }

        public bool Fixed { get; set; }

        public int BitLen { get; set; }

        public string Datatype { get; set; }
    }

    /// <summary>
    /// How a PDO, PDO entry or init command stands against the slave's ESI: left as it is, or
    /// added, changed or removed by the user; init commands also tell whether the ESI or the
    /// user gave them.
    /// </summary>
    public enum ModifySymbol
    {
        None,
        Original,
        NativeNoChange,
        Add,
        Remove,
        Edit,
        AddCommandFromESI,
        ModifyCommandFromESI,
        DeleteCommandFromESI,
        InvalidCommandFromESI,
        AddCommandByUser,
        ModifyCommandByUser,
        // Used by the EtherCAT network (120): an init command the customized rules create, one whose
        // value the rules set from the ESI, and one carried over by a plain copy of the project.
        Create,
        Other,
        JustCopyProject,
        // Used by the init command dialogs of the main application's network view (098): commands
        // kept internal or fixed, added, changed or deleted internally, not to be changed, deleted,
        // and one whose transitions the user checked.
        Internal,
        Fixed,
        InterAdd,
        InterModify,
        InterDelete,
        NotAllowModify,
        Deletion,
        ModifyCheckState
    }

    public enum ProjectRevisionNumberCheckType
    {
        ENone,
        EEqual,
        EEqOrGrt,
        ELowWordEqual,
        ELowWordEqHighWordEqOrGrt,
        EHighWordEqual,
        EHighWordEqLowWordEqOrGrt
    }

    public enum ProjectMailboxMode
    {
        ECyclic,
        EChange
    }

    /// <summary>
    /// The options page of a slave: start-up and identification checks, process data mode,
    /// watchdogs, distributed clock, timeouts, mailbox sizes and mailbox mode.
    /// </summary>
    public class ProjectSlaveOptions
    {
        public bool StartupChecking_CheckVendorId { get; set; }
        public bool StartupChecking_CheckProductCode { get; set; }
        public ProjectRevisionNumberCheckType StartupChecking_CheckRevisionNumber { get; set; }
        public bool StartupChecking_CheckSerialNumber { get; set; }
        public bool IdentificationChecking_CheckIdentifiation { get; set; }
        public uint IdentificationChecking_CheckIdentifiationValue { get; set; }
        public bool ProcessDataMode_DisableLrw { get; set; }
        public bool OverwriteWatchdog_SetMultiplier { get; set; }
        public bool OverwriteWatchdog_SetPdiWatchdog { get; set; }
        public bool OverwriteWatchdog_SetSmWatchdog { get; set; }
        public uint OverwriteWatchdog_SetMultiplierValue { get; set; }
        public uint OverwriteWatchdog_SetPdiWatchdogValue { get; set; }
        public uint OverwriteWatchdog_SetSmWatchdogValue { get; set; }
        public bool DistributedClocks_PotentialReferenceClock { get; set; }
        public int Timeouts_SdoAccess { get; set; }
        public int Timeouts_InitToPreOp { get; set; }
        public int Timeouts_PreOpToSafeOp_SafeOpToOp { get; set; }
        public int Timeouts_BackToPreOp_Init { get; set; }
        public int Timeouts_OpToSafeOp { get; set; }
        public bool OverwriteMailboxSize_OutputSize { get; set; }
        public bool OverwriteMailboxSize_InputSize { get; set; }
        public uint OverwriteMailboxSize_OutputSizeValue { get; set; }
        public uint OverwriteMailboxSize_InputSizeValue { get; set; }
        public ProjectMailboxMode MailboxMode { get; set; }
        public uint MailboxMode_CyclicPollingInterval { get; set; }
    }
}
