namespace PelreLin.DranoVel.Solradex.Product
{
    /// <summary>
    /// 內部用的驅動器型號 (讀取 1101 與 1102 廠商資訊才用到的代碼)
    /// </summary>
    public enum SolradexInternalDeviceTypeCode : short
    {
        /// <summary>
        /// SOLRADEX-A
        /// </summary>
        A = 1,

        /// <summary>
        /// SOLRADEX-B
        /// </summary>
        B = 2,

        /// <summary>
        /// SOLRADEX-C
        /// </summary>
        C = 3,

        /// <summary>
        /// SOLRADEX-A2
        /// </summary>
        A2 = 4,

        /// <summary>
        /// SOLRADEX-B2
        /// </summary>
        B2 = 5,

        /// <summary>
        /// SOLRADEX-M
        /// </summary>
        M = 6,

        /// <summary>
        /// SOLRADEX-A3
        /// </summary>
        A3 = 7,

        /// <summary>
        /// SOLRADEX-A2-R
        /// </summary>
        A2R = 8,

        /// <summary>
        /// SOLRADEX-S
        /// </summary>
        S = 9,

        /// <summary>
        /// SOLRADEX-M/S
        /// </summary>
        MS = 10,

        /// <summary>
        /// SOLRADEX-B3
        /// </summary>
        B3 = 11,

        /// <summary>
        /// Series not known. Values 1 to 11 must match the series numbers in SolradexDeviceTypeCode.
        /// </summary>
        Null = -1,
    }
}
