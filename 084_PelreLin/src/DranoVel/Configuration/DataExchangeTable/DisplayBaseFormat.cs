namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    /// <summary>
    /// Numbering starts at zero, so stored integer values map as decimal 0, octal 1, hexadecimal 2;
    /// inserting a member shifts the later ones.
    /// </summary>
    public enum DisplayBaseFormat
    {
        /// <summary>
        /// 十進位
        /// </summary>
        DECIMAL = 0,

        /// <summary>
        /// 八進位
        /// </summary>
        OCTAL,

        /// <summary>
        /// 十六進位
        /// </summary>
        HEXADECIMAL
    }
}
