namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// SFC圖背景格線樣式
    /// </summary>
    public enum SFCCanvasStyleEnum
    {
        /// <summary>
        /// 點格線
        /// </summary>
        Grid,
        /// <summary>
        /// 尺規格線
        /// </summary>
        Ruler,
        /// <summary>
        /// 頁格線
        /// </summary>
        Page
    }
}
