/*
 * Lists theme styles. Dark and Light carry a localized display name and a literal theme name as
 * keyword, while Purple (2) has neither attribute. Dark is 0, the default value.
 */
using SolsaVel.Define.Language;
using static SolsaVel.Common.Utility.Extension.EnumExtension;
using System.ComponentModel.DataAnnotations;


namespace SolsaVel.Define.Enum
{
    public enum EnvironmentSettingThemeStyle
    {
        [Display(Name = nameof(UserInterface.ThemeStyleDark), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("Visual Studio 2013 Dark")]
        Dark = 0,

        [Display(Name = nameof(UserInterface.ThemeStyleLight), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("Visual Studio 2013 Blue")]
        Light = 1,
        // The theme of the EtherCAT adapter's (010) wait overlay.
        Purple = 2,
    }
}
