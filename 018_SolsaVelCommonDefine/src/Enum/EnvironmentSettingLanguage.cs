/*
 * Maps each UI language to a localized display name and, as its keyword, a .NET culture name:
 * en-US, zh-TW and zh-CN.
 */
using SolsaVel.Define.Language;
using static SolsaVel.Common.Utility.Extension.EnumExtension;
using System.ComponentModel.DataAnnotations;


namespace SolsaVel.Define.Enum
{
    public enum EnvironmentSettingLanguage
    {
        /// <summary>
        /// English is 0, the enum's default value.
        /// </summary>
        [Display(Name = nameof(UserInterface.English), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("en-US")]
        English= 0,

        [Display(Name = nameof(UserInterface.ChineseTraditional), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("zh-TW")]
        ChineseTraditional = 1,

        [Display(Name = nameof(UserInterface.ChineseSimplified), ResourceType = typeof(UserInterface)), PrimaryKeywordAttribute("zh-CN")]
        ChineseSimplified = 2,
    }
}
