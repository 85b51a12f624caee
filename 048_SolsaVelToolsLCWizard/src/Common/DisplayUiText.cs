/*
 * Lists UI captions. Members whose Display attribute sets ResourceType resolve Name through
 * Resource_language for the current culture, while the rest show their Name string as written.
 */
namespace SolsaVel.Tools.LCWizard.Common
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Displays name of interface instance
    /// </summary>
    public enum DisplayUiText
    {
        /// <summary>
        /// AS02LC and UnknownDevice carry literal names with no ResourceType, so "AS02LC-A" and
        /// "Unknown Device" appear the same in every language.
        /// </summary>
        [Display(Name = "AS02LC-A")]
        AS02LC,

        [Display(Name = "Unknown Device")]
        UnknownDevice,

        /// <summary>
        /// From here on each Name is the nameof of a Resource_language property, so renaming that
        /// property without updating this key fails to compile.
        /// </summary>
        [Display(Name = nameof(Resource_language.ParameterSetting), ResourceType = typeof(Resource_language))]
        ParameterSetting,

        [Display(Name = nameof(Resource_language.Calibration), ResourceType = typeof(Resource_language))]
        Calibration,

        [Display(Name = nameof(Resource_language.Monitor), ResourceType = typeof(Resource_language))]
        Monitor,

        [Display(Name = nameof(Resource_language.Channel), ResourceType = typeof(Resource_language))]
        Channel,

        [Display(Name = nameof(Resource_language.AlarmSetting), ResourceType = typeof(Resource_language))]
        AlarmSetting,

        [Display(Name = nameof(Resource_language.Connect), ResourceType = typeof(Resource_language))]
        Connect,

        [Display(Name = nameof(Resource_language.Disconnect), ResourceType = typeof(Resource_language))]
        Disconnect,

        [Display(Name = nameof(Resource_language.Online), ResourceType = typeof(Resource_language))]
        Online,

        [Display(Name = nameof(Resource_language.Offline), ResourceType = typeof(Resource_language))]
        Offline,

        /// <summary>
        /// Channel1 and Channel2 have their own keys, separate from Channel, so their texts are set
        /// separately in the resources.
        /// </summary>
        [Display(Name = nameof(Resource_language.Channel1), ResourceType = typeof(Resource_language))]
        Channel1,

        [Display(Name = nameof(Resource_language.Channel2), ResourceType = typeof(Resource_language))]
        Channel2,

        [Display(Name = nameof(Resource_language.PreviousStep), ResourceType = typeof(Resource_language))]
        PreviousStep,

        [Display(Name = nameof(Resource_language.NextStep), ResourceType = typeof(Resource_language))]
        NextStep,

        [Display(Name = nameof(Resource_language.CancelStep), ResourceType = typeof(Resource_language))]
        CancelStep,

        /// <summary>
        /// Values are implicit in declaration order, so FinishStep is 16; inserting a member above
        /// it shifts every later value.
        /// </summary>
        [Display(Name = nameof(Resource_language.FinishStep), ResourceType = typeof(Resource_language))]
        FinishStep,
    }
}
