/*
 * Sorts a 16-bit CPU serial code into one of three families by comparing it with named constants:
 * exact matches for the EMC codes, and inclusive ranges for the two AH67 groups.
 */
namespace FirmwareUpdateTool
{
    /// <summary>
    /// Classifies CPU machine (serial) codes by product family.
    /// </summary>
    internal static class CpuMachineCode
    {
        /// <summary>
        /// The AH67 codes run without gaps from 57344 to 57361, and the range checks below depend
        /// on this order, so renumbering a code can move it into another family.
        /// </summary>
        private const ushort AH67_530RS2 = 57344;
        private const ushort AH67_530EN = 57345;
        private const ushort AH67_520RS2 = 57346;
        private const ushort AH67_520EN = 57347;
        private const ushort AH67_510RS2 = 57348;
        private const ushort AH67_510EN = 57349;
        private const ushort AH67_500RS2 = 57350;
        private const ushort AH67_500EN = 57351;
        private const ushort AH67_501RS2 = 57352;
        private const ushort AH67_511RS2 = 57353;
        private const ushort AH67_501EN = 57354;
        private const ushort AH67_511EN = 57355;
        private const ushort AH67_521EN = 57356;
        private const ushort AH67_531EN = 57357;
        private const ushort AH67_560EN2 = 57358;
        private const ushort AH67_521RS2 = 57359;
        private const ushort AH67_531RS2 = 57360;
        private const ushort AH67_521DNP = 57361;
        /// <summary>
        /// These three codes sit apart from the AH67 block, so they are matched by equality rather
        /// than by range.
        /// </summary>
        private const ushort AH_10EMC = 24771;
        private const ushort AH_08EMC = 24772;
        private const ushort AH_20EMC = 24773;

        /// <summary>AH motion EMC CPU (24771–24773)</summary>
        public static bool IsAhMotionEmc(ushort serial)
        {
            return serial == AH_10EMC || serial == AH_08EMC || serial == AH_20EMC;
        }

        /// <summary>AH5x0 EtherCAT motion CPU (57344–57351)</summary>
        public static bool IsAh5X0(ushort serial)
        {
            // Inclusive range over the first eight codes: 57350 gives true and 57352 gives false.
            return serial >= AH67_530RS2 && serial <= AH67_500EN;
        }

        /// <summary>AH5x1 EtherCAT motion CPU (57352–57361)</summary>
        public static bool IsAh5X1(ushort serial)
        {
            // Inclusive range over the remaining ten codes; it starts right after the 5x0 range
            // ends, so no code is in both.
            return serial >= AH67_501RS2 && serial <= AH67_521DNP;
        }
    }
}
