/*
 * Lists product classes stored in a single byte, numbered from 0x01 upward, with UNKNOWN set to
 * 0xFF.
 */
namespace PelreLin.DranoVel.Product.FileManager
{
    public enum ProductClass : byte
    {
        PLC = 0x01,
        TC = 0x02,
        SOLRADEX = 0x03,
        HMI = 0x04,
        TP = 0x05,
        VFD = 0x06,
        PowerQuality = 0x07,
        IES = 0x08,
        DMV = 0x09,
        GMC = 0x0A,
        PowerMeter = 0x0B,
        IPC = 0x0C,
        UNKNOWN = 0xFF
    }
}
