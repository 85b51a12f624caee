using static SolsaVel.Common.Utility.Extension.EnumExtension;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Card codes run consecutively from 2000101; None is 0, and each keyword repeats the Display
    /// text.
    /// </summary>
    public enum FunctionCardSlotType
    {
        None = 0x0000,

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
    }
}
