namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults
{
    /// <summary>
    /// 搜尋與取代的行為模式。
    /// </summary>
    public enum FindReplaceActionMode
    {
        /// <summary>
        /// 搜尋下一個。
        /// </summary>
        FindNext = 0,

        /// <summary>
        /// 搜尋全部。
        /// </summary>
        FindAll = 1,

        /// <summary>
        /// 取代。
        /// </summary>
        Replace = 2,

        /// <summary>
        /// 取代全部。
        /// </summary>
        ReplaceAll = 3,
        // added for 117 (motion controller)
        BatchReplace
    }
}
