/*
 * Sorts CPU model numbers into the groups the firmware updater branches on: AH5x0, AH5x1 and
 * motion EMC. The groups do not overlap, so each model falls into at most one of them.
 */
namespace FirmwareUpdateTool
{
    internal static class CpuSeries
    {
        private const ushort AH67_530RS2 = 0xE000;
        private const ushort AH67_530EN = 0xE001;
        private const ushort AH67_520RS2 = 0xE002;
        private const ushort AH67_520EN = 0xE003;
        private const ushort AH67_510RS2 = 0xE004;
        private const ushort AH67_510EN = 0xE005;
        private const ushort AH67_500RS2 = 0xE006;
        private const ushort AH67_500EN = 0xE007;
        private const ushort AH67_501RS2 = 0xE008;
        private const ushort AH67_511RS2 = 0xE009;
        private const ushort AH67_501EN = 0xE00A;
        private const ushort AH67_511EN = 0xE00B;
        private const ushort AH67_521EN = 0xE00C;
        private const ushort AH67_531EN = 0xE00D;
        private const ushort AH67_521RS2 = 0xE00F;
        private const ushort AH67_531RS2 = 0xE010;
        private const ushort AH67_560EN2 = 0xE00E;

        private const ushort AH_10EMC = 0x60C3;
        private const ushort AH_08EMC = 0x60C4;
        private const ushort AH_20EMC = 0x60C5;

        public enum Series
        {
            Unknown = 0,
            Ah = 1
        }

        /// <summary>
        /// The three motion EMC values are not contiguous, so each is compared on its own.
        /// </summary>
        public static bool IsAhMotionEmc(ushort serial)
        {
            return serial == AH_10EMC || serial == AH_08EMC || serial == AH_20EMC;
        }

        /// <summary>
        /// The eight 5x0 models take up the contiguous range 0xE000 to 0xE007.
        /// </summary>
        public static bool IsAh5X0(ushort serial)
        {
            return serial >= AH67_530RS2 && serial <= AH67_500EN;

        }

        /// <summary>
        /// True for 0xE008 through 0xE010 inclusive, which covers every 5x1 constant and
        /// AH67_560EN2 (0xE00E).
        /// </summary>
        public static bool IsAh5X1(ushort serial)
        {
            return (serial >= AH67_501RS2 && serial <= AH67_531RS2) || serial == AH67_560EN2;

        }
    }
}
