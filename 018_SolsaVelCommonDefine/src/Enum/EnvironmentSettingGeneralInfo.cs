using SolsaVel.Define.Language;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Labels come from the UserInterface resources, so they follow the current language.
    /// </summary>
    public enum EnvironmentSettingGeneralInfo
    {
        [Display(Name = nameof(UserInterface.AlwaysPromptConfirmation), ResourceType = typeof(UserInterface))]
        PROMPT_CONFIRMATION_WHEN_DELETING_MODULE = 0,

        [Display(Name = nameof(UserInterface.UsingLastFormPosition), ResourceType = typeof(UserInterface))]
        USING_LAST_FORM_POSITION,

        [Display(Name = nameof(UserInterface.ThemeStyle), ResourceType = typeof(UserInterface))]
        THEME_STYLE
    }
}
