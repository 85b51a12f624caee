using PelreLin.DranoVel.Communication.ScopeProtocol.Logger;


namespace PelreLin.DranoVel.Communication.ScopeProtocol
{
    /// <summary>
    /// Only the first members follow the tracer key order; keys are not shared between the two
    /// enums.
    /// </summary>
    public enum ScopeDLoggerLangMsgKey : int
    {
        Msg_SymbolAndDeviceCannotEmpty = 0, // 符號和元件名稱不能同時為空
        Msg_CannotRecognizeSymbolName, // 無法識別的符號名稱
        Msg_CannotRecognizeDeviceName, // 無法識別的元件名稱
        Msg_NotBitDevice, // 非位  元件
        Msg_NotWordDevice,    // 非字元件
        Msg_MaxMonitorDeviceNum,// 最多可選 {0} 个数据监视元件
        Msg_SamplePointsCannotExceedMax, // 采样点数不能超过{0}
        Msg_SamplePeriodCannotExceedMax,// 采样周期不能超过{0}ms
        Msg_MonitorDeviceNotConfigured, // 未配置监视元件
        Msg_NotInteger, // 该项必须填写整数
        Msg_MustBiggerThanZero, // 该项必须大于零
        Msg_ExportCurveSuccessfully, // 已成功导出波形
        Msg_SaveSuccessfully,   // 保存成功
        Msg_WriteFileError, // 写文件失败！
        Msg_ExportSampleConfigSuccessfully,   // 已成功导出采样设定
        Msg_DownloadSampleParamsSuccessfully, // 下载采样设定成功。
        Msg_UploadSampleParamsSuccessfully,   // 上传采样设定成功。
        Msg_PLCNotConfigureSampleParams, // PLC未配置采样设定。
        Msg_ConfirmContinueRecordDataAfterUploadRecords, // 上传的记录数据将丢失，是否继续?
        Msg_Confirmation,   // 提示
        Msg_ConfirmContinueRecordDataAfterWriteDeviceDataToMemoryCard, // 写入记忆卡的录制数据将丢失，是否继续？
        Msg_WriteDeviceDataToMemoryCardSuccessfully,    // 已成功将录制波形写入记忆卡。
        Msg_ConfirmDownloadConfigForPLCNotConfigured,   // PLC当前未配置采样设定，ISPSoft将仅下载数据监控设定。是否确认下载？
        Msg_DownloadSuccessfully,   // 下载成功。
        Msg_ConfirmUploadPLCConfigForDifferentConfigs, // PLC当前配置的数据监控设定与ISPSoft当前配置的设定不同，是否确认上传所有设定？
        Msg_ConfirmDeletThisRecord, // 确认删除该记录？
        Msg_ConfirmOverwriteFilesWhenFilesExisted,  // 同名文件已存在，是否覆盖？
        /// <summary>
        /// This member has no tracer counterpart, so every logger key after it has a different
        /// value from the tracer key of the same name.
        /// </summary>
        Msg_WritingDeviceDataToMemoryCard,  // 正在附加录制波形至记忆卡，请耐心等待...。

        Msg_Connection_Error,   // 在线连接过程中出现异常
        Msg_IspNeedsConnectToPlcFirst,

        // 数据监控DLogger
        Msg_ConfirmIfUploadRecordsWhenRecordingFinished,// 录制完成后是否自动上传录制的波形？
        Msg_FWVersionNotSupported, // 固件版本不支持
        Msg_RecordingData,      // 录制数据中
        Msg_UploadingRecordData,    // 上传录制数据中
        Msg_NoRecordedRecords,  // 无录制的记录

        Msg_DownloadConf_IllegalRegister, // 下载设定错误: 采样暫存器index超出范围
        Msg_DownloadConf_IncorrectByteLength, // 下载设定错误: 重新下载采样设定的字节长度错误
        Msg_DownloadConf_LoggerIsRunning, // 下载设定错误: 数据暫存器(Logger)正在运行
        Msg_DownloadConf_SamplePeriodOutRange, // 下载设定错误: 采样周期超出范围
        Msg_DownloadConf_SamplePointOutRange, // 下载设定错误: 采样点数超出范围
        Msg_DownloadConf_RingBufferOutRange, // 下载设定错误: 循环缓冲区超出范围
        Msg_UploadConf_NoDeviceOrSampleParamsDefined, // 上传记录错误: 无監控元件或采样设定
        Msg_UploadRecord_SpecificRegiserOutRange, // 上传记录错误: 特定暫存器超出范围
        Msg_Common_InvalidDataTypeOrActType, // 无效的数据类型或动作类型
        Msg_0000_WriteMemoryCardFail, // 写记忆卡失败
        Msg_0000_NoMemoryCard, // 無記憶卡
        Msg_FieldCannotBeEmpty, // 该项不能为空
        Msg_FWNotSupportFunction, // 固件版本不支持该功能
    }
}
