/*
 * Declares the shared vocabulary of the network configuration model. It holds enums for device
 * kinds, port ids, EtherNet/IP parameter values and device parameter numbers, string constants for
 * EDS sections and tool-node keys, and interfaces that connection, file, network-info and
 * tree-node handlers implement. Nothing here has behaviour, so the rules to keep are numeric. Some
 * enums fix an underlying type and explicit values, while others count implicitly from zero, so
 * inserting a member renumbers those. In NwRelatedParasAddress and Plc_PortId some members share a
 * value, so a number does not map back to a single name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    /// <summary>
    /// define network protocol .
    /// </summary>
    public enum AttributeType
    {
        /// <summary>
        /// Only ReadWrite and Read carry a DescriptionAttribute, so code that reads descriptions
        /// finds none on NoDisplay or UnKnown. ReadWrite, being 0, is also what an unassigned
        /// AttributeType holds.
        /// </summary>
        [Description("R/W")]
        ReadWrite = 0x00,

        [Description("R")]
        Read = 0X01,

        NoDisplay = 0x02,

        //無法得知參數讀寫之屬性
        UnKnown = 0x03
    }

    /// <summary>
    /// These values are const, so they are compiled into every assembly that uses them. A changed
    /// bound takes effect in a caller only after that caller is rebuilt.
    /// </summary>
    public static class CANopenInfo
    {
        public const int PLC_Slave_Station_Min = 1;
        public const int PLC_Slave_Station_Max = 64;
    }

    /// <summary>
    /// Values below 100 are explicit hex; Backplane and Unknown are decimal 100 and 101. The last
    /// two members take implicit values one past the previous member, so Assembler is 102 and
    /// EtherNetIP_Scanner 103. GenericDevice, at 0, is default(CIPDeviceType), not Unknown.
    /// </summary>
    public enum CIPDeviceType : int
    {
        GenericDevice = 0x0000,

        GeneralPurposeDiscreteIO = 0x0007,

        GeneralPurposeAnalogIO = 0x000A,

        CommunicationAdapter = 0x000C,

        ProgrammableLogicController = 0x000E,

        Backplane = 100,

        Unknown = 101,
        // used by the network topology designer (093)
        Assembler, EtherNetIP_Scanner
    }

    /// <summary>
    /// The underlying type is ushort and Configured is 4, not 1. Converting 1 to this enum yields
    /// an unnamed value whose ToString is "1" and which has no language key.
    /// </summary>
    public enum Configured : ushort
    {
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_CONFIGURED_NO")]
        No = 0x0000,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_CONFIGURED_CONFIGURED")]
        Configured = 0x0004
    }

    /// <summary>
    /// No member has an explicit value, so values count from 0 in declaration order: Controller 0,
    /// Servo 4, VFD 7, DT 13, Generic 22, Unknown 23 and CANopen 29. Adding or moving a member
    /// changes the number of every member after it wherever numbers rather than names are stored.
    /// Controller, being 0, is also the value of an unassigned DeviceProduct, not Unknown.
    /// </summary>
    public enum DeviceProduct
    {
        Controller,
        AS300,
        AH500,
        DVP_ES2,

        //add ASDAB2/A2
        Servo,
        ASDA_A2,
        ASDA_B2,
        //add ASDAB2/A2 end
        //add VFDE
        VFD,
        VFD_C,
        VFD_C_Card,
        VFD_MH,
        VFD_MS,
        VFD_MH_MS_Card,
        //add VFDE end
        //add DT series
        DT,
        DTA,
        DTB,
        DTC,
        DTD,
        DTE,
        DTK,
        DTV,
        DT3,
        //add DT series end
        Generic,
        /// <summary>
        /// The members declared after Unknown, CANopenSlave (24) through CANopen (29), are
        /// numerically greater than Unknown.
        /// </summary>
        Unknown,
        // used by the network topology (094)
        CANopenSlave,
        // used by the network topology designer (093)
        Coupler, Master, RTU, BribeLorController,
        // used by 119 (network configuration)
        CANopen
    }

    /// <summary>
    /// The supervisor-capable flag is kept as text rather than a bool. Because string == is ordinal
    /// and case-sensitive, "yes" or "YES" matches neither constant under that comparison.
    /// </summary>
    public static class DLRSupervisorCapable
    {
        public const string EDS_SUPERVISOR_CAPABLE_YES = "Yes";
        public const string EDS_SUPERVISOR_CAPABLE_NO = "No";
    }

    /// <summary>
    /// Disable is 0 and Enable is 1, so a stored 0/1 flag converts directly. Any other integer
    /// casts to an unnamed value with no language key.
    /// </summary>
    public enum DLRSupervisorMode : int
    {
        [LanguageKeyAttribute("NWC_EIP_PARAM_ENUM_DLRSUPERVISORMODE_DISABLE")]
        Disable = 0,

        [LanguageKeyAttribute("NWC_EIP_PARAM_ENUM_DLRSUPERVISORMODE_ENABLE")]
        Enable = 1
    }

    /// <summary>
    /// The underlying type is byte and Full is 2. A raw 1 therefore casts to an unnamed Duplex
    /// whose ToString is "1", and Enum.IsDefined tells that apart from Half and Full.
    /// </summary>
    public enum Duplex : byte
    {
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_DUPLEX_HALF")]
        Half = 0x00,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_DUPLEX_FULL")]
        Full = 0x02
    }

    /// <summary>
    /// Codes are written partly in decimal and partly in hex. 260 is 0x0104 and 17683 is 0x4513.
    /// Once converted, all nine values differ, so each code maps back to exactly one name, and 0 is
    /// Unknown.
    /// </summary>
    public enum EIPCommAdapterProdCode : int
    {
        Unknown = 0,

        MS300_CMM_EIP01 = 260,

        MS300_CMM_EIP03 = 17683,

        C_SERIES_CMC_EIP01 = 0x0204,

        C_SERIES_CMC_EIP02 = 0x4530,

        CH2000_SERIES_CMC_EIP02 = 0x4534,

        SCM_FEN02 = 0x4101,

        MH300_CMM_EIP01 = 0x4500,

        //EIP-03 模組
        MH300_CMM_EIP03 = 0x4510
    }

    /// <summary>
    /// Each constant is a literal EDS section name, compared as written with spaces and underscores
    /// included. Being const, the text is fixed into callers at compile time.
    /// </summary>
    public static class EIPEDS_SECTION
    {
        public const string EDS_SECTION_File = "File";
        public const string EDS_SECTION_Device = "Device";
        public const string EDS_SECTION_Device_Classification = "Device Classification";

        public const string EDS_SECTION_Params = "Params";
        public const string EDS_SECTION_Groups = "Groups";

        public const string EDS_SECTION_Assembly = "Assembly";
        public const string EDS_SECTION_Connection_Manager = "Connection Manager";

        public const string EDS_SECTION_DLR_Class = "DLR Class";
        public const string EDS_SECTION_TCPIP_Interface_Class = "TCP/IP Interface Class";
        public const string EDS_SECTION_Ethernet_Link_Class = "Ethernet Link Class";
        public const string EDS_SECTION_Identity_Class = "Identity Class";
        public const string EDS_SECTION_Message_Router_Class = "Message Router Class";
        public const string EDS_SECTION_QoS_Class = "QoS_Class";
    }

    /// <summary>
    /// HardwareFault is 0x40, not 1. A raw byte with other bits also set, such as 0x41, casts to an
    /// unnamed value and matches HardwareFault only after masking with 0x40.
    /// </summary>
    public enum HardwareFault : byte
    {
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_HARDWAREFAULT_NODETECTED")]
        NoDetected = 0x00,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_HARDWAREFAULT_HARDWAREFAULT")]
        HardwareFault = 0x40
    }

    /// <summary>
    /// Connection Information Interface
    /// </summary>
    public interface IConnectionInfo
    {
        /// <summary>
        /// Every identifier here is a string, including the network number and slot index; PortID
        /// is the only int.
        /// </summary>
        string ID { set; get; }
        string NetworkNumber { set; get; }
        string RackID { set; get; }
        string ModuleID { set; get; }
        string FunctionCardSlotIndex { set; get; }
        /// <summary>
        /// PortID is an int here but a string in INetworkModule, so pairing a connection with a
        /// module's port needs a conversion one way or the other.
        /// </summary>
        int PortID { set; get; }
        /// <summary>
        /// This is nullable, so a connection may report no fieldbus type at all.
        /// INetworkModule.FieldbusType cannot be null.
        /// </summary>
        FieldbusType? FieldbusType { set; get; }
        /// <summary>
        /// The property can be set as a whole, so an implementer may swap the collection instance.
        /// Anyone still holding the old reference keeps seeing the old collection.
        /// </summary>
        NetworkInfoCollection ConnectedPortInfoCollection { set; get; }
        // whether the connection still reaches a line port (read by 119)
        bool IsValid { get; }
    }

    /// <summary>
    /// Get Network Project File
    /// </summary>
    public interface INetworkFileInfo
    {
        /// <summary>
        /// All four members take or return object. The concrete type of the directory source and of
        /// the project structure is therefore up to each implementer, and a wrong type shows up
        /// only at run time.
        /// </summary>
        void AppendXml(object directorySource);
        void LoadXml(object directorySource);

        void Load(object structure);
        object GetProjectstructure();
    }

    /// <summary>
    /// NetworkInfo
    /// </summary>
    public interface INetworkInfoManager
    {
        /// <summary>
        /// Only a getter is exposed, but the dictionary itself stays mutable. Callers can add,
        /// remove or replace entries through it, and every holder of the reference sees those
        /// changes. A missing int key makes the indexer throw KeyNotFoundException; TryGetValue
        /// does not throw.
        /// </summary>
        Dictionary<int, NetworkInfoCollection> NetworkInfoCollectionDict { get; }

        bool IsSupportFieldbusType(FieldbusType fieldbusType);

    }

    /// <summary>
    /// Define a network module's information
    /// </summary>
    public interface INetworkModule
    {
        string SlotID { set; get; }
        string ModuleName { set; get; }
        string PortID { set; get; }
        FieldbusType FieldbusType { set; get; }
        /// <summary>
        /// Both the property and the list are mutable, so the card list can be replaced wholesale
        /// or edited in place. The type does not rule out null.
        /// </summary>
        List<NetworkFunctionCardInfo> NetworkFunctionCardInfoList { set; get; }

    }

    /// <summary>
    /// Define a module's information
    /// </summary>
    public interface INetworkTreeNodeManager : PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable.IDataExTableInfo
    {
        /// <summary>
        /// Besides these two methods, implementers carry every member of IDataExTableInfo. The
        /// first method returns an XElement for the device given by inTargetDeviceID, which is
        /// typed as object. The second method takes an XElement.
        /// </summary>
        XElement AppendSpecifyDeviceConnectionInfo(object inTargetDeviceID);

        /// <summary>
        /// If the two methods are used as a round trip, this one must accept whatever element shape
        /// AppendSpecifyDeviceConnectionInfo produces.
        /// </summary>
        void ParseSpecifyDeviceConnectionInfo(XElement xElement);
    }

    /// <summary>
    /// IP-Configuration type
    /// </summary>
    public enum IPConfiguredType : uint
    {
        /// <summary>
        /// The underlying type is uint with values 0 to 2. Any larger number casts to an unnamed
        /// value that ToString shows as digits and that has no language key.
        /// </summary>
        [LanguageKeyAttribute("NWC_EIP_PARAM_ENUM_IPCONFIGTYPE_STATIC")]
        Static = 0x0000,

        [LanguageKeyAttribute("NWC_EIP_PARAM_ENUM_IPCONFIGTYPE_BOOTP")]
        BOOTP = 0x0001,

        [LanguageKeyAttribute("NWC_EIP_PARAM_ENUM_IPCONFIGTYPE_DHCP")]
        DHCP = 0x0002
    }

    /// <summary>
    /// ToolNode Function
    ///
    /// </summary>
    public static class IToolNodeFunctionKey
    {
        /// <summary>
        /// The keys differ in letter case: ITOOLNODE_PARASETTING is mixed case and
        /// ITOOLNODE_HWCONFIG is all capitals. An ordinal comparison needs each spelled exactly as
        /// here.
        /// </summary>
        public const string ITOOLNODE_PARASETTING = "ParameterSetting";
        public const string ITOOLNODE_HWCONFIG = "HWCONFIG";
    }

    /// <summary>
    /// Internal State of module
    /// </summary>
    public enum InternalState : ushort
    {
        /// <summary>
        /// Values step by 0x10 from SelfTesting (0x0000) to IdleMode (0x0070), so only multiples of
        /// 16 up to 112 name a member; 0x0025, for example, casts to an unnamed value.
        /// default(InternalState) is SelfTesting.
        /// </summary>
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_SELFTESTING")]
        SelfTesting = 0X0000,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_FIRMWAREUPDATE")]
        FirmwareUpdate = 0X0010,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_IOFAULT")]
        IOFault = 0X0020,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_NOIO")]
        NOIO = 0X0030,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_NONVOLATILECONFIGURATIONBAD")]
        NonVolatileConfigurationBad = 0X0040,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_MAJORFAULT")]
        MajorFault = 0X0050,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_RUNMODE")]
        RunMode = 0X0060,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_IDLEMODE")]
        IdleMode = 0X0070
    }

    /// <summary>
    /// LinkStatus
    /// </summary>
    public enum LinkStatus : byte
    {
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_LINKSTATUS_INACTIVE")]
        Inactive = 0x00,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_LINKSTATUS_ACTIVE")]
        Active = 0x01
    }

    /// <summary>
    /// MajorFault of module
    /// </summary>
    public enum MajorFault : ushort
    {
        /// <summary>
        /// MajorFault and MinorFault reuse the same four language keys, so both show the same
        /// texts; only their numbers differ.
        /// </summary>
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_FAULT_NONE")]
        None = 0X0000,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_FAULT_RECOVERABLEFAULT")]
        RecoverableFault = 0X0400,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_FAULT_UNRECOVERABLEFAULT")]
        UnrecoverableFault = 0X0800,

        /// <summary>
        /// 0x0C00 equals 0x0400 | 0x0800. A value with both of those bits set is therefore this
        /// named member rather than an unnamed combination.
        /// </summary>
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_FAULT_RECOVERABLEUNRECOVERABLEFAULT")]
        RecoverableUnrecoverableFault = 0X0C00
    }

    /// <summary>
    /// MinorFault of module
    /// </summary>
    public enum MinorFault : ushort
    {
        /// <summary>
        /// Apart from None, which is 0 in both enums, minor values 0x0100 to 0x0300 use lower bits
        /// than MajorFault's 0x0400 to 0x0C00. RecoverableUnrecoverableFault here is 0x0100 |
        /// 0x0200 = 0x0300.
        /// </summary>
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_FAULT_NONE")]
        None = 0X0000,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_FAULT_RECOVERABLEFAULT")]
        RecoverableFault = 0X0100,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_FAULT_UNRECOVERABLEFAULT")]
        UnrecoverableFault = 0X0200,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_FAULT_RECOVERABLEUNRECOVERABLEFAULT")]
        RecoverableUnrecoverableFault = 0X0300
    }

    /// <summary>
    /// Network Negotiation Status
    /// </summary>
    public enum NegotiationStatus : byte
    {
        /// <summary>
        /// Values step by 4 from InProgress (0x00) to Forced (0x10), so a byte such as 0x02 or 0x06
        /// casts to an unnamed value with no language key.
        /// </summary>
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_INPROGRESS")]
        InProgress = 0x00,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_FAILED")]
        Failed = 0x04,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_SPEEDDETECTED")]
        SpeedDetected = 0x08,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_SUCCESS")]
        Success = 0x0C,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_FORCED")]
        Forced = 0x10
    }

    /// <summary>
    /// 網路狀態列舉宣告
    /// </summary>
    public enum NetworkStatus
    {
        /// <summary>
        /// There is no explicit type or value, so members are int 0 to 4 in declaration order,
        /// matching the trailing comments. Reordering them would change every value after the move.
        /// </summary>
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_NETWORKSTATUS_NORMAL")]
        Normal,   //0x00
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_NETWORKSTATUS_RINGFAULT")]
        RingFault,   //0x01
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_NETWORKSTATUS_UNEXPECTEDLOOPDETECTED")]
        UnexpectedLoopDetected,  //0x02
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_NETWORKSTATUS_PARTIALNETWORKFAULT")]
        PartialNetworkFault,  //0x03
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_NETWORKSTATUS_RAPIDFAULTRESTORECYCLE")]
        RapidFaultRestoreCycle   //0x04
    }

    /// <summary>
    /// Network-Topology
    /// </summary>
    public enum NetworkTopology
    {
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_NETWORKTOPOLOGY_LINEAR")]
        Linear,
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_NETWORKTOPOLOGY_RING")]
        Ring
    }

    /// <summary>
    /// Nw Related Para Addr
    /// </summary>
    public enum NwRelatedParasAddress
    {
        /// <summary>
        /// PLC 相關 Para define
        /// </summary>
        PLC_STATIONID1_ADDR = 0x0050,
        /// <summary>
        /// Values are explicit and not in numeric order, so a member's position says nothing about
        /// its number. The STATIONID1 entries span 0x0050 to 0x0057, and 0x0051 names no member.
        /// </summary>
        PLC_STATIONID1_BAUDRATE = 0x0052,
        PLC_STATIONID1_CUSTOM_BAUDRATE = 0x0053,

        PLC_STATIONID1_DATABIT = 0x0054,
        PLC_STATIONID1_PARITYBIT = 0x0055,
        PLC_STATIONID1_STOPBIT = 0x0056,
        PLC_STATIONID1_COMM_MODE = 0x0057,

        /// <summary>
        /// STATIONID2 repeats the STATIONID1 layout 0x10 higher, with 0x0060 to 0x0067 matching
        /// 0x0050 to 0x0057 member for member.
        /// </summary>
        PLC_STATIONID2_ADDR = 0x0060,
        PLC_STATIONID2_BAUDRATE = 0x0062,
        PLC_STATIONID2_CUSTOM_BAUDRATE = 0x0063,

        PLC_STATIONID2_DATABIT = 0x0064,
        PLC_STATIONID2_PARITYBIT = 0x0065,
        PLC_STATIONID2_STOPBIT = 0x0066,
        PLC_STATIONID2_COMM_MODE = 0x0067,
        //  CAN
        PLC_FCOPM_CAN_WORKMODE = 0x00CF,
        /// <summary>
        /// The CAN entries at 0x00CF, 0x00D0 and 0x00D7 lie between the AS300 FC2 entries (up to
        /// 0x00C8) and the 0x8000 IP entries, and no other member uses those numbers.
        /// </summary>
        PLC_CAN_STATIONID = 0x00D0,
        PLC_CAN_BITRATE = 0x00D7,
        //	系統-網路
        //	IP
        PLC_IP_ADDR = 0x8000,
        /// <summary>
        /// Address, mask and gateway sit at offsets 0, 2 and 4, with the configuration entry at 7.
        /// The same offsets recur from 0x4080 for AS300 FEN02 and from 0x0040 for the SCM card.
        /// </summary>
        PLC_IP_MASK = 0x8002,
        PLC_GATEWAY = 0x8004,
        PLC_IP_CONF = 0x8007,
        //  AS300
        AS300_FC1_MODBUS_ADDR = 0x00B2,
        AS300_FC1_MODBUS_BAUDRATE = 0x00B4,
        AS300_FC1_MODBUS_DATABIT = 0x00B5,
        AS300_FC1_MODBUS_PARITYBIT = 0x00B6,
        AS300_FC1_MODBUS_STOPBIT = 0x00B7,
        AS300_FC1_MODBUS_COMM_MODE = 0x00B8,
        //  同上 FC2
        AS300_FC2_MODBUS_ADDR = 0x00C2,
        /// <summary>
        /// The FC2 entries mirror FC1 0x10 higher: 0x00C2 to 0x00C8 against 0x00B2 to 0x00B8,
        /// member for member.
        /// </summary>
        AS300_FC2_MODBUS_BAUDRATE = 0x00C4,
        AS300_FC2_MODBUS_DATABIT = 0x00C5,
        AS300_FC2_MODBUS_PARITYBIT = 0x00C6,
        AS300_FC2_MODBUS_STOPBIT = 0x00C7,
        AS300_FC2_MODBUS_COMM_MODE = 0x00C8,

        //  FC2 FEN02 IP Conf
        AS300_FEN02_IP_ADDR = 0x4080,
        AS300_FEN02_IP_MASK = 0x4082,
        AS300_FEN02_IP_GATEWAY = 0x4084,
        AS300_FEN02_IP_CONF = 0x4087,

        //  AS Series SCM-ETN01 IP Conf
        AS_SERIES_SCM_IP_ADDR = 0x0040,
        AS_SERIES_SCM_IP_MASK = 0x0042,
        AS_SERIES_SCM_IP_GATEWAY = 0x0044,
        AS_SERIES_SCM_IP_CONF = 0x0047,

        //  ES2 DVPEN02 IP Conf
        DVP_EN02_IP_ADDR = 0x1202,
        DVP_EN02_IP_MASK = 0x1204,
        DVP_EN02_GATEWAY = 0x1206,
        DVP_EN02_IP_CONF = 0x1201,

        //  ASDA-A2 / ASDA-B2
        A2B2_STATIONID_ADDR = 0x0300,
        A2B2_STATIONID_BAUDRATE = 0x0302,
        A2B2_STATIONID_PROTOCOL = 0x0304,
        A2B2_SERIES_MODBUS_INTERFACE = 0x030A,

        //	ASDA-A3 / ASDA-B3
        A3B3_STATIONID_ADDR = 0x0300,
        /// <summary>
        /// The A3B3 entries reuse A2B2's values 0x0300, 0x0302 and 0x0304, so A2B2_STATIONID_ADDR
        /// == A3B3_STATIONID_ADDR is true. Enum.ToString or Enum.GetName on 0x0300 returns one of
        /// the two names with no guaranteed choice, and Enum.GetValues lists each shared number
        /// twice.
        /// </summary>
        A3B3_STATIONID_BAUDRATE = 0x0302,
        A3B3_STATIONID_PROTOCOL = 0x0304,

        //	VFD(VFD-E)
        VFD_STATIONID_ADDR = 0x0900,
        VFD_CAN_ADDR = 0x0924,
        VFD_CAN_BITRATE = 0x0925,
        VFD_MODBUS_BAUDRATE = 0x0901,
        VFD_MODBUS_PROTOCOL = 0x0904,

        //	VFD-E表格式,只處理MODBUS透過下列:
        //	VFD(VFD-E)
        VFD_MPD_MODBUS_STATIONID = 0x0900,    //VFD_STATIONID_ADDR,  SAME ADDRESS AS ABOVE ONE
        /// <summary>
        /// Because 0x0900 belongs to two names, turning that number back into a name through
        /// Enum.GetName or ToString may yield either VFD_STATIONID_ADDR or
        /// VFD_MPD_MODBUS_STATIONID.
        /// </summary>
        VFD_MPD_MODBUS2_BAUDRATE = 0x0905,
        VFD_MPD_MODBUS2_PROTOCOL = 0x0908,
        VFD_EB_MODBUS_PROTOCOL = 0x0902,

        //	VFD(VFD-E+EIP)
        VFD_COMM_CARD_SET = 0x095B,

        VFD_COMM_CARD_FREQ = 0x0014,
        VFD_COMM_CARD_OPER = 0x0015,
        VFD_COMM_CARD_DECODE_WAY = 0x091E,

        VFD_COMM_CARD_IP_CONF = 0x094B,
        /// <summary>
        /// Address, mask and gateway each take four consecutive entries numbered 1 to 4, from
        /// 0x094C to 0x0957, right after IP_CONF at 0x094B. The VP3000 (0x15C1 onward) and AFE3000
        /// (0x0311 onward) cards use the same layout.
        /// </summary>
        VFD_COMM_CARD_IP_ADS1 = 0x094C,
        VFD_COMM_CARD_IP_ADS2 = 0x094D,
        VFD_COMM_CARD_IP_ADS3 = 0x094E,
        VFD_COMM_CARD_IP_ADS4 = 0x094F,

        VFD_COMM_CARD_IP_MASK1 = 0x0950,
        VFD_COMM_CARD_IP_MASK2 = 0x0951,
        VFD_COMM_CARD_IP_MASK3 = 0x0952,
        VFD_COMM_CARD_IP_MASK4 = 0x0953,

        VFD_COMM_CARD_IP_GWAY1 = 0x0954,
        VFD_COMM_CARD_IP_GWAY2 = 0x0955,
        VFD_COMM_CARD_IP_GWAY3 = 0x0956,
        VFD_COMM_CARD_IP_GWAY4 = 0x0957,

        //  VFD(VP3000)
        VFD_VP3000_STATIONID_ADDR = 0x1581,
        VFD_VP3000_MODBUS_BAUDRATE = 0x1582,
        VFD_VP3000_MODBUS_PROTOCOL = 0x1583,
        VFD_VP3000_CAN_ADDR = 0x1591,
        VFD_VP3000_CAN_BITRATE = 0x1592,
        VFD_VP3000_CARD_SET = 0x15D1,
        VFD_VP3000_CARD_IP_CONF = 0x15C1,
        VFD_VP3000_CARD_IP_ADS1 = 0x15C2,
        VFD_VP3000_CARD_IP_ADS2 = 0x15C3,
        VFD_VP3000_CARD_IP_ADS3 = 0x15C4,
        VFD_VP3000_CARD_IP_ADS4 = 0x15C5,
        VFD_VP3000_CARD_IP_MASK1 = 0x15C6,
        VFD_VP3000_CARD_IP_MASK2 = 0x15C7,
        VFD_VP3000_CARD_IP_MASK3 = 0x15C8,
        VFD_VP3000_CARD_IP_MASK4 = 0x15C9,
        VFD_VP3000_CARD_IP_GWAY1 = 0x15CA,
        VFD_VP3000_CARD_IP_GWAY2 = 0x15CB,
        VFD_VP3000_CARD_IP_GWAY3 = 0x15CC,
        VFD_VP3000_CARD_IP_GWAY4 = 0x15CD,

        //	VFD(AFE3000)
        VFD_AFE3000_STATIONID_ADDR = 0x0323,
        /// <summary>
        /// AFE3000's 0x0306 to 0x0327 range interleaves with A2B2's 0x0300 to 0x030A without
        /// sharing any number. CAN bitrate (0x0307) is listed after CAN address (0x0308) even
        /// though it is lower.
        /// </summary>
        VFD_AFE3000_MODBUS_BAUDRATE = 0x0324,
        VFD_AFE3000_MODBUS_PROTOCOL = 0x0327,
        VFD_AFE3000_CAN_ADDR = 0x0308,
        VFD_AFE3000_CAN_BITRATE = 0x0307,
        VFD_AFE3000_CARD_SET = 0x0306,
        VFD_AFE3000_CARD_IP_CONF = 0x0311,
        VFD_AFE3000_CARD_IP_ADS1 = 0x0312,
        VFD_AFE3000_CARD_IP_ADS2 = 0x0313,
        VFD_AFE3000_CARD_IP_ADS3 = 0x0314,
        VFD_AFE3000_CARD_IP_ADS4 = 0x0315,
        VFD_AFE3000_CARD_IP_MASK1 = 0x0316,
        VFD_AFE3000_CARD_IP_MASK2 = 0x0317,
        VFD_AFE3000_CARD_IP_MASK3 = 0x0318,
        VFD_AFE3000_CARD_IP_MASK4 = 0x0319,
        VFD_AFE3000_CARD_IP_GWAY1 = 0x031A,
        VFD_AFE3000_CARD_IP_GWAY2 = 0x031B,
        VFD_AFE3000_CARD_IP_GWAY3 = 0x031C,
        VFD_AFE3000_CARD_IP_GWAY4 = 0x031D,
        //	TC Series
        TC_SERIES_RS485_ADDR = 0x1071,
        /// <summary>
        /// Address, mode, baud, data, parity and stop bits run consecutively from 0x1071 to 0x1076.
        /// In the PLC entries above, mode comes last instead.
        /// </summary>
        TC_SERIES_RS485_COMM_MODE = 0x1072,
        TC_SERIES_RS485_BAUDRATE = 0x1073,
        TC_SERIES_RS485_DATABIT = 0x1074,
        TC_SERIES_RS485_PARITYBIT = 0x1075,
        TC_SERIES_RS485_STOPBIT = 0x1076,
        // Used by the network topology (094); no parameter table in the tree gives their addresses:
        // the numbers from 0xF000 on are this tree's own.
        ASDA2MODBUSIP1 = 0xF000,
        /// <summary>
        /// From ASDA2MODBUSIP1 onward, numbering runs consecutively, one per member, from 0xF000 to
        /// 0xF141 at the end. Every number is above the highest device number listed earlier
        /// (PLC_IP_CONF, 0x8007), so none aliases a device entry. A new member given a number
        /// already in use becomes an alias of that member.
        /// </summary>
        ASDA2MODBUSIP2 = 0xF001,
        ASDA2MODBUSIP3 = 0xF002,
        ASDA2MODBUSIP4 = 0xF003,
        VFDCOM2IP1 = 0xF004,
        VFDCOM2IP2 = 0xF005,
        VFDCOM2IP3 = 0xF006,
        VFDCOM2IP4 = 0xF007,
        VFDCOM3IP1 = 0xF008,
        VFDCOM3IP2 = 0xF009,
        VFDCOM3IP3 = 0xF00A,
        VFDCOM3IP4 = 0xF00B,
        B2MODBUSBaudRate = 0xF00C,
        B2MODBUSDataBits = 0xF00D,
        B2MODBUSParityBit = 0xF00E,
        B2MODBUSStopBit = 0xF00F,
        CommunicationAddress = 0xF010,
        Baud_Rate = 0xF011,
        Data_Bit_Length = 0xF012,
        Parity_Bit = 0xF013,
        Stop_Bit = 0xF014,
        Communication_Format = 0xF015,
        SCMCardCanStationaddress = 0xF016,
        SCMCardCanBaudrate = 0xF017,
        SCMCardRs485StationNumber1 = 0xF018,
        SCMCardRs485BaudRate1 = 0xF019,
        SCMCardRs485Mode1 = 0xF01A,
        SCMCardRs485Diseq1 = 0xF01B,
        SCMCardRs485StationNumber2 = 0xF01C,
        SCMCardRs485BaudRate2 = 0xF01D,
        SCMCardRs485Mode2 = 0xF01E,
        SCMCardRs485Diseq2 = 0xF01F,
        IpConfigIP = 0xF020,
        IpConfigMask = 0xF021,
        IpConfigGateway = 0xF022,
        IpConfigModel = 0xF023,
        IP2_gws = 0xF024,
        VFD_IP_ADDR = 0xF025,
        ETH_IPConfig = 0xF026,
        // Network parameters the VFD hardware configuration (163) watches (same 0xF000-based numbering).
        EthernetRelatedPara00 = 0xF027,
        EthernetRelatedPara01 = 0xF028,
        EthernetRelatedPara02 = 0xF029,
        EthernetRelatedPara03 = 0xF02A,
        EthernetRelatedPara04 = 0xF02B,
        EthernetRelatedPara05 = 0xF02C,
        EthernetRelatedPara06 = 0xF02D,
        EthernetRelatedPara07 = 0xF02E,
        EthernetRelatedPara08 = 0xF02F,
        EthernetRelatedPara09 = 0xF030,
        EthernetRelatedPara10 = 0xF031,
        EthernetRelatedPara11 = 0xF032,
        /// <summary>
        /// Name suffixes are not offsets. EthernetRelatedPara15 takes 0xF033, directly after
        /// EthernetRelatedPara11 at 0xF032, and H1EthernetRelatedPara00 follows at 0xF034.
        /// </summary>
        EthernetRelatedPara15 = 0xF033,
        H1EthernetRelatedPara00 = 0xF034,
        H1EthernetRelatedPara12 = 0xF035,
        H1EthernetRelatedPara13 = 0xF036,
        H1EthernetRelatedPara14 = 0xF037,
        H1EthernetRelatedPara15 = 0xF038,
        H1EthernetRelatedPara16 = 0xF039,
        H1EthernetRelatedPara17 = 0xF03A,
        H1EthernetRelatedPara18 = 0xF03B,
        H1EthernetRelatedPara19 = 0xF03C,
        H1EthernetRelatedPara20 = 0xF03D,
        H1EthernetRelatedPara21 = 0xF03E,
        H1EthernetRelatedPara22 = 0xF03F,
        H1EthernetRelatedPara23 = 0xF040,
        /// <summary>
        /// The suffixed members 0D to 17 and 1B take 0xF042 to 0xF04D, again by position rather
        /// than by suffix.
        /// </summary>
        CANopenMasterRelatedPara = 0xF041,
        CANopenMasterRelatedPara0D = 0xF042,
        CANopenMasterRelatedPara0E = 0xF043,
        CANopenMasterRelatedPara0F = 0xF044,
        CANopenMasterRelatedPara10 = 0xF045,
        CANopenMasterRelatedPara11 = 0xF046,
        CANopenMasterRelatedPara12 = 0xF047,
        CANopenMasterRelatedPara13 = 0xF048,
        CANopenMasterRelatedPara14 = 0xF049,
        CANopenMasterRelatedPara15 = 0xF04A,
        CANopenMasterRelatedPara16 = 0xF04B,
        CANopenMasterRelatedPara17 = 0xF04C,
        CANopenMasterRelatedPara1B = 0xF04D,
        // Network parameters the network topology designer (093) reads (same 0xF000-based numbering).
        AFE3000_RS232_BAUDRATE = 0xF04E,
        /// <summary>
        /// This block, from 0xF04E, is listed in ordinal case-sensitive name order, where capitals
        /// and '_' sort before lower case (CANOpen_ precedes CAN_, which precedes CANopen), and
        /// numbered by position. Putting a new name into its sorted place while keeping that
        /// correspondence means renumbering everything after it.
        /// </summary>
        AFE3000_RS485_ADDR = 0xF04F,
        AFE3000_RS485_BAUDRATE = 0xF050,
        ASA_CAN_Baudrate = 0xF051,
        ASA_CAN_NodeID = 0xF052,
        ASA_CANopen_WorkingMode = 0xF053,
        ASDA2_CAN_Baudrate = 0xF054,
        ASDA2_EC_CAN_ModbusType = 0xF055,
        ASDA2_EC_CAN_NodelID = 0xF056,
        ASDA2_Slave_Address = 0xF057,
        ASDA2_Slave_BaudRate = 0xF058,
        ASDA2_Slave_BaudRateIndex = 0xF059,
        ASDA2_Slave_DataLength = 0xF05A,
        ASDA2_Slave_Parity = 0xF05B,
        ASDA2_Slave_StopBit = 0xF05C,
        ASDB2_Slave_Address = 0xF05D,
        ASDB2_Slave_BaudRate = 0xF05E,
        ASDB2_Slave_BaudRateIndex = 0xF05F,
        ASDB2_Slave_DataLength = 0xF060,
        ASDB2_Slave_Parity = 0xF061,
        ASDB2_Slave_StopBit = 0xF062,
        Actual_StationId = 0xF063,
        BA_DeviceAddCscope_RS485_Address = 0xF064,
        BA_DeviceAddCscope_RS485_Baudrate = 0xF065,
        BA_DeviceAddCscope_RS485_Databit = 0xF066,
        BA_DeviceAddCscope_RS485_Parity = 0xF067,
        C2000_MechatrolinkStationNumber = 0xF068,
        /// <summary>
        /// CANOpenSlave_BaudRate (0xF069) and CANopenSlave_BaudRate (0xF077) differ only in letter
        /// case, as do CANOpenSlave_NodeId (0xF06A) and CANopenSlave_NodeId (0xF078). C# treats
        /// them as distinct members, but a case-insensitive name lookup cannot tell them apart.
        /// </summary>
        CANOpenSlave_BaudRate = 0xF069,
        CANOpenSlave_NodeId = 0xF06A,
        CANOpen_NodeAddress = 0xF06B,
        CANOpen_Vp3000_NodeAddress = 0xF06C,
        CAN_NodeIDTable = 0xF06D,
        CAN_NodeID_Master = 0xF06E,
        CAN_SlaveList = 0xF06F,
        CANopenNodeID = 0xF070,
        CANopenNwPar1 = 0xF071,
        CANopenNwPar1AFE3000 = 0xF072,
        CANopenNwPar1VP3000 = 0xF073,
        CANopenNwPar2 = 0xF074,
        CANopenNwPar2AFE3000 = 0xF075,
        CANopenNwPar2VP3000 = 0xF076,
        CANopenSlave_BaudRate = 0xF077,
        CANopenSlave_NodeId = 0xF078,
        CANopenSlave_StartCondition = 0xF079,
        CANopenStationNumber = 0xF07A,
        CANopenStationNumber_UI_VFD = 0xF07B,
        CANopenStationNumber_VFD = 0xF07C,
        CANopen_StationId = 0xF07D,
        CANopen_WorkingMode = 0xF07E,
        CH2000_CANB_Boudrate = 0xF07F,
        CH2000_CANOB_Index = 0xF080,
        CH2000_IP_BIT0 = 0xF081,
        CH2000_IP_BIT1 = 0xF082,
        CH2000_IP_BIT2 = 0xF083,
        CH2000_IP_BIT3 = 0xF084,
        CH2000_MODBUS_Slave_Address = 0xF085,
        CIMR_SV_MODBUS_BitRate = 0xF086,
        CIMR_SV_Slave_Address = 0xF087,
        CIMR_SV_Slave_BR = 0xF088,
        CIMR_SV_Slave_CHR1 = 0xF089,
        CIMR_SV_Slave_CHR2 = 0xF08A,
        CIMR_SV_Slave_DataLength = 0xF08B,
        Card1_COM2_BR = 0xF08C,
        Card1_Parity_COM2 = 0xF08D,
        Card1_Protocol_COM2 = 0xF08E,
        Card1_TX_DtBit_COM2 = 0xF08F,
        Card1_TX_StopBit_COM2 = 0xF090,
        Card2_COM2_BR = 0xF091,
        Card2_Parity_COM2 = 0xF092,
        Card2_Protocol_COM2 = 0xF093,
        Card2_TX_DtBit_COM2 = 0xF094,
        Card2_TX_StopBit_COM2 = 0xF095,
        E2P_IP1 = 0xF096,
        E2P_IP2 = 0xF097,
        EB3000_BaudRate = 0xF098,
        EB3000_ModbusExchangeRTUASCII = 0xF099,
        EB3000_RS485_CommunicationAddress = 0xF09A,
        EIP_DeviceIP2_VFD = 0xF09B,
        EIP_DeviceIP_VFD = 0xF09C,
        EIP_LocalIP_VFD = 0xF09D,
        EtherNetCANMode = 0xF09E,
        EtnEIPIp = 0xF09F,
        EtnRefreshMode = 0xF0A0,
        FuncCard1_NodeAddress_Modbus_Tcp = 0xF0A1,
        MODBUSStationNumber_SOLRADEX_A3 = 0xF0A2,
        MS300_3656_BaudRate = 0xF0A3,
        MS300_3691_3696_Ser_BaudRate = 0xF0A4,
        MS300_3691_3696_Ser_SlaveAdd = 0xF0A5,
        MS300_SerSlaveAdd = 0xF0A6,
        MechatrolinkStationNumber = 0xF0A7,
        MechatrolinkStationNumber_UI = 0xF0A8,
        ModbusIP1Address_ASEMotion = 0xF0A9,
        ModbusIP2Address_ASEMotion = 0xF0AA,
        /// <summary>
        /// These entries follow string order, not numeric order. NwPar1 (0xF0AB) is followed by
        /// NwPar10 (0xF0AC), and NwPar2 comes only at 0xF0B7, after NwPar1VP3000.
        /// </summary>
        NwPar1 = 0xF0AB,
        NwPar10 = 0xF0AC,
        NwPar10AFE3000 = 0xF0AD,
        NwPar10VP3000 = 0xF0AE,
        NwPar11 = 0xF0AF,
        NwPar11AFE3000 = 0xF0B0,
        NwPar11VP3000 = 0xF0B1,
        NwPar12 = 0xF0B2,
        NwPar12AFE3000 = 0xF0B3,
        NwPar12VP3000 = 0xF0B4,
        NwPar1AFE3000 = 0xF0B5,
        NwPar1VP3000 = 0xF0B6,
        NwPar2 = 0xF0B7,
        NwPar2AFE3000 = 0xF0B8,
        NwPar2VP3000 = 0xF0B9,
        NwPar3 = 0xF0BA,
        NwPar3AFE3000 = 0xF0BB,
        NwPar3VP3000 = 0xF0BC,
        NwPar4 = 0xF0BD,
        NwPar4AFE3000 = 0xF0BE,
        NwPar4VP3000 = 0xF0BF,
        NwPar5 = 0xF0C0,
        NwPar5AFE3000 = 0xF0C1,
        NwPar5VP3000 = 0xF0C2,
        NwPar6 = 0xF0C3,
        NwPar6AFE3000 = 0xF0C4,
        NwPar6VP3000 = 0xF0C5,
        NwPar7 = 0xF0C6,
        NwPar7AFE3000 = 0xF0C7,
        NwPar7VP3000 = 0xF0C8,
        NwPar8 = 0xF0C9,
        NwPar8AFE3000 = 0xF0CA,
        NwPar8VP3000 = 0xF0CB,
        NwPar9 = 0xF0CC,
        NwPar9AFE3000 = 0xF0CD,
        NwPar9VP3000 = 0xF0CE,
        OhterCANopenNodeID = 0xF0CF,
        PIO_SER_INTF_BaudRate = 0xF0D0,
        PIO_SOLRADEX_CAN_NodelID = 0xF0D1,
        PIO_Slave_Address = 0xF0D2,
        PIO_Slave_BaudRate = 0xF0D3,
        PIO_Slave_DataLength = 0xF0D4,
        PIO_Slave_Parity = 0xF0D5,
        PIO_Slave_StopBit = 0xF0D6,
        PLC_MODBUSStationNumber = 0xF0D7,
        RDOStationId = 0xF0D8,
        RS232Utility_BaudRate = 0xF0D9,
        RS232Utility_DataBit = 0xF0DA,
        RS232Utility_FormatMode = 0xF0DB,
        RS232Utility_ParityBit = 0xF0DC,
        RS232Utility_StopBit = 0xF0DD,
        RS232_Vp3000_BaudRate_GroupSet = 0xF0DE,
        RS485Utility_BaudRate = 0xF0DF,
        RS485Utility_DataBit = 0xF0E0,
        RS485Utility_FormatMode = 0xF0E1,
        RS485Utility_ParityBit = 0xF0E2,
        RS485Utility_StopBit = 0xF0E3,
        RS485_BaudRate = 0xF0E4,
        RS485_CommunicationAddress = 0xF0E5,
        RS485_Format = 0xF0E6,
        RS485_Vp3000_BaudRate_GroupSet = 0xF0E7,
        SC_MDNET_Mode = 0xF0E8,
        SC_MDNET_SEP = 0xF0E9,
        SC_MDNET_TOut = 0xF0EA,
        SC_PROFINet_MasterMaxMsgNum = 0xF0EB,
        SC_SI1_EtherNetIP_Apply = 0xF0EC,
        SC_SI1_EtherNetIP_HoldLast = 0xF0ED,
        SC_SI1_EtherNetIP_Mode = 0xF0EE,
        SC_SI1_EtherNetIP_Rst = 0xF0EF,
        SC_SI1_EtherNetIP_RstMst = 0xF0F0,
        SC_SI2_EtherNetIP_Apply = 0xF0F1,
        SC_SI2_EtherNetIP_HoldLast = 0xF0F2,
        SC_SI2_EtherNetIP_Mode = 0xF0F3,
        SC_SI2_EtherNetIP_Rst = 0xF0F4,
        SC_SI2_EtherNetIP_RstMst = 0xF0F5,
        SOLRADEX_IP_BIT0 = 0xF0F6,
        SOLRADEX_IP_BIT1 = 0xF0F7,
        SOLRADEX_IP_BIT2 = 0xF0F8,
        SOLRADEX_IP_BIT3 = 0xF0F9,
        SOLRADEX_MODBUS_Protocol = 0xF0FA,
        SerialStationID = 0xF0FB,
        TCMODBUSMaster_DataBit = 0xF0FC,
        TCMODBUSMaster_ParityBit = 0xF0FD,
        TCMODBUSMaster_StopBit = 0xF0FE,
        TCPIP_FixedIP1 = 0xF0FF,
        TCPIP_FixedIP2 = 0xF100,
        TCPIP_Port1_TCPPort = 0xF101,
        TC_Slave_Address = 0xF102,
        TC_Slave_BaudRate = 0xF103,
        TC_Slave_DataLength = 0xF104,
        TC_Slave_Parity = 0xF105,
        TC_Slave_StopBit = 0xF106,
        UPS_Basic_ModbusRTU_Address = 0xF107,
        UPS_Basic_ModbusRTU_Baud = 0xF108,
        UPS_Basic_ModbusRTU_DataBit = 0xF109,
        UPS_Basic_ModbusRTU_Parity = 0xF10A,
        UPS_Basic_ModbusRTU_Stopbit = 0xF10B,
        VFDEL_CANopen_Baudrate = 0xF10C,
        VFDEL_CCM_Com1_CANopen_Byte = 0xF10D,
        VFDEL_CCM_Com1_MODBUS_Byte = 0xF10E,
        VFDEL_RS485_MODBUS_BIT = 0xF10F,
        VFDEL_RS485_MODBUS_ByteFormat = 0xF110,
        VFDEL_RS485_Modbus_DataBit = 0xF111,
        VFDE_CcLinkIE_TSN_ModbusByte = 0xF112,
        VFD_CAN_NodeID = 0xF113,
        VFD_IP_BIT0 = 0xF114,
        VFD_IP_BIT1 = 0xF115,
        VFD_IP_BIT2 = 0xF116,
        VFD_IP_BIT3 = 0xF117,
        /// <summary>
        /// Each comm-card series (ACSeries, VFDTSeries, VP3000Series) gets the same 14 entries in
        /// the same order, starting at 0xF118, 0xF126 and 0xF134, which are 14 apart.
        /// </summary>
        Vfd_CommCard_ACSeries_IPAddrConfigMode3Byte0 = 0xF118,
        Vfd_CommCard_ACSeries_IPAddrConfigMode3Byte1 = 0xF119,
        Vfd_CommCard_ACSeries_IPAddrConfigMode3Byte2 = 0xF11A,
        Vfd_CommCard_ACSeries_IPAddrConfigMode3Byte3 = 0xF11B,
        Vfd_CommCard_ACSeries_IPAddrGatewayByte0 = 0xF11C,
        Vfd_CommCard_ACSeries_IPAddrGatewayByte1 = 0xF11D,
        Vfd_CommCard_ACSeries_IPAddrGatewayByte2 = 0xF11E,
        Vfd_CommCard_ACSeries_IPAddrGatewayByte3 = 0xF11F,
        Vfd_CommCard_ACSeries_IPAddrMaskByte0 = 0xF120,
        Vfd_CommCard_ACSeries_IPAddrMaskByte1 = 0xF121,
        Vfd_CommCard_ACSeries_IPAddrMaskByte2 = 0xF122,
        Vfd_CommCard_ACSeries_IPAddrMaskByte3 = 0xF123,
        Vfd_CommCard_ACSeries_MDNET_Mode = 0xF124,
        Vfd_CommCard_ACSeries_MDNET_TOut = 0xF125,
        Vfd_CommCard_VFDTSeries_IPAddrConfigMode3Byte0 = 0xF126,
        Vfd_CommCard_VFDTSeries_IPAddrConfigMode3Byte1 = 0xF127,
        Vfd_CommCard_VFDTSeries_IPAddrConfigMode3Byte2 = 0xF128,
        Vfd_CommCard_VFDTSeries_IPAddrConfigMode3Byte3 = 0xF129,
        Vfd_CommCard_VFDTSeries_IPAddrGatewayByte0 = 0xF12A,
        Vfd_CommCard_VFDTSeries_IPAddrGatewayByte1 = 0xF12B,
        Vfd_CommCard_VFDTSeries_IPAddrGatewayByte2 = 0xF12C,
        Vfd_CommCard_VFDTSeries_IPAddrGatewayByte3 = 0xF12D,
        Vfd_CommCard_VFDTSeries_IPAddrMaskByte0 = 0xF12E,
        Vfd_CommCard_VFDTSeries_IPAddrMaskByte1 = 0xF12F,
        Vfd_CommCard_VFDTSeries_IPAddrMaskByte2 = 0xF130,
        Vfd_CommCard_VFDTSeries_IPAddrMaskByte3 = 0xF131,
        Vfd_CommCard_VFDTSeries_MDNET_Mode = 0xF132,
        Vfd_CommCard_VFDTSeries_MDNET_TOut = 0xF133,
        Vfd_CommCard_VP3000Series_IPAddrConfigMode3Byte0 = 0xF134,
        Vfd_CommCard_VP3000Series_IPAddrConfigMode3Byte1 = 0xF135,
        Vfd_CommCard_VP3000Series_IPAddrConfigMode3Byte2 = 0xF136,
        Vfd_CommCard_VP3000Series_IPAddrConfigMode3Byte3 = 0xF137,
        Vfd_CommCard_VP3000Series_IPAddrGatewayByte0 = 0xF138,
        Vfd_CommCard_VP3000Series_IPAddrGatewayByte1 = 0xF139,
        Vfd_CommCard_VP3000Series_IPAddrGatewayByte2 = 0xF13A,
        Vfd_CommCard_VP3000Series_IPAddrGatewayByte3 = 0xF13B,
        Vfd_CommCard_VP3000Series_IPAddrMaskByte0 = 0xF13C,
        Vfd_CommCard_VP3000Series_IPAddrMaskByte1 = 0xF13D,
        Vfd_CommCard_VP3000Series_IPAddrMaskByte2 = 0xF13E,
        Vfd_CommCard_VP3000Series_IPAddrMaskByte3 = 0xF13F,
        Vfd_CommCard_VP3000Series_MDNET_Mode = 0xF140,
        /// <summary>
        /// 0xF141 is the highest value in the enum. The trailing comma is legal C#, so a member
        /// appended below needs no change to this line.
        /// </summary>
        Vfd_CommCard_VP3000Series_MDNET_TOut = 0xF141,
    }

    /// <summary>
    /// Owned
    /// </summary>
    public enum Owned : ushort
    {
        /// <summary>
        /// No is 0 and Owned is 1, while Configured uses 4 for its set value, so a number cast from
        /// one of these enums to the other does not land on the matching member.
        /// </summary>
        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_OWNED_NO")]
        No = 0x0000,

        [LanguageKeyAttribute("NWC_EIP_PARAM_VALUE_OWNED_OWNED")]
        Owned = 0x0001
    }

    /// <summary>
    /// Plc_PortId
    /// </summary>
    public enum Plc_PortId
    {
        PLC_COM1 = 1,
        PLC_COM2 = 2,
        PLC_ETHERNET1 = 3,
        PLC_USB = 4,
        /// <summary>
        /// PLC_CANOPEN is defined as PLC_ASFEN02, a member declared later, which C# allows, so both
        /// are 5. ToString or GetName on 5 may give either name, GetValues returns 5 twice, and one
        /// switch cannot hold both as separate cases.
        /// </summary>
        PLC_CANOPEN = PLC_ASFEN02,
        PLC_ETHERNET2 = 6,
        PLC_ASFEN02 = 5,
        // used by the network topology (094)
        PLC_DEVICENET = 7,
        // used by the network topology designer (093)
        Port_6
    }

    /// <summary>
    /// PortType
    /// </summary>
    public enum PortType
    {
        /// <summary>
        /// Explicit values 0 to 2 put IN_OUT between IN and OUT, and IN, being 0, is
        /// default(PortType).
        /// </summary>
        IN = 0,
        IN_OUT = 1,
        OUT = 2
    }
}
