/*
 * Names general environment settings; most have a display name taken from a UserInterface resource
 * key.
 */
using SolsaVel.Define.Language;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    public enum EnvironmentSettingGeneralInfo
    {
        [Display(Name = nameof(UserInterface.AlwaysPromptConfirmation), ResourceType = typeof(UserInterface))]
        PROMPT_CONFIRMATION_WHEN_DELETING_MODULE = 0,

        [Display(Name = nameof(UserInterface.UsingLastFormPosition), ResourceType = typeof(UserInterface))]
        USING_LAST_FORM_POSITION,

        [Display(Name = nameof(UserInterface.ThemeStyle), ResourceType = typeof(UserInterface))]
        THEME_STYLE,

        // The rows of the environment settings' General page (014) and the settings the views read.
        [Display(Name = nameof(UserInterface.AlwaysPromptConfirmation), ResourceType = typeof(UserInterface))]
        EnablePromptConfirmation = 3,

        /// <summary>
        /// Values 3 to 5 reuse the display keys of 0 to 2 in pairs, so each pair shows the same
        /// label while staying distinct values.
        /// </summary>
        [Display(Name = nameof(UserInterface.UsingLastFormPosition), ResourceType = typeof(UserInterface))]
        EnableLastFormPosition = 4,

        [Display(Name = nameof(UserInterface.ThemeStyle), ResourceType = typeof(UserInterface))]
        Skin = 5,

        /// <summary>
        /// DisplayMode (6) and NeedToAttachmentFileWhenSaving (7) have no Display attribute, so
        /// they have no localized name.
        /// </summary>
        DisplayMode = 6,

        NeedToAttachmentFileWhenSaving = 7,
    }
}
