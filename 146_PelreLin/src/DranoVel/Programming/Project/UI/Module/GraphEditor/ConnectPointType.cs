namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 連接點類型
    /// </summary>
    public enum ConnectPointType
    {
        /// <summary>
        /// 無
        /// </summary>
        None = 2,
        /// <summary>
        /// 輸入
        /// </summary>
        In = 0,
        /// <summary>
        /// 輸出
        /// </summary>
        Out = 1,
    }
}
