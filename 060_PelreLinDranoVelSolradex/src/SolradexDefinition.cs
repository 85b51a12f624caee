namespace PelreLin.DranoVel.Solradex
{
    /// <summary>
    /// Drive type codes share the high part 0x30000 and carry the series number in the low bits, so
    /// SOLRADEX-A2 is 0x30004 and its low part 4 matches SolradexDeviceTypeCode.A2. Keypads sit apart at
    /// 0x30400 and up, and SOLRADEX-MS takes 0x3000A after SOLRADEX-S.
    /// </summary>
    public static class SolradexDefinition
    {
        /// <summary>
        /// ASD裝置代碼(對應於APP ProductInformation.xml)
        /// </summary>
        public const int SOLRADEX_DEVICE_CODE = 3;

        /// <summary>
        /// Device Types - SOLRADEX-A
        /// </summary>
        public const int DRV_TYPE_SOLRADEX_A = 0x30001;

        /// <summary>
        /// Device Types - SOLRADEX-B
        /// </summary>
        public const int DRV_TYPE_SOLRADEX_B = 0x30002;

        /// <summary>
        /// Device Types - SOLRADEX-C
        /// </summary>
        public const int DRV_TYPE_SOLRADEX_C = 0x30003;

        /// <summary>
        /// Device Types - SOLRADEX-A2
        /// </summary>
        public const int DRV_TYPE_SOLRADEX_A2 = 0x30004;

        /// <summary>
        /// Device Types - SOLRADEX-B2
        /// </summary>
        public const int DRV_TYPE_SOLRADEX_B2 = 0x30005;

        /// <summary>
        /// Device Types - SOLRADEX-M
        /// </summary>
        public const int DRV_TYPE_SOLRADEX_M = 0x30006;

        /// <summary>
        /// Device Types - SOLRADEX-A3
        /// </summary>
        public const int DRV_TYPE_SOLRADEX_A3 = 0x30007;

        /// <summary>
        /// Device Types - SOLRADEX-A2-R
        /// </summary>
        public const int DRV_TYPE_SOLRADEX_A2R = 0x30008;

        /// <summary>
        /// Device Types - SOLRADEX-S
        /// </summary>
        public const int DRV_TYPE_SOLRADEX_S = 0x30009;

        /// <summary>
        /// Device Types - KYPD
        /// </summary>
        public const int DRV_TYPE_KYPD = 0x30400;

        /// <summary>
        /// Device Types - KYPD-B
        /// </summary>
        public const int DRV_TYPE_KYPDB = 0x30401;

        /// <summary>
        /// Device Types - SOLRADEX-MS
        /// </summary>
        public const int DRV_TYPE_ASDMS = 0x3000A;

        /// <summary>
        /// 文件預設版本格式
        /// </summary>
        public enum FileVersion : int
        {
            /// <summary>
            /// 20160720
            /// </summary>
            _20160720 = 1,
        }
    }
}
