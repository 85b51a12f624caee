using PelreLin.DranoVel.Communication.ScopeProtocol.Tracer;

namespace PelreLin.DranoVel.Communication.ScopeProtocol
{
    /// <summary>
    /// Members after the first take implicit values, so inserting or reordering one shifts every
    /// later key.
    /// </summary>
    public enum ScopeDTracerLangMsgKey:int
    {
        Msg_SymbolAndDeviceCannotEmpty = 0, // 符號和元件名稱不能同時為空
        Msg_CannotRecognizeSymbolName, // 無法識別的符號名稱
        Msg_CannotRecognizeDeviceName, // 無法識別的元件名稱
        Msg_NotBitDevice, // 非位  元件
        Msg_NotWordDevice,    // 非字元件
        /// <summary>
        /// The text carries a {0} placeholder, so callers must supply the format argument.
        /// </summary>
        Msg_MaxMonitorDeviceNum, // 最多可選 {0} 個資料監視元件
        Msg_SamplePointsCannotExceedMax, // 采样点数量不能超过{0}
        Msg_SamplePeriodCannotExceedMax, // 采样周期不能超过{0}ms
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
        Msg_ConfirmContinueRecordDataAfterUploadRecords, // 自动上传的记录数据将丢失，是否继续？
        Msg_Confirmation,   // 提示
        Msg_ConfirmContinueRecordDataAfterWriteDeviceDataToMemoryCard, // 写入记忆卡的录制数据将丢失，是否继续？
        Msg_WriteDeviceDataToMemoryCardSuccessfully,    // 已成功将录制波形写入记忆卡。
        Msg_ConfirmDownloadConfigForPLCNotConfigured,   // PLC当前未配置采样设定，ISPSoft将仅下载数据监控设定。是否确认下载？
        Msg_DownloadSuccessfully,   // 下载成功。
        Msg_ConfirmUploadPLCConfigForDifferentConfigs, // PLC当前配置的数据监控设定与ISPSoft当前配置的设定不同，是否确认上传所有设定？
        Msg_ConfirmDeletThisRecord, // 确认删除该记录？
        Msg_ConfirmOverwriteFilesWhenFilesExisted,  // 同名文件已存在，是否覆盖？
        /// <summary>
        /// From here on the tracer keys differ from the logger set, so the same name can have a
        /// different value in each enum.
        /// </summary>
        Msg_Connection_Error,
        Msg_IspNeedsConnectToPlcFirst,
        Msg_FWVersionNotSupported,
        Msg_ISPSoftNotCompiled, // 未进行参数配置。需要关闭后，重新配置参数。
        Msg_CustomizedTimeCannotEmpty, // 设定触发时间不能为空
        Msg_CannotCheckBitCondition,    // 不符合的位触发条件
        Msg_CannotCheckWordCondition, // 不符合的字触发条件
        Msg_WaitForTriggerData,
        Msg_ReceivingTriggerData,
        Msg_DownloadConf_IllegalRegister, // 下载设定错误: 采样暫存器index超出范围
        Msg_DownloadConf_IncorrectByteLength, // 下载设定错误: 重新下载采样设定的字节长度错误
        Msg_DownloadConf_LoggerIsRunning, // 下载设定错误: 数据暫存器(Logger)正在运行
        Msg_DownloadConf_SamplePeriodOutRange, // 下载设定错误: 采样周期超出范围
        Msg_TriggConf_TriggPosOutRange, // 上传记录错误: 触发位置超出范围
        Msg_TriggConf_TriggTypeOutRange, // 上传记录错误: 触发类型(bit/numeric)超出范围
        Msg_UploadConf_NoDeviceOrSampleParamsDefined, // 上传记录错误: 无监控元件或采样设定
        Msg_UploadRecord_SpecificRegiserOutRange, // 上传记录错误: 特定暫存器超出范围
        Msg_Common_InvalidDataTypeOrActType, // 无效的数据类型或动作类型
        Msg_TriggConf_TriggModeOutRange, // 上传记录错误: 触发模式(mode)超出范围
        Msg_TriggConf_InvalidTriggValue, // 上传记录错误: 触发值ComparisonValue1和ComparisonValue2的长度超出ST的长度
        Msg_TriggDeviceMustComeFromSampleSource,    // 错误：自定义触发元件必须在触发元件列表中
    }

    /// <summary>
    /// Tells how a scope exception's status string is read: plain text, or a tracer or logger key.
    /// </summary>
    public enum ScopeExceptionType
    {
        /// <summary>
        /// 纯文本异常，在StatusString中以字符串方式返回；如果语言串表尾部没有标记文本类型，默认为纯文本类型
        /// </summary>
        PlainText = 0,
        /// <summary>
        /// Tracer异常，在StatusString返回语言串表Key
        /// </summary>
        Scope_DataTracer = 1,
        /// <summary>
        /// Logger异常，在StatusString返回语言串表Key
        /// </summary>
        Scope_DataLogger = 2,

    }
}
