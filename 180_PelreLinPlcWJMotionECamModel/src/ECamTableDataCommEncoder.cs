/*
 * Byte offsets for the cam table packet: an 8-byte header, then one 44-byte entry per cam whose
 * identifier fills bytes 12 to 44.
 */
namespace PelreLin.Plc.WJ.Motion.ECam.Model
{
    /// <summary>
    /// ECamTable式傳輸資料標題順序列舉
    /// </summary>
    enum ECamTableDataCommHeader
    {
        ECamCount = 0,
        HeaderCheckSum = 2,
        TableInfoCheckSum = 4,
        TableBegin = 8
    }

    /// <summary>
    /// ECamTable型態傳輸資料的單筆資料項目順序列舉
    /// </summary>
    enum ECamTableItem
    {
        ID = 0,
        DataChangeFlag = 2,
        HeaderCheckSum = 4,
        RawDataCheckSum = 8,
        Identifier = 12,
        /// <summary>
        /// 資料項目結束標記
        /// </summary>
        ItemEnd = 44 
    }
}
