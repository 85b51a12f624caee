/*
 * Enumerates device series and models. Only the first ten members, AS_Series through Empty, carry
 * a display name and a keyword, and both are the same literal text. The rest are plain values
 * whose numbering alternates between implicit runs and explicit blocks, so each run's values
 * depend on the members above it.
 */
using static SolsaVel.Common.Utility.Extension.EnumExtension;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    public enum DeviceType
    {
        /// <summary>
        /// The display text doubles as the keyword, so editing one without the other makes them
        /// differ.
        /// </summary>
        [Display(Name = "AS Series"), PrimaryKeywordAttribute("AS Series")]
        AS_Series = 0,

        [Display(Name = "AH Series"), PrimaryKeywordAttribute("AH Series")]
        AH_Series = 1,

        [Display(Name = "Standard ModbusTCP Device"), PrimaryKeywordAttribute("Standard ModbusTCP Device")]
        Standard_ModbusTCP = 2,

        [Display(Name = "DVP ES2/EX2/SA2/SX2"), PrimaryKeywordAttribute("DVP ES2/EX2/SA2/SX2")]
        DVP_ES2_EX2,

        [Display(Name = "DVP EH3/SV2/SE"), PrimaryKeywordAttribute("DVP EH3/SV2/SE")]
        DVP_EH3_SV2_SE,

        [Display(Name = "IFD Series"), PrimaryKeywordAttribute("IFD Series")]
        IFD_Series,

        [Display(Name = "DVP 15MC/50MC Series"), PrimaryKeywordAttribute("DVP 15MC/50MC Series")]
        DVP_MC_Series,

        [Display(Name = "DVP-ES3 Series"), PrimaryKeywordAttribute("DVP-ES3 Series")]
        DVP_ES3_Series,

        [Display(Name = "Others"), PrimaryKeywordAttribute("Others")]
        Others,

        [Display(Name = "Empty"), PrimaryKeywordAttribute("Empty")]
        Empty,

        // The series of the older project files and description files that the converters and
        // the description database name.
        AS,
        /// <summary>
        /// AS is 10 and AH is 11, separate from AS_Series (0) and AH_Series (1). The run ends with
        /// Unknown at 22, just before the explicit ACS500 = 23.
        /// </summary>
        AH,
        DVP,
        DVP2,
        DVP4,
        DVP8,
        DVP12,
        DVP14,
        DVP15,
        DVP16,
        DVP24,
        Unsupported,
        Unknown,
        // Members that the network device model names.
        ACS500 = 23,
        AH500 = 24,
        AHCPU560 = 25,
        AHCPU5x0 = 26,
        AHCPU5x1 = 27,
        AS300 = 28,
        CANopenMasterSlave20 = 29,
        EtherCAT_Slave = 30,
        L2DNPSLAVE = 31,
        /// <summary>
        /// Value 32 is skipped: L2DNPSLAVE is 31 and Null is 33.
        /// </summary>
        Null = 33,
        Unknown2 = 34,
        Variable = 35,
        /// <summary>
        /// Numbering is implicit again from Variable (35): Local is 36, None is 42 and x4MK4 is 59,
        /// leaving 60 to 99 free below AH100.
        /// </summary>
        Local,
        Remote_Device,
        Plc,
        FieldBus,
        TextDisplay,
        ObledexRTU,
        None,
        AhFunctionCardBox,
        A1FunctionCardBox,
        A2FunctionCardBox,
        X2FunctionCardBox,
        // CPU models that the project converter (042) loads and saves the hardware files of.
        AS300RTU_RS,
        AH500PDMC,
        AH500EthernetIP,
        AH503,
        AH504,
        AH505,
        AH510,
        AH510ModbusTCP,
        AH03SP,
        AHemc,
        AHDVPLCType,
        ASDVPLCType,
        x4MK4,
        // Members that the network model (036) names.
        AH100 = 100,
        AH300 = 101,
        AHNetworkModule = 102,
        As00Scm = 103,
        EtherNetIpRemoteModule = 104,
        ModbusSlave = 105,
        PRODUCT = 106,
        EIP_Scanner,
        // Members that the configurator (209) names.
        AH_CPU,
        /// <summary>
        /// EIP_Scanner counts on from PRODUCT (106) as 107, so AH_CPU is 108 and SummitMaster ends
        /// the enum at 117. Other (116) is a different value from Others (8).
        /// </summary>
        AS_CPU,
        AXC,
        AhPlc,
        IFD,
        MainController,
        MotionAxc,
        MotionPre,
        Other,
        SummitMaster,
    }
}
