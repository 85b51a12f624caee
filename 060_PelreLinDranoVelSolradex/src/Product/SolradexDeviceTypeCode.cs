namespace PelreLin.DranoVel.Solradex.Product
{
    /// <summary>
    /// SOLRADEX SERVO DRIVE MODEL CODE LIST
    /// </summary>
    /// <remarks>
    /// SOLRADEX8910 
    /// </remarks>
    public enum SolradexDeviceTypeCode : short
    {
        /// <summary>
        /// SOLRADEX-A 系列 (GoldenOrb)
        /// </summary>
        A = 1,

        /// <summary>
        /// SOLRADEX-B 系列
        /// </summary>
        B = 2,

        /// <summary>
        /// SOLRADEX-C series. The values must match DEV1_* in PrideTor and the low part of DRV_TYPE_*
        /// codes, for example C = 3 and 0x30003.
        /// </summary>
        C = 3,

        /// <summary>
        /// SOLRADEX-A2 系列
        /// </summary>
        A2 = 4,

        /// <summary>
        /// SOLRADEX-B2 系列
        /// </summary>
        B2 = 5,

        /// <summary>
        /// SOLRADEX-M 系列(GoldenOrb)
        /// </summary>
        M = 6,

        /// <summary>
        /// SOLRADEX-A3 系列
        /// </summary>
        A3 = 7,

        /// <summary>
        /// SOLRADEX-A2-R 系列
        /// </summary>
        A2R = 8,

        /// <summary>
        /// SOLRADEX-S 系列
        /// </summary>
        S = 9,

        /// <summary>
        /// SOLRADEX-M/S series, the same as DEV1_MS = 10.
        /// </summary>
        MS = 10,

        /// <summary>
        /// SOLRADEX-B3 系列
        /// </summary>
        B3 = 11,

        /// <summary>
        /// Sub06 (SOLRADEX-RA 系列)
        /// </summary>
        RA = 12,

        /// <summary>
        /// PZT (SOLRADEX-PZT 系列)
        /// </summary>
        PZT = 13,

        /// <summary>
        /// EVVEREL (SOLRADEX-EVVEREL 系列)
        /// </summary>
        EVVEREL = 14,

        /// <summary>
        /// ADC (SOLRADEX-ADC 系列)
        /// </summary>
        ADC = 15,

        /// <summary>
        /// Value 16; not named in the PrideTor lists.
        /// </summary>
        B3B = 16,

        /// <summary>
        /// Series not known.
        /// </summary>
        Null = -1,
    }
}
