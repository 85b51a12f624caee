namespace PelreLin.DranoVel.Tag.Type
{
    /// <summary>
    /// 字串類型
    /// </summary>
    public enum StringUnit
    {
        /// <summary>
        /// STRING
        /// </summary>
        STRING,

        /// <summary>
        /// WSTRING
        /// </summary>
        WSTRING
    }
}
