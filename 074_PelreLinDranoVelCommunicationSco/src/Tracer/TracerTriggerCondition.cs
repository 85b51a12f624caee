namespace PelreLin.DranoVel.Communication.ScopeProtocol.Tracer
{
    /// <summary>
    /// Starts at 1, so 0 is not a valid item.
    /// </summary>
    public enum ParamTableItems
    {
        Get_MaxDeviceCnt = 1,
        Get_TriggeredDotCnt,
        Get_Support64BitDataType,
        Get_SupportModifyTriggDotCnt
    }

    /// <summary>
    /// Numbering starts at 1 and follows the parameter order. TriggeredDotCnt is 9.
    /// </summary>
    public enum SampleParamItems
    {
        TriggerPosition= 1,     // 触发位置
        SamplingPeriod,         // 采样周期
        TriggerRegisterIndex,	// 触发元件的index
        TriggerRegisterDataType,// 触发元件的数据类型 RegisterDataTypes
        BitTriggerCondition,    // 位触发条件
        ValueTriggerCondition,  // 值触发条件
        ComparisonValue1,       // 值触发条件 的数据值1
        ComparisonValue2,       // 值触发条件 的数据值2
        TriggeredDotCnt        // 触发区采样点数
    }

    /// <summary>
    /// 0 requests the state; the other values are states.
    /// </summary>
    public enum ActionOrState {
        Act_GetTracerState = 0, 		// 获取Tracer状态
        ActSt_Stop,    // 停止
        ActSt_TriggerModeRun,  // 触发模式下开始
        ActSt_AutoModeRun,     // 自动模式下开始
        St_IsTriggered	// 已触发

    }
}
