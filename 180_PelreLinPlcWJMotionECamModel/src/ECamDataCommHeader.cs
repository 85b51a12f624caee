/*
 * Byte offsets of the fields in one cam's transfer block; the source code area spans offsets 56 to
 * 4056, and raw data starts at 4096.
 */
using PelreLin.Component.Common.Utils;

namespace PelreLin.Plc.WJ.Motion.ECam.Model
{
    /// <summary>
    /// ECam資料傳輸用的標題列區域起始索引順序（索引由0開始）
    /// </summary>
    enum ECamDataCommHeader
    {
        DataLength = 0,
        SymbolName = 4,
        Reserve = 36,
        SourceCodeLength = 52,
        SourceCodeBegin = 56,
        SourceCodeZipMethod = 4056,
        Reserve2 = 4057,
        ECamType = 4087,
        HeaderCheckSum = 4088,
        RawDataCheckSum = 4092,
        RawDataBegin = 4096
    }
}
