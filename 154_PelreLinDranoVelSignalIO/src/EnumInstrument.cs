namespace PelreLin.DranoVel.SignalIO
{
    public enum OscillocopeDataType
    {
        Xy,
        Xyz,
    }

    public enum SequenceDataType
    {
        Xy,
        Xyz,
    }

    // 自動設定範圍方式
    public enum AutoRangeType
    {
        Once, Always, Never,
        Loose, Tight, MinAndMaxValue, AutoMaximum, AutoRoll, FitToAll
    }

    // 設定資料改變Sequence的方式
    public enum SequenceChangedAction
    {
        Append, // 累加資料
        Remove, // 移除影響的資料
        Replace, // 替換成新的
        Insert, // 插入
        Reset, // 重制
        Gain, // 增益，需要指定存軸
    }

    public enum AxisType
    {
        /// <summary>
        /// Null is the first member, so an unset AxisType field defaults to it.
        /// </summary>
        DefaultSetting,
        Numerical,
        DateTime,
        TimeSpan,
        AutoRange, LinearAxis,
        // added for 117 (motion controller)
        TimeSpan_Number
    }

    /// <summary>
    /// Canvas的運作模式，分為開始和停止，此為使用者手動設定。
    /// </summary>
    public enum CanvasOPState
    {
        /// <summary>
        /// Stop has value 0, so an uninitialised state reads as stopped.
        /// </summary>
        Stop,
        Start,
        // added for 117 (motion controller)
        OnLine
    }

    public enum CurveMode
    {
        Linear,
        Digital
    }

    /// <summary>
    /// 保存圖片格式。
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// Png格式
        /// </summary>
        Png,

        /// <summary>
        /// Jpeg格式
        /// </summary>
        Jpeg,

        /// <summary>
        /// Bmp格式
        /// </summary>
        Bmp,
    }
    public enum CenterAxesPanelMode
    {
        PositionPlanTable,
        Defalut,
        None,
        All
    }
}
