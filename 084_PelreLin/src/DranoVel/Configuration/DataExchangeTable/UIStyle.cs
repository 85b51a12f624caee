namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    /// <summary>
    /// 使用形式
    /// </summary>
    public enum UIStyle
    {
        /// <summary>
        /// 文本
        /// </summary>
        TEXT_EDIT,

        /// <summary>
        /// 組合框
        /// </summary>
        COMBOBOX_EDIT
    }
}
