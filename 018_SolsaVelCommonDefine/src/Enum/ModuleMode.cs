/*
 * Lists module modes numbered 0 to 17 without gaps. The first seven, CPU through StandAlone, carry
 * a keyword equal to the member name.
 */
using static SolsaVel.Common.Utility.Extension.EnumExtension;

namespace SolsaVel.Define.Enum
{
    public enum ModuleMode
    {
        [PrimaryKeywordAttribute("CPU")]
        CPU,

        [PrimaryKeywordAttribute("Module")]
        Module,

        [PrimaryKeywordAttribute("HWRTU")]
        HWRTU,

        [PrimaryKeywordAttribute("EIPRTU")]
        EIPRTU,

        [PrimaryKeywordAttribute("FunctionCard")]
        FunctionCard,

        [PrimaryKeywordAttribute("Power")]
        Power,
        [PrimaryKeywordAttribute("StandAlone")]
        StandAlone,
        // Members that the network device model names.
        Free = 7,
        /// <summary>
        /// Free resumes explicitly at 7, right after StandAlone's implicit 6, so inserting a member
        /// among the first seven puts StandAlone on Free's value.
        /// </summary>
        GroupMaster = 8,
        MainModuleOnAH500 = 9,
        MainModuleOnAS200 = 10,
        MainModuleOnAS300Fen02 = 11,
        Master = 12,
        MasterOn300 = 13,
        MasterOrPLC = 14,
        NormalModule = 15,
        NormalModuleOnAHBasedBoard = 16,
        TypeP = 17,
    }
}
