namespace SolsaVel.Communication.AhSeries
{
    /// <summary>
    /// Classifies the CPU module serial number reported by the PLC into a model family.
    /// </summary>
    internal static class CpuSerialLookup
    {
        public enum Series { Unknown, Ah }

        // AH5x0
        private const ushort AH67_530RS2 = 0xE000, AH67_530EN = 0xE001;
        private const ushort AH67_520RS2 = 0xE002, AH67_520EN = 0xE003;
        private const ushort AH67_510RS2 = 0xE004, AH67_510EN = 0xE005;
        private const ushort AH67_500RS2 = 0xE006, AH67_500EN = 0xE007;
        private const ushort AH67_501RS2 = 0xE008, AH67_511RS2 = 0xE009;
        private const ushort AH67_501EN  = 0xE00A, AH67_511EN  = 0xE00B;
        private const ushort AH67_521EN  = 0xE00C, AH67_531EN  = 0xE00D;
        private const ushort AH67_560EN2 = 0xE00E, AH67_521RS2 = 0xE00F, AH67_531RS2 = 0xE010;
        private const ushort AH67_521DNP3 = 0xE011;

        // Motion EMC
        private const ushort AH_10EMC = 0x60C3; // 24771
        private const ushort AH_08EMC = 0x60C4; // 24772
        private const ushort AH_20EMC = 0x60C5; // 24773

        /// <summary>
        /// Exact matches only, since the three EMC codes stand alone rather than forming a range.
        /// </summary>
        public static bool IsAhMotionEmc(ushort serial)
            => serial == AH_10EMC || serial == AH_08EMC || serial == AH_20EMC;

        /// <summary>
        /// Range test that relies on the eight AH5x0 codes being numbered contiguously, 0xE000 to
        /// 0xE007; a new code inserted inside that span would be counted as AH5x0.
        /// </summary>
        public static bool IsAh5X0(ushort serial) => serial >= AH67_530RS2 && serial <= AH67_500EN;
        /// <summary>
        /// Inclusive span 0xE008 to 0xE011, so codes from 0xE012 upward fall outside it.
        /// </summary>
        public static bool IsAh5X1(ushort serial) => serial >= AH67_501RS2 && serial <= AH67_521DNP3;
    }
}
