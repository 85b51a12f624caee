namespace PelreLin.DranoVel.ProjectFile.Latest
{
    // The kinds that the project files store by name. Where a part above has an enum of the same
    // name that it converts these to, the members follow it in the same order.

    public enum ProductClassCode : byte
    {
        Plc = 1,
        Tc = 2,
        Solradex = 3,
        Hmi = 4,
        Tp = 5,
        Vfd = 6,
        Dpq = 7,
        Ies = 8,
        Dmv = 9,
        Gmc = 10,
        Dpm = 11,
        Pac = 12,
        Unknown = 255,
        ES_MASTER = 13,
        EX_MASTER = 14,
        RACK = 15,
        REMOTE_MASTER = 16,
        NON_CONTROLLER = 17,
        ADMIXTURE_MODULE = 18,
        SethEMDREntry = 19,
        Controller,
        DCP,
        // used by the network topology (094)
        CommCard,
        DCMotor,
        HMI_PLC,
        AIOT,
        ASDB,
        Servo,
        // used by the data exchange tables (084): classes of the slave devices
        CANopen, DVP_SERIES, IndustryMaintenanceData, SlaveStandard, NON_SPECIFIC_PRODUCT_CLASS, SA100,
        // used by the network topology designer (093)
        Coupler, MasterModel, TSLP, ASDA_A3, EtherCatSlave, MMC, RTU, QUAMEVIK, UPS, BA, SC, ServoDrive, Uncheckable, Gateway, FieldbusCoupler,
        // used by 119 (network configuration)
        MMS, Motor, NotDeviceProduct
    }

    public enum HWProductFunction
    {
        CPU,
        DIO,
        AIO,
        NIO,
        MIO,
        PIO,
        TIO,
        RIO,
        MBD,
        EBD,
        PMBD,
        PWR,
        MIO_CPU,
        Comm_Card,
        ACServoDrive,
        Inverter,
        Unknown,
        DIGITAL_IO_UNIT,
        ANALOG_IO_UNIT,
        NETWORK,
        POSITION,
        POWER_SUPPLY,
        SPEC_SRDT,
        General_Input,
        Pul_DirectionInput,
        General_Output,
        Pul_DirectionOutput,
        AX,
        DX,
        TXany,
        AXIS,
        PW,
        None,
        ApplicationIO,
        Project,
        VFD_M,
        VFD_CARD,
        VFD_BLANK_CARD,
        DI,
        DO,
        AI,
        AO,
        DXA,
        AXA,
        NWC,
        NWC_Q,
        GW,
        FC,
        FUNCTION_CARD,
        GroupCard,
        TP,
        ControlModule,
        DUMMY,
        Master,
        Master_Remote,
        REMOTE_MASTER,
        HWFUNC_ADAPTER,
        TERMINAL,
        GET_RECIPE,
        SET_RECIPE,
        TYPE_I_LOCAL_IO,
        TYPE_I_S_STATION_OR_DELTA_REMOTE_IO,
        POWER,
        RemoteSlave,
        RemoteMaster,
        NOT_ASSIGNED,
        SAFETY_COUPLER,
        ModuleSlot,
        DummyModule,
        CPUMCKS,
        PA,
        ModbusTCP_COUPLER,
        Empty,
        Communication,
        CPUNoMC,
        RCDevice,
        PWR_Extend,
        ORIG_RemoteSlaveCompact,
        SCM,
        Controller,
        VC_VM32_TG,
        CleanSlot,
        // used by the network topology (094)
        RTU,
        // used by the PLC device (123)
        CommunicationController, MainCPU, PLC, SUPPORT_ECP_01,
        // used by the PLC device (123)
        Tmp,
        Delta_Ethercat_Slave,
        TypeMotionControllerBase,
        MainSCM,
        // used by the PLC parameter setting (123)
        General, Normal, All,
        // used by the PLC devices (123) module types
        AS, PLC_Unit,
        // used by the PLC parameter SCM helper (123)
        SafetyControl,
        // used by the data exchange tables (084): bus coupler module of a remote rack
        BCM,
        // used by the network topology designer (093)
        EIP, Slave, SingleStationCommunicationProcessor, DeltaCPUEIPMaster,
        // used by 119 (network configuration)
        Motor,
        // used by 119 (network configuration): an RTU that is a gateway
        RTUGateway
    }

    public enum DUMMY_MODULE_TYPE
    {
        ADD_POWER_ICON = 0,
        ADD_MODULE_ICON,
        ADD_RACK_ICON,
        NOT_DUMMY,
        NONE,
        ES_MASTER,
        EX_MASTER,
        INTERVAL,
        SEPARATOR,
        DUMMY_LEFT,
        DUMMY_RIGHT,
        DUMMY_INNER,
        EmptySlot,
        FLAT_DUMMY_END,
        Cpu,
        Leftmost_Add_Module
    }

    public enum CfgFieldbusType
    {
        CANOpen = 0x00,
        EIP = 0x01,
        DeviceNet = 0x02,
        UnKnown = 0x03,
        NOTSUPPORT = 0x04
    }

    public enum FieldbusType
    {
        CANopen,
        DeviceNet,
        DmcNet,
        EtherCAT,
        EtherNetIP,
        Modbus,
        ModbusTcp,
        ProfiBus,
        Profinet,
        SensorNetwork,
        UnKnown,
        NONE,
        Local,
        BACnetRoute,
        RES,
        SIL,
        Tableview,
        DLink,
        // used by the network topology (094)
        EIP_Client,
        CC_Link,
        Ethernet,
        RS485,
        ProfibusDP_Master,
        InterBus,
        Ethernet_Standard,
        // fieldbus roles a VFD communication card supports (163)
        Master,
        EtherNetIP_Client,
        MODBUS_RTU_MASTER1,
        BACnet_Client,
        // used by the PLC device (123)
        ETHERNETIP_ADAPTER,
        DVP,
        AS_Remote_RTU,
        // used by the PLC parameter setting (123)
        Network,
        // used by the network topology designer (093)
        TextFieldbus, FieldBus0, CANopenSDO, Mdlncu, CANOpen_Communication, ASCII, UpperLevelModbus, TCPIP, StnSlave, COM2, PN, FieldBus4, DeltaI, CommCard, Tag, SCM, RTU, RS485Modbus, ModbusTCPScanner, ModbusRtu, MP2200NetworkSlave, MP2200NetworkMaster, MC, HSSync, FieldbusEncoder, EtherNetIPScanner, DeviceNetSlave, DeviceNetMaster, DeltaMMC, CoreMcLink, CoE, COM,
        // used by 119 (network configuration)
        AS00COM, CPU, Common, EIPMaster, ETHERCAT_RTU, ModbusSerial, ModbusTCPMaster, Modbus_Master, RTUMaster,
        // used by the network topology designer (093): its ports are not drawn
        EthernetC
    }

    public enum InterfaceType
    {
        COM,
        Ethernet,
        MII,
        USB,
        CAN,
        FunctionCardSlot,
        IO_Link
    }

    public enum ConnectorInterfaceType
    {
        ETHERNET = 0,
        SERIAL_PORT = 1,
        COMMGR = 2,
        // added for 117 (motion controller)
        DNET
    }

    public enum ProtocolType
    {
        Modbus_RTU,
        Modbus_ASCII,
        Modbus_TCP,
        EthernetIP,
        Custom_Protocol,
        COMMGR_RTU,
        // added for 117 (motion controller)
        ModbusRTUOverTCP
    }

    public enum ElectronicKeying
    {
        DISABLE_KEYING = 0,
        COMPATIABLE_KEYING = 1,
        EXACT_MATCH = 2
    }

    public enum Multicast
    {
        MULTICAST = 0,
        POINT_TO_POINT = 1
    }

    public enum PortSegmentStatus
    {
        IsNotPortSegment,
        IsPortSegment
    }

    public enum ConfigureDataType
    {
        Unknown,
        Byte,
        Word,
        DWord,
        LWord
    }

    public enum PlcDataTracerMode
    {
        Auto,
        Trigger,
        Sync
    }

    public enum PlcDataLoggerMode
    {
        Auto,
        Record,
        // the logger mode of the PLC data logger (123)
        Manual
    }

    public enum ChannelGroupType
    {
        Default,
        Customize,
        Standard,
        Monitor,
        MonitorScope,
        VariableScope
    }

    public enum ChannelDataType
    {
        Xy,
        Xyz
    }

    public enum DeviceChannelType
    {
        DeviceData,
        Expression,
        // A drive's own scope channel, and a channel of no device type.
        Scope,
        Undefined,
        // added for 117 (motion controller)
        Source
    }

    public enum LineType
    {
        SolidLine,
        DottedLine,
        Scatter
    }

    public enum MainWorkSheetType
    {
        Plc,
        PlcDefinition,
        Pou,
        LD,
        Global,
        GVL,
        Variable,
        EmNetworkEditor
    }

    public enum CompareOperatorType
    {
        MoreThan,
        LessThan,
        Equal,
        NotEqual,
        ClosedInterval,
        ExceptClosedInterval
    }

    public enum BitType
    {
        BOOL
    }

    public enum BitWordType
    {
        BOOL,
        WORD
    }

    public enum BitDwordType
    {
        BOOL,
        DWORD
    }

    public enum BoolStatus
    {
        ON,
        OFF,
        Rising_Edge_Triggered,
        Falling_Edge_Triggered,
        Rising_Or_Falling_Edge_Triggered
    }

    public enum OscilloscopeSamplingType
    {
        Fastest,
        UserDefine
    }

    public enum OscilloscopeCompareType
    {
        Bool,
        Value
    }

    public enum OscilloscopeCompareValueType
    {
        Word,
        DWord,
        Real,
        LWord,
        LReal,
        UINT,
        UDINT,
        ULINT,
        DINT,
        USINT,
        BYTE,
        SINT,
        INT,
        LINT,
        // the compare type the PLC oscilloscope (123) maps to a word register
        BOOL
    }

    public enum LoggerSamplingType
    {
        Timing,
        Trigger
    }

    public enum LoggerSampledMode
    {
        Stop,
        Continue
    }
}
