using PelreLin.DranoVel.UIFramework.Globalization;
using System.ComponentModel;

namespace PelreLin.DranoVel.Product.Function
{
    /// <summary>
    /// Which part of the tool a transmission comes from. UnKnown is 0, the default value.
    /// </summary>
    public enum SourceId
    {
        UnKnown,
        Device,
        Communication,
        Oscilloscope,
        ParameterSetting,
        Programming,
        SystemErrorInfo,
        HardwareConfig,
        Motion,
        Self,
        Project,
        // added for 117 (motion controller)
        Networking,
        // added for 123 (PLC: system info such as the average scan time, memory/debug-mode changes)
        System,
        Memory,
        // used by the PLC devices (123): a change made by the user
        ModifyByUserOperation
    }

    /// <summary>
    /// A node in a tree of transfer items. Children are reached by index, from 0 to ChildItemCount
    /// minus 1.
    /// </summary>
    public interface ITransmissionStatus : INotifyPropertyChanged
    {
        string Name { get; set; }

        ProgressStatus ProgressStatus { get; set; }

        ResultStatus ResultStatus { get; set; }

        int ChildItemCount { get; }

        ITransmissionStatus GetTransChildItem(int index);

        CheckStatus CheckStatus { get; set; }

        bool IsEnabled { get; set; }

        string Description { get; set; }
    }

    /// <summary>
    /// None is -1, so the default value 0 is Begin, not None.
    /// </summary>
    public enum ProgressStatus
    {
        Begin = 0,
        Running = 1,
        Aborted = 2,
        Completed = 3,
        None = -1,
        // used by the PLC parameter setting (123)
        Block = 4
    }

    /// <summary>
    /// Failure is 0 and the default value. An unset result reads as Failure unless set to None.
    /// </summary>
    public enum ResultStatus
    {
        [LanguageKey("BOP_FAILED")]
        Failure = 0,

        [LanguageKey("BOP_SUCCESSFUL")]
        Success = 1,

        /// <summary>
        /// None has no LanguageKey, so it has no localised text.
        /// </summary>
        None = -1,
        // used by the PLC hardware communication (123)
        Processing = 2
    }

    /// <summary>
    /// Per-item upload state. It mirrors DownloadStatus but has no None member.
    /// </summary>
    public enum UploadStatus
    {
        [LanguageKey("COM_UPLOAD_READY_FOR_UPLOAD")]
        ReadyForUpload,

        [LanguageKey("COM_UPLOAD_UPLOADING")]
        Uploading,

        [LanguageKey("COM_UPLOAD_SUCCESS")]
        Success,

        [LanguageKey("COM_UPLOAD_FAILURE")]
        Failure,

        [LanguageKey("COM_UPLOAD_NOT_AVAILABLE")]
        NotAvailable,

        [LanguageKey("COM_UPLOAD_PERCENT")]
        Percent,

        [LanguageKey("BOP_Warning")]
        Warning,
        [LanguageKey("")]
        None,
        // used by the PLC parameter setting (123)
        Last
    }
}
