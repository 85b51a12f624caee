namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{
    /// <summary>
    /// 所有位置資料X,Y軸位置資訊(DevExpress.XtraCharts.IPoint)需使用此界面
    /// </summary>
    interface IVM_ChartSeriesPoint
    {
        /// <summary>
        /// 主軸X軸座標
        /// </summary>
        double MasterPosition { get; set; }

        /// <summary>
        /// 從軸Y軸座標
        /// </summary>
        double SlavePosition { get; set; }
    }

    /// <summary>
    /// These are the editing modes of the chart. The numeric values are explicit, so renumbering
    /// changes any stored or compared integer.
    /// </summary>
    public enum GraphicEditMode
    {
        /// <summary>
        /// The name is used as written. Renaming it breaks any reference to it by name.
        /// </summary>
        SeleceNodeMode = 0,
        InsertNodeMode = 1,
        InsertLineMode = 2,
        RemoveNodeMode = 3,
        AddTappetMode = 4
    }

    /// <summary>
    /// 圖表類型
    /// </summary>
    public enum ChartType
    {
        /// <summary>
        /// 位移量
        /// </summary>
        Displacement = 0,

        /// <summary>
        /// 速度
        /// </summary>
        Velocity = 1,

        /// <summary>
        /// 加速度
        /// </summary>
        Acceleration = 2,

        /// <summary>
        /// 加加速度
        /// </summary>
        Jerk = 3
    }
}
