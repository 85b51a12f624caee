/*
 * Declares the enumerations behind the scope's error reporting: a sub-type tag for exceptions and
 * three sets of message keys, one for OscilloscopeBase and one each for DataLogger and DataTracer.
 * No member has an explicit value, so each enum counts up from 0 in declaration order. The same
 * name in two enums often has different numbers.
 */
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;

namespace OscilloscopeBase.CustomizedException
{
    #region [Common Definition of Exceptions]

    /// <summary>
    /// The sub-type of exceptions.
    /// </summary>
    public enum ScopeExceptionType
    {
        /// <summary>
        /// First member, value 0, so it is the default of an unset ScopeExceptionType.
        /// </summary>
        PlainText,
        ScopeApBase,
        Scope_DataTracer,
        Scope_DataLogger
    }

    #region [.NET Multi-Language Stuffs for OscilloscopeBase]

    /// <summary>
    /// .NET multi-languages strings keys for OscilloscopeBase
    /// </summary>
    public enum ScopeBaseLangMsgKey
    {
        Msg_Connection_Error,
        /// <summary>
        /// Value 1; ExceptionCodeToLangMsgKey in the 0x4229 handler returns this key for every
        /// exception code.
        /// </summary>
        Msg_GeneralCommunicationError
    }

    #endregion [.NET Multi-Language Stuffs for OscilloscopeBase]

    #endregion


    #region [Description of Exceptions]

    #region [.NET Multi-Language Stuffs for DataLogger]

    /// <summary>
    /// .NET multi-languages strings keys for DataLogger
    /// </summary>
    public enum ScopeDLoggerLangMsgKey
    {
        /// <summary>
        /// Values run from 0 upward, so inserting a member anywhere shifts every later value; this
        /// matters to any code that stores or compares these keys as numbers.
        /// </summary>
        Msg_SymbolAndDeviceCannotEmpty,
        Msg_CannotRecognizeSymbolName,
        Msg_CannotRecognizeDeviceName,
        Msg_NotBitDevice,
        Msg_NotWordDevice,
        Msg_MaxMonitorDeviceNum,
        Msg_SamplePointsCannotExceedMax,
        Msg_SamplePeriodCannotExceedMax,
        Msg_MonitorDeviceNotConfigured,
        Msg_NotInteger,
        Msg_MustBiggerThanZero,
        Msg_ExportCurveSuccessfully,
        Msg_SaveSuccessfully,
        Msg_WriteFileError,
        Msg_ExportSampleConfigSuccessfully,
        Msg_DownloadSampleParamsSuccessfully,
        Msg_UploadSampleParamsSuccessfully,
        Msg_PLCNotConfigureSampleParams,
        Msg_ConfirmContinueRecordDataAfterUploadRecords,
        Msg_Confirmation,
        Msg_ConfirmContinueRecordDataAfterWriteDeviceDataToMemoryCard,
        Msg_WriteDeviceDataToMemoryCardSuccessfully,
        Msg_ConfirmDownloadConfigForPLCNotConfigured,
        Msg_DownloadSuccessfully,
        Msg_ConfirmUploadPLCConfigForDifferentConfigs,
        Msg_ConfirmDeletThisRecord,
        Msg_ConfirmOverwriteFilesWhenFilesExisted,
        Msg_WritingDeviceDataToMemoryCard,
        /// <summary>
        /// Msg_Connection_Error is 28 here, 27 in ScopeDTracerLangMsgKey and 0 in
        /// ScopeBaseLangMsgKey, so converting between the three enums has to go by name, not by
        /// numeric cast.
        /// </summary>
        Msg_Connection_Error,
        Msg_IspNeedsConnectToPlcFirst,
        Msg_ConfirmIfUploadRecordsWhenRecordingFinished,
        Msg_FWVersionNotSupported,
        Msg_RecordingData,
        Msg_UploadingRecordData,
        Msg_NoRecordedRecords,

        /// <summary>
        /// These keys are grouped by name prefix only; blank lines add no numeric gap, so values
        /// continue directly from the previous member.
        /// </summary>
        Msg_DownloadConf_IllegalRegister,
        Msg_DownloadConf_IncorrectByteLength,
        Msg_DownloadConf_LoggerIsRunning,
        Msg_DownloadConf_SamplePeriodOutRange,
        Msg_DownloadConf_SamplePointOutRange,
        Msg_DownloadConf_RingBufferOutRange,
        Msg_UploadConf_NoDeviceOrSampleParamsDefined,
        Msg_UploadRecord_SpecificRegiserOutRange,
        Msg_Common_InvalidDataTypeOrActType,  // Invalid data type or activity type

        Msg_0000_WriteMemoryCardFail,
        Msg_0000_NoMemoryCard,

        Msg_FieldCannotBeEmpty,

        Msg_FWNotSupportFunction,

        // Keys of the data logger program's own messages.
        MSG_AskReturnToRecordingMode,
        /// <summary>
        /// The MSG_ keys differ from the Msg_ keys only in capitalisation; they are ordinary
        /// members of the same enum and continue the same numbering.
        /// </summary>
        MSG_CFC_WritingComplete,
        MSG_CompleteDownloadingToMemoryCard,
        MSG_MachineHaveSamplingObj_YN,
        MSG_NoRecordExist,
        MSG_OptionFile_Error,
        MSG_ParamGetComplete,
        MSG_ParamNotSetYet,
        MSG_ParamNotSetYet_YN,
        MSG_ParamSetComplete,
        MSG_Recording_MaybeHaveNoRecords,
        MSG_SamplingComplete,
        MSG_SamplingPeriodCannotBeZero,
        MSG_UnsupportScopeFunction,
        MSG_Uploading,
        MSG_Warning
    }

