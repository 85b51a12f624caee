namespace PelreLin.DranoVel.UIFramework.Modules.StatusBar
{
    /// <summary>
    /// 狀態列欄位的對齊方式。
    /// </summary>
    public enum BarAlignment
    {
        /// <summary>
        /// 預設。
        /// </summary>
        Default = 0,

        /// <summary>
        /// 靠遠端對齊。
        /// </summary>
        Far = 1,

        /// <summary>
        /// 靠近端對齊。
        /// </summary>
        Near = 2
    }
}
