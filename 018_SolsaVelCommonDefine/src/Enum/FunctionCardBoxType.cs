using static SolsaVel.Common.Utility.Extension.EnumExtension;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// None has no keyword, so a keyword lookup finds nothing for it.
    /// </summary>
    public enum FunctionCardBoxType
    {
        None = 0,

        [PrimaryKeywordAttribute("TwoCardBox")]
        TwoCardBox = 1,

        [PrimaryKeywordAttribute("AS-FEN02")]
        FEN02CardBox = 2,

        [PrimaryKeywordAttribute("AS-FPFN02")]
        FPFN02CardBox = 3,
    }
}