    #endregion // End of [.NET Multi-Language Stuffs for DataLogger]

    #region [.NET Multi-Language Stuffs for DataTracer]

    /// <summary>
    /// .NET multi-languages strings keys for DataTracer
    /// </summary>
    /// <remarks>
    /// Don't display any message here in same time -- the message is triggered only when you are going to send one command which will be implemented in UI.
    /// </remarks>
    public enum ScopeDTracerLangMsgKey
    {
        /// <summary>
        /// Shares many names with ScopeDLoggerLangMsgKey, but the lists diverge after
        /// Msg_ConfirmOverwriteFilesWhenFilesExisted, where the logger has
        /// Msg_WritingDeviceDataToMemoryCard and this enum does not. Equal names therefore do not
        /// imply equal values.
        /// </summary>
        Msg_SymbolAndDeviceCannotEmpty,
        Msg_CannotRecognizeSymbolName,
        Msg_CannotRecognizeDeviceName,
        Msg_NotBitDevice,
        Msg_NotWordDevice,
        Msg_MaxMonitorDeviceNum,
        Msg_SamplePointsCannotExceedMax,
        Msg_SamplePeriodCannotExceedMax,
        Msg_MonitorDeviceNotConfigured,
        Msg_NotInteger,
        Msg_MustBiggerThanZero,
        Msg_ExportCurveSuccessfully,
        Msg_SaveSuccessfully,
        Msg_WriteFileError,
        Msg_ExportSampleConfigSuccessfully,
        Msg_DownloadSampleParamsSuccessfully,
        Msg_UploadSampleParamsSuccessfully,
        Msg_PLCNotConfigureSampleParams,
        Msg_ConfirmContinueRecordDataAfterUploadRecords,
        Msg_Confirmation,
        Msg_ConfirmContinueRecordDataAfterWriteDeviceDataToMemoryCard,
        Msg_WriteDeviceDataToMemoryCardSuccessfully,
        Msg_ConfirmDownloadConfigForPLCNotConfigured,
        Msg_DownloadSuccessfully,
        Msg_ConfirmUploadPLCConfigForDifferentConfigs,
        Msg_ConfirmDeletThisRecord,
        Msg_ConfirmOverwriteFilesWhenFilesExisted,
        Msg_Connection_Error,
        Msg_IspNeedsConnectToPlcFirst,
        Msg_FWVersionNotSupported,
        Msg_ISPSoftNotCompiled,
        Msg_CustomizedTimeCannotEmpty,

        /// <summary>
        /// These trigger-related keys, like the Msg_TriggConf_ keys below, appear only in this enum
        /// and not in the logger's.
        /// </summary>
        Msg_CannotCheckBitCondition,
        Msg_CannotCheckWordCondition,
        Msg_WaitForTriggerData,
        Msg_ReceivingTriggerData,

        Msg_DownloadConf_IllegalRegister,
        Msg_DownloadConf_IncorrectByteLength,
        Msg_DownloadConf_LoggerIsRunning,
        Msg_DownloadConf_SamplePeriodOutRange,
        Msg_TriggConf_TriggPosOutRange,
        Msg_TriggConf_TriggTypeOutRange,
        Msg_UploadConf_NoDeviceOrSampleParamsDefined,
        Msg_UploadRecord_SpecificRegiserOutRange,
        Msg_Common_InvalidDataTypeOrActType, // Invalid data type or activity type

        Msg_TriggConf_TriggModeOutRange,
        Msg_TriggConf_InvalidTriggValue,

        Msg_TriggDeviceMustComeFromSampleSource,
        Msg_PlcOfPrjAndConnectedPlcNotMatch,

        // Keys of the data tracer program's own messages.
        ConfirmMsgTitle,
        DataParseError,
        OnlineGotoStopButEmptyParam,
        OnlinePageLinkedNotEqualOverride,
        PacketDownloadConfigOK,
        PacketParamsIsEmpty,
        PacketUploadParamsOK,
        TheCpuCannotSupportNewScopeFunction,
        TriggerConditionNoneExist,
        TryDownloadSampleConfigButNoOneDefineSample,
        /// <summary>
        /// The digits in the DT_PROTOCOL_ names are part of the names only; enum values are
        /// positional, so a name's digits do not equal its value.
        /// </summary>
        DT_PROTOCOL_CONNECT_ERR,
        DT_PROTOCOL_103_ERR,
        DT_PROTOCOL_201_ERR,
        DT_PROTOCOL_202_ERR,
        DT_PROTOCOL_203_ERR,
        DT_PROTOCOL_204_ERR,
        DT_PROTOCOL_205_ERR,
        DT_PROTOCOL_206_ERR,
        DT_PROTOCOL_207_ERR,
        DT_PROTOCOL_208_ERR,
        DT_PROTOCOL_209_ERR,
        DT_PROTOCOL_211_ERR,
        DT_PROTOCOL_212_ERR
    }

    #endregion // End of [.NET Multi-Language Stuffs for DataTracer]
    #endregion // End of [Description of Exceptions]
}
