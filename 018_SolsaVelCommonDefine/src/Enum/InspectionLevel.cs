/*
 * Two inspection levels, NoCheck (0, the default) and TypeCompatible (1), each with a localized
 * display name but no keyword attribute.
 */
using SolsaVel.Define.Language;
using static SolsaVel.Common.Utility.Extension.EnumExtension;
using System.ComponentModel.DataAnnotations;


namespace SolsaVel.Define.Enum
{
    public enum InspectionLevel
    {
        [Display(Name = nameof(UserInterface.NoCheck), ResourceType = typeof(UserInterface))]
        NoCheck= 0,

        [Display(Name = nameof(UserInterface.TypeCompatible), ResourceType = typeof(UserInterface))]
        TypeCompatible = 1,
    }
}
