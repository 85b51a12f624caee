/*
 * Each member's keyword is its own name. ALL's display key is the literal string SeclectVersion on
 * UserInterface, not a nameof reference, so the compiler doesn't check it.
 */
using static SolsaVel.Common.Utility.Extension.EnumExtension;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    public enum IoddVersion
    {
        [Display(Name = "SeclectVersion", ResourceType = typeof(Language.UserInterface))]
        [PrimaryKeywordAttribute("ALL")]
        ALL = 0x00,
        [Display(Name = "V10")]
        [PrimaryKeywordAttribute("V10")]
        V10 = 0x10,
        [Display(Name = "V11")]
        [PrimaryKeywordAttribute("V11")]
        V11 = 0x11,
    }
}
