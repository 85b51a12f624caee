/*
 * Splits a connection-parameters word into fields named after the bit where each starts. Flags
 * cover fixed or variable size support, connection type and priority for each direction. O2t means
 * originator-to-target and T2o the reverse.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEdsConnectionParameters
    {
        int Bit00_O2tFixedSizeSupported { get; }
        int Bit01_O2tVariableSizeSupported { get; }
        int Bit02_T2oFixedSizeSupported { get; }
        int Bit03_T2oVariableSizeSupported { get; }
        /// <summary>
        /// The next field starts at bit 6, so this one can span bits 4 and 5; the T2o slot width
        /// below likewise spans bits 6 and 7.
        /// </summary>
        int Bit04_O2tNumberOfBytesPerSlot { get; }
        int Bit06_T2oNumberOfBytesPerSlot { get; }
        /// <summary>
        /// Starts at bit 8 and the next field at bit 11, so it can span bits 8 to 10.
        /// </summary>
        int Bit08_O2tRealTimeTransferFormat { get; }
        int Bit11_Reserved { get; }
        /// <summary>
        /// Starts at bit 12, before Bit15_Reserved, so it can span bits 12 to 14.
        /// </summary>
        int Bit12_T2oRealTimeTransferFormat { get; }
        int Bit15_Reserved { get; }
        int Bit16_O2tConnectionTypeNull { get; }
        int Bit17_O2tConnectionTypeMulticast { get; }
        int Bit18_O2tConnectionTypePoint2point { get; }
        int Bit19_O2tConnectionTypeReserved { get; }
        int Bit20_T2oConnectionTypeNull { get; }
        int Bit21_T2oConnectionTypeMulticast { get; }
        int Bit22_T2oConnectionTypePoint2point { get; }
        int Bit23_T2oConnectionTypeReserved { get; }
        int Bit24_O2tPriorityLow { get; }
        int Bit25_O2tPriorityHigh { get; }
        int Bit26_O2tPriorityScheduled { get; }
        int Bit27_O2tPriorityReserved { get; }
        int Bit28_T2oPriorityLow { get; }
        int Bit29_T2oPriorityHigh { get; }
        int Bit30_T2oPriorityScheduled { get; }
        int Bit31_T2oPriorityReserved { get; }
    }
}
