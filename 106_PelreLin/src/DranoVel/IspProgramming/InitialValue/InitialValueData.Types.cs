/*
 * Declares the single-method download contract that both downloader classes implement, plus two
 * enums of fixed integer constants. Header values rise from 0 to 32, and DATA holds two values.
 */
namespace PelreLin.DranoVel.IspProgramming.InitialValue
{
    public interface IDownloadInitialValue
    {
        void DoDownloadInitialValue();
    }

    public enum Header
    {
        INITIALVALUEDATA_VERSION = 0,
        INITIALVALUEDATA_HEADER_SIZE = 2,
        INITIALVALUEDATA_NONRETAIN_TABLE_SIZE = 4,
        INITIALVALUEDATA_RETAIN_TABLE_SIZE = 8,
        INITIALVALUEDATA_CRC32_CHECKSUM = 12,
        INITIALVALUEDATA_RESERVE = 16,
        INITIALVALUEDATA_CRC16_CHECKSUM = 30,
        INITIALVALUEDATA_HEADER_END = 32
    }

    public enum DATA
    {
        COIL_SYMBOL_SIZE = 0,
        REGISTER_SYMBOL_SIZE = 4
    }
}
