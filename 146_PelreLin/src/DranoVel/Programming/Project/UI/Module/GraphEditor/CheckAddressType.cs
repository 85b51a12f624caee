namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Check address type, for A-D monitor or trigger perform
    /// </summary>
    public enum CheckAddressType
    {
        /// <summary>
        /// Not set
        /// </summary>
        None,

        /// <summary>
        /// 強制
        /// </summary>
        Force,

        /// <summary>
        /// 開關
        /// </summary>
        OnOff,

        /// <summary>
        /// 觸發
        /// </summary>
        Trigger
    }
}
