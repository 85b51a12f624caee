namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    /// <summary>
    /// 用戶定義設備過濾機制
    /// </summary>
    public enum UndefinedDeviceHandlingMode
    {
        /// <summary>
        /// {deltaecat.xml: IncludeMode}
        /// 即使裝置未在 deltaecat.xml 定義也加以顯示
        /// </summary>
        Include = 0,


        /// <summary>
        /// {deltaecat.xml: WhiteListMode}
        /// 只顯示在 Restrictions 中定義的裝置
        /// </summary>
        Exclude = 1,
        // Names that the rule parser uses: the fallback setting shows undefined devices, the
        // undefined group leaves them out unless its own rules take them.
        USE_FALLBACK_SETTING = Include,
    }
}
