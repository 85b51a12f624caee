/*
 * Defines the numeric codes used by the data logger: one list for actions and states, one for
 * parameter-table queries and one for sampling parameters.
 */
namespace PelreLin.DranoVel.Communication.ScopeProtocol.Logger
{
    /// <summary>
    /// Requests and reported states share one numbering from 0 to 5.
    /// </summary>
    public enum ActionOrState {
        Act_GetLoggerState = 0,         // 获取Logger状态
        ActSt_Stop=1,          // Logger停止
        ActSt_RecordingMode=2, // Logger运行在录制模式
        ActSt_AutoMode=3,      // Logger运行在AutoMode模式
        Act_StartToUploadRecords=4,// 开始上传录制的波形
        ActSt_WriteToMemoryCard=5// Logger正在写记忆卡

    }

    /// <summary>
    /// Numbering starts at 1 and each later item follows on, so Get_Support64BitDataType is 4.
    /// </summary>
    public enum ParamTableItems {
        Get_MaxDeviceCnt = 1,// 可设定元件的最大数量
        Get_TotalRecordDotCnt,// 全部录制的采样点数量
        Get_SupportTriggeredSampling,// 是否支持帧录制模式
        Get_Support64BitDataType,	// 是否支持64位数据类型

    }

    /// <summary>
    /// Starts at 1, so TriggeredSamplingRegister is 4.
    /// </summary>
    public enum SampleParamItems
    {
        SamplingPeriod=1,   // 采样时间
        SamplingDotsMax,    // 最大采样点数
        UseRingBuffer,	// 是否使用环形录制
        TriggeredSamplingRegister
    }
}
