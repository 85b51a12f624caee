namespace PelreLin.DranoVel.Solradex.Function.Io
{
    /// <summary>
    /// 接點類型
    /// </summary>
    public enum IoContact
    {
        /// <summary>
        /// 模式 A
        /// </summary>
        A = 0x00,

        /// <summary>
        /// 模式 B
        /// </summary>
        B = 0x01,
    }
}
