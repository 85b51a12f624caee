using static SolsaVel.Common.Utility.Extension.EnumExtension;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// The keywords match the member names; values number from 0 by position.
    /// </summary>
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
    }
}
