namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// DrawActive
    /// </summary>
    public enum DrawActive
    {
        /// <summary>
        /// 修改模式
        /// </summary>
        Pointer,
        /// <summary>
        /// 產生模式
        /// </summary>
        Connector,
        /// <summary>
        /// 不符合
        /// </summary>
        None
    }
}
