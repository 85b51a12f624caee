namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// SFC item 行為
    /// </summary>
    public enum SFCItemChangedAction
    {
        /// <summary>
        /// 行為增加
        /// </summary>
        Add,
        /// <summary>
        /// 行為移除
        /// </summary>
        Remove
    }

}
