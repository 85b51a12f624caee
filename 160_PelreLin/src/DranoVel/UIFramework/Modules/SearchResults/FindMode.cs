namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults
{
    /// <summary>
    /// 搜尋的模式。
    /// </summary>
    public enum FindMode
    {
        /// <summary>
        /// 一般搜尋。
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 正規表達式搜尋。
        /// </summary>
        RegularExpression = 1
    }
}
