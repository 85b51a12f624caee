/*
 * Enumerates module kinds, with values from 0 up to 136. The first twelve members carry a keyword
 * and a localized display name, read from the UserInterface resource class through a nameof key;
 * every later member has neither. Values mix implicit runs with explicit blocks, so where a member
 * is inserted decides the numbers of the implicit members after it.
 */
using SolsaVel.Define.Language;
using static SolsaVel.Common.Utility.Extension.EnumExtension;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    public enum DetailModuleType
    {
        /// <summary>
        /// nameof ties each display key to an existing UserInterface property at compile time.
        /// Renaming that property without updating this line fails the build.
        /// </summary>
        [Display(Name = nameof(UserInterface.Unknown), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("Unknown")]
        Unknown = 0,

        [Display(Name = nameof(UserInterface.CPU), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("CPU")]
        CPU,

        /// <summary>
        /// The keyword need not match the member name: Power keys as PWR.
        /// </summary>
        [Display(Name = nameof(UserInterface.PWR), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("PWR")]
        Power,

        [Display(Name = nameof(UserInterface.DIO), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("DIO")]
        DIO,

        [Display(Name = nameof(UserInterface.AIO), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("AIO")]
        AIO,

        [Display(Name = nameof(UserInterface.NIO), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("NIO")]
        NIO,

        [Display(Name = nameof(UserInterface.MIO), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("MIO")]
        MIO,

        [Display(Name = nameof(UserInterface.PIO), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("PIO")]
        PIO,

        [Display(Name = nameof(UserInterface.COMM_CARD), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("COMM_CARD")]
        COMM_CARD,

        [Display(Name = nameof(UserInterface.TIO), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("TIO")]
        TIO,

        [Display(Name = nameof(UserInterface.EBD), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("EBD")]
        EBD,

        [Display(Name = nameof(UserInterface.MBD), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("MBD")]
        MBD,

        // Combined module of a CPU and its I/O (a dotted ProdFuncName), reported CPU first or I/O first.
        NIO7CPU,
        /// <summary>
        /// NIO7CPU through IO_12Din_4Door_Ext count on implicitly from MBD (11), taking 12 to 17.
        /// </summary>
        NIO7,
        BspecCdp021,
        MBD_XD,
        MBD_Network,
        IO_12Din_4Door_Ext,
        // Members that the network device model names.
        AH_DidiCpu = 18,
        /// <summary>
        /// The explicit block starts at AH_DidiCpu = 18, right after the implicit 17, and runs
        /// without gaps to Type_C = 57. A member inserted into the run above would push
        /// IO_12Din_4Door_Ext onto 18, giving two names one value.
        /// </summary>
        AH_DidiIo = 19,
        AH_HMI = 20,
        AH_LocalIo = 21,
        AH_Unknown = 22,
        AI = 23,
        AOModeless = 24,
        APulse = 25,
        AS = 26,
        AX = 27,
        AX_Tx = 28,
        BaseBoard = 29,
        BuiltinExtendModuleType = 30,
        CardModuleType = 31,
        DC = 32,
        DI = 33,
        ES_Module = 34,
        EtherCAT = 35,
        EtherCATGroupSlave = 36,
        EtherCATGroupSlaveFunctionCard = 37,
        ExpansionCardIOModule = 38,
        ExpansionModule = 39,
        F_Card = 40,
        Grouping = 41,
        MCT = 42,
        MODULE_AXIA_EH4 = 43,
        MODULE_AXIS_EH3 = 44,
        MODULE_AXIS_EIP = 45,
        MainModule = 46,
        MotionModule = 47,
        PowerModule = 48,
        RTU = 49,
        RemoteModule = 50,
        SC = 51,
        Safety_controller = 52,
        Servo_Motor_Driver = 53,
        Stepper_Motor_Driver = 54,
        Type_A = 55,
        Type_B = 56,
        Type_C = 57,
        // Members that the network model (036) names.
        AS300_MD_Compact = 58,
        /// <summary>
        /// AS300_MD_Compact takes 58, and the explicit values run on to WirelessCommModule = 83.
        /// </summary>
        AS_00_UNKNOWN = 59,
        Ahp51Com_Module = 60,
        AsCp = 61,
        BUS_MODULE = 62,
        CPURACK = 63,
        CommunicationModule = 64,
        DLHW = 65,
        EXPRACK = 66,
        EtherNetIP_AIO = 67,
        EtherNetIP_PowerSupply = 68,
        Grouped = 69,
        IFD = 70,
        IO = 71,
        MasterControl = 72,
        NClink = 73,
        Others = 74,
        PLC_DEVICE_Powerrack = 75,
        PLC_Module_Module = 76,
        PLC_Module_Network = 77,
        PLC_Module_Other_Module = 78,
        PowerNode = 79,
        Redundant = 80,
        Repeater = 81,
        SlaveCommunicationModule = 82,
        WirelessCommModule = 83,
        // Members that the device views (007) name.
        AH90,
        /// <summary>
        /// Every member from AH90 on is implicit: AH90 is 84, AH_Power is 85, and so on up to
        /// RCDevice at 136.
        /// </summary>
        AH_Power,
        AS300RemoteIO,
        AS328,
        AsmNetworkModule,
        AsmNetworkScanner,
        CPUModule,
        DigitalInput,
        // Members that the AH device view (005) names.
        None,
        // Members that the AS device view (006) names.
        As00FFTP01,
        /// <summary>
        /// Unknown (0), AH_Unknown (22) and None (92) are three separate values, so a check against
        /// one doesn't match the others.
        /// </summary>
        ExtensionModule_PowerSupply,
        FunctionCard,
        HighSpeedCpu,
        InternalBrandModule,
        PowerCpu,
        // Members that the AS project tree (017) names.
        MixNone,
        PowerOnlyNone,
        ExtensionModuleLeft,
        // Members that the AH device view (005) names.
        AHBP_01,
        /// <summary>
        /// AHBP_01 takes 102, so this run keeps counting after ExtensionModuleLeft (101).
        /// </summary>
        AhMotionPower,
        AhNetworkInterface,
        AhSubMain,
        ArithmeticModule,
        CPU_Main_Module,
        CPU_Main_Module_Redundancy,
        CPU_Module,
        CardSlot,
        Couple,
        DI_Module,
        DiModule,
        DiModuleArray,
        DioModule,
        DioModuleArray,
        DoModule,
        DoModuleArray,
        IOExpansion,
        MachinePDPMaster,
        MailBox,
        Rack,
        RedundantModule,
        SpecializedBackplane,
        StandardBackplane,
        // Members that the AH project tree (016) names.
        MPU,
        /// <summary>
        /// MPU is 126, MC is 127 and G1Counter is 128.
        /// </summary>
        MC,
        G1Counter,
        // Named by the configurator (209 HWCONFIG).
        ExternalDevice,
        // Members that the station rules (157) name.
        AS_BlankDevice,
        /// <summary>
        /// ExternalDevice is 129 and AS_BlankDevice is 130; RCDevice ends the enum at 136.
        /// </summary>
        HIGH_SPEED_RACK,
        REDUNDANT_HIGH_SPEED_RACK,
        EXTENSION_RACK,
        NioModule16Points,
        PhysicalSlot16Points,
        // A controller's main module (089 ModuleRemoteNetwork), whose description file the axis loader (052) reads here.
        RCDevice,
    }
}
