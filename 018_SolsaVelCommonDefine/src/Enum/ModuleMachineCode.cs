/*
 * Maps module models to machine codes. Where a keyword is present, it is the code written as four
 * uppercase hex digits, so AS02LC = 0x320 keys as 0320. Members without a keyword take their
 * values implicitly or from a decimal literal.
 */
using static SolsaVel.Common.Utility.Extension.EnumExtension;

namespace SolsaVel.Define.Enum
{
    public enum ModuleMachineCode : int
    {
        [PrimaryKeywordAttribute("0320")]
        AS02LC = 0x320,
        [PrimaryKeywordAttribute("0401")]
        AS00SCM = 0x0401,

        [PrimaryKeywordAttribute("5881")]
        AH10EN = 0x5881,
        [PrimaryKeywordAttribute("5882")]
        AH15EN = 0x5882,
        [PrimaryKeywordAttribute("5841")]
        AH10SCM = 0x5841,
        [PrimaryKeywordAttribute("5842")]
        AH15SCM = 0x5842,
        [PrimaryKeywordAttribute("60C3")]
        AH10EMC = 0x60C3,
        [PrimaryKeywordAttribute("60C4")]
        AH08EMC = 0x60C4,
        [PrimaryKeywordAttribute("60C5")]
        AH20EMC = 0x60C5,
        [PrimaryKeywordAttribute("E000")]
        AHCPU530RS2 = 0xE000,
        [PrimaryKeywordAttribute("E001")]
        AHCPU530EN = 0xE001,
        [PrimaryKeywordAttribute("E002")]
        AHCPU520RS2 = 0xE002,
        [PrimaryKeywordAttribute("E003")]
        AHCPU520EN = 0xE003,
        [PrimaryKeywordAttribute("E004")]
        AHCPU510RS2 = 0xE004,
        [PrimaryKeywordAttribute("E005")]
        AHCPU510EN = 0xE005,
        [PrimaryKeywordAttribute("E006")]
        AHCPU500RS2 = 0xE006,
        [PrimaryKeywordAttribute("E007")]
        AHCPU500EN = 0xE007,
        // Members that the network device model names.
        another_auxiliary_card = 57352,
        /// <summary>
        /// another_auxiliary_card (57352) and auxiliary_card (57353) are 0xE008 and 0xE009, right
        /// after AHCPU500EN (0xE007), and carry no keyword.
        /// </summary>
        auxiliary_card = 57353,
        // Members that the device views (007) name; their codes are this tree's own.
        [PrimaryKeywordAttribute("0321")]
        AS04MC = 0x0321,
        [PrimaryKeywordAttribute("0322")]
        AS02MTCL = 0x0322,
        // Members that the AH device view (005) names.
        USB,
        /// <summary>
        /// USB counts on from AS02MTCL (0x322), taking 0x323 (803), and the members after it run to
        /// AH10SCM2_NO_EXT at 808. A new explicit code between 803 and 808 would share a value with
        /// one of them.
        /// </summary>
        Ethernet,
        M9_AHU06_MX_MODEL,
        D6_AHU08_DNET0202_MOTION_MODEL,
        // Members that the AH project tree (016) names.
        AH10SCMD_E_NO_EXT,
        AH10SCM2_NO_EXT,
    }
}
