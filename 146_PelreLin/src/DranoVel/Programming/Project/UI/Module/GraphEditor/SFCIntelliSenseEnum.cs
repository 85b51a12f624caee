namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 智慧提示框狀態處理
    /// </summary>
    public enum SFCIntelliSenseEnum
    {
        /// <summary>
        /// Next item
        /// </summary>
        Next,
        /// <summary>
        /// Previous item
        /// </summary>
        Previous,
        /// <summary>
        /// Page up
        /// </summary>
        PageUp,
        /// <summary>
        /// Page down
        /// </summary>
        PageDown,
        /// <summary>
        /// Enter /Tab 選取
        /// </summary>
        Confirm,
        /// <summary>
        /// Esc 結束
        /// </summary>
        Cancel
    }
}
