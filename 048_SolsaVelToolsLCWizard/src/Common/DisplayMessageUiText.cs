/*
 * Lists the message texts shown to the user. Each member's Display attribute names a property of
 * Resource_Message. Because ResourceType is set, DisplayAttribute.GetName returns that property's
 * localized value rather than the key itself. Using nameof ties each key to an existing resource
 * property at compile time.
 */
namespace SolsaVel.Tools.LCWizard.Common
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Display the Messages connect with UI
    /// </summary>
    public enum DisplayMessageUiText
    {
        /// <summary>
        /// Members take implicit values in declaration order, starting at 0 here, so inserting a
        /// member renumbers every one after it.
        /// </summary>
        [Display(Name = nameof(Resource_Message.Warring), ResourceType = typeof(Resource_Message))]
        Warring,

        [Display(Name = nameof(Resource_Message.Error), ResourceType = typeof(Resource_Message))]
        Error,

        [Display(Name = nameof(Resource_Message.ErrorSendCommandMessage), ResourceType = typeof(Resource_Message))]
        ErrorSendCommandMessage,

        [Display(Name = nameof(Resource_Message.Information), ResourceType = typeof(Resource_Message))]
        Information,

        [Display(Name = nameof(Resource_Message.DownloadCommandSuccessMessage), ResourceType = typeof(Resource_Message))]
        DownloadCommandSuccessMessage,

        [Display(Name = nameof(Resource_Message.UploadCommandSuccessMessage), ResourceType = typeof(Resource_Message))]
        UploadCommandSuccessMessage,

        /// <summary>
        /// Each calibration prompt has its own key, so changing one resource text leaves the other
        /// steps' texts as they are.
        /// </summary>
        [Display(Name = nameof(Resource_Message.CalibrationProcessInfoNoLoadMessage), ResourceType = typeof(Resource_Message))]
        CalibrationProcessInfoNoLoadMessage,

        [Display(Name = nameof(Resource_Message.CalibrationProcessInfoLoadMessage), ResourceType = typeof(Resource_Message))]
        CalibrationProcessInfoLoadMessage,

        [Display(Name = nameof(Resource_Message.CalibrationProcessKeepEmpty), ResourceType = typeof(Resource_Message))]
        CalibrationProcessKeepEmpty,

        [Display(Name = nameof(Resource_Message.CalibrationProcessPutWeight), ResourceType = typeof(Resource_Message))]
        CalibrationProcessPutWeight,

        [Display(Name = nameof(Resource_Message.CalibrationProcessMakeSureStable), ResourceType = typeof(Resource_Message))]
        CalibrationProcessMakeSureStable,

        [Display(Name = nameof(Resource_Message.CalibrationProcessFinish), ResourceType = typeof(Resource_Message))]
        CalibrationProcessFinish,

        [Display(Name = nameof(Resource_Message.EnterCalibrationProcessPrompt), ResourceType = typeof(Resource_Message))]
        EnterCalibrationProcessPrompt,

        /// <summary>
        /// The wording comes from the resource file, so translating a message needs no change here;
        /// only the key name is fixed in code.
        /// </summary>
        [Display(Name = nameof(Resource_Message.NotMatchDeviceSeriesId), ResourceType = typeof(Resource_Message))]
        NotMatchDeviceSeriesId,

        [Display(Name = nameof(Resource_Message.AskUserIfUpdateAllDdfValue), ResourceType = typeof(Resource_Message))]
        AskUserIfUpdateAllDdfValue,

        /// <summary>
        /// The member name AskUserCloseCabrationEnabled differs from its resource key
        /// AskUserCloseCabrationEnable, so a search for one name does not find the other.
        /// </summary>
        [Display(Name = nameof(Resource_Message.AskUserCloseCabrationEnable), ResourceType = typeof(Resource_Message))]
        AskUserCloseCabrationEnabled,

        [Display(Name = nameof(Resource_Message.ParamNotFound), ResourceType = typeof(Resource_Message))]
        ParamNotFound,

        [Display(Name = nameof(Resource_Message.ParametersImported), ResourceType = typeof(Resource_Message))]
        ParametersImported,

        [Display(Name = nameof(Resource_Message.ParametersExported), ResourceType = typeof(Resource_Message))]
        ParametersExported,

        [Display(Name = nameof(Resource_Message.ModuleNameCannotBeMatched), ResourceType = typeof(Resource_Message))]
        ModuleNameCannotBeMatched,

        [Display(Name = nameof(Resource_Message.FileNotMatch), ResourceType = typeof(Resource_Message))]
        FileNotMatch,

        /// <summary>
        /// This is the last member. Adding a message means adding both a member and a matching
        /// Resource_Message property, or the nameof reference fails to compile.
        /// </summary>
        [Display(Name = nameof(Resource_Message.EIPDownloadMessage), ResourceType = typeof(Resource_Message))]
        EIPDownloadMessage,
    }
}
