/*
 * Enumerates function card slot kinds. The first named cards sit at 2000101 to 2000108, each with
 * identical display name and keyword. Further kinds follow in explicit blocks, and None alone is
 * zero.
 */
using static SolsaVel.Common.Utility.Extension.EnumExtension;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    public enum FunctionCardSlotType
    {
        None = 0x0000,

        /// <summary>
        /// The display text and keyword replace the member's underscore with a hyphen, e.g. AS_F232
        /// becomes AS-F232.
        /// </summary>
        [Display(Name = "AS-F232"), PrimaryKeywordAttribute("AS-F232")]
        AS_F232 = 2000101,

        [Display(Name = "AS-F422"), PrimaryKeywordAttribute("AS-F422")]
        AS_F422 = 2000102,

        [Display(Name = "AS-F485"), PrimaryKeywordAttribute("AS-F485")]
        AS_F485 = 2000103,

        [Display(Name = "AS-F2AD"), PrimaryKeywordAttribute("AS-F2AD")]
        AS_F2AD = 2000104,

        [Display(Name = "AS-F2DA"), PrimaryKeywordAttribute("AS-F2DA")]
        AS_F2DA = 2000105,

        [Display(Name = "AS-FCOPM"), PrimaryKeywordAttribute("AS-FCOPM")]
        AS_FCOPM = 2000106,

        [Display(Name = "AS-FEN02"), PrimaryKeywordAttribute("AS-FEN02")]
        AS_FEN02 = 2000107,

        [Display(Name = "AS-FPFN02"), PrimaryKeywordAttribute("AS-FPFN02")]
        AS_FPFN02 = 2000108,
        // Members that the network device model names.
        AS00COP_M = 2000109,
        /// <summary>
        /// This block counts on from 2000109 to Unknown at 2000123, leaving 2000124 to 2000199
        /// unassigned.
        /// </summary>
        AsFCM01 = 2000110,
        AsFCM02 = 2000111,
        AsFCM03 = 2000112,
        AsFCM04 = 2000113,
        AsFCOM = 2000114,
        AsFMD21 = 2000115,
        DSub15Pin_09166 = 2000116,
        NoAssigned = 2000117,
        NoExtensionCard = 2000118,
        Slot0_AS300_RTU1 = 2000119,
        Slot8_Modbus1 = 2000120,
        Slot8_Modbus2 = 2000121,
        Slot8_Modbus35 = 2000122,
        Unknown = 2000123,
        // Members that the network model (036) names.
        ASDM22 = 2000200,
        /// <summary>
        /// ASDM22 restarts at 2000200. The implicit members after RTU17 (2000204) run from 2000205
        /// to PortNoExist at 2000212.
        /// </summary>
        DVPISOC2_A = 2000201,
        DatabaseFunctionCard = 2000202,
        FC_AS_FFTP01 = 2000203,
        RTU17 = 2000204,
        // Members that the AS device view (006) names.
        CanBusAndSynchronous,
        CpuCanPort,
        /// <summary>
        /// None (0), NoAssigned (2000117), Empty (2000207) and EmptySlot (2000208) are separate
        /// values.
        /// </summary>
        Empty,
        EmptySlot,
        Ethernet,
        EthernetPort,
        MrmRtu,
        PortNoExist,
    }
}
