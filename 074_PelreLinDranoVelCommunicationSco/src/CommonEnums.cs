namespace PelreLin.DranoVel.Communication.ScopeProtocol
{


    /// <summary>
    /// 暫存器數據類型
    /// </summary>
    public enum RegisterDataTypes
    {
        Type_Bit = 0,

        /// <summary>
        /// The numeric values are used as the trigger high byte and in
        /// TracerTriggerCondition.ToString, so they must keep these numbers.
        /// </summary>
        Type_Word = 1,

        Type_DWord = 2,
        Type_Real = 3,
        Type_LWord = 4,
        Type_LReal = 5,
    }

    /// <summary>
    /// 泛型数据类型，用于命令帧中的数据Type
    /// </summary>
    public enum GeneralValueTypes
    {
        /// <summary>
        /// None is 0, so the later members count on from 1 in this order.
        /// </summary>
        None = 0,
        // 短整型
        ShortInteger,
        // 整型
        Integer,
        // 长整型
        LongInteger,
        // 单精度浮点型
        Real,
        // 双精度浮点型
        LongReal,
        // 字符串类型
        String,
    }

    /// <summary>
    /// 数据监控功能支持的机型
    /// </summary>
    public enum PLC_MACHINE_SERIES
    {
        /// <summary>
        /// 未确定
        /// </summary>
        NotDefined,
        /// <summary>
        /// AS0XXX机种
        /// </summary>
        AS300Series,
        /// <summary>
        /// AST0XXX机种
        /// </summary>
        AS200Series,
        /// <summary>
        /// ASDAXXX机种
        /// </summary>
        ASMotionSeries,
        /// <summary>
        /// AHDAXXX机种
        /// </summary>
        AHMotionSeries,
        /// <summary>
        /// AH50XXX机种 / AH5D1XXXX機種
        /// </summary>
        AH5X1Series,
    }
}
