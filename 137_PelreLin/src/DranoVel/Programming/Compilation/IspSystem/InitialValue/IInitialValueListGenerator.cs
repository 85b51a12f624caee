namespace PelreLin.DranoVel.Programming.Compilation.IspSystem.InitialValue
{

    #region Header
    /// <summary>
    /// 指定Intial Value Header的定義
    /// </summary>
    public enum Header
    {
        /// <summary>
        /// Initial Value Data header的版本號
        /// </summary>
        INITIALVALUEDATA_VERSION = 0,

        /// <summary>
        /// Initial Value Data Header的Size, 32個Byte
        /// </summary>
        INITIALVALUEDATA_HEADER_SIZE = INITIALVALUEDATA_VERSION + 2,

        /// <summary>
        /// Non Retain Table能佔用的空間大小(目前都是97Byte)
        /// </summary>
        INITIALVALUEDATA_NONRETAIN_TABLE_SIZE = INITIALVALUEDATA_HEADER_SIZE + 2,

        /// <summary>
        /// Retain Offline 佔用的空間大小(目前是524Byte)
        /// </summary>
        INITIALVALUEDATA_RETAIN_TABLE_SIZE = INITIALVALUEDATA_NONRETAIN_TABLE_SIZE + 4,

        /// <summary>
        /// 所有Byte的CRC32 檢查碼
        /// </summary>
        INITIALVALUEDATA_CRC32_CHECKSUM = INITIALVALUEDATA_RETAIN_TABLE_SIZE + 4,
        /// <summary>
        /// Each member is the byte offset of a header field, the previous offset plus its size;
        /// CRC32 is at 12, reserve at 16 for 14 bytes, CRC16 at 30, and the header ends at 32.
        /// </summary>
        INITIALVALUEDATA_RESERVE=INITIALVALUEDATA_CRC32_CHECKSUM+4,
        /// <summary>
        /// CRC16 for diopls
        /// </summary>
        INITIALVALUEDATA_CRC16_CHECKSUM=INITIALVALUEDATA_RESERVE+14,
        /// <summary>
        /// Initial Value Data Header 的結束位置
        /// </summary>
        INITIALVALUEDATA_HEADER_END=INITIALVALUEDATA_CRC16_CHECKSUM+2

    } 
    #endregion

    #region DATA
    /// <summary>
    /// 用來描述檔案大小
    /// </summary>
    public enum DATA
    {
        /// <summary>
        /// Offline Saved的線圈變數所須佔用的資料長度
        /// </summary>
        COIL_SYMBOL_SIZE = 0,

        /// <summary>
        /// 標記符號佔用的資料長度
        /// </summary>
        REGISTER_SYMBOL_SIZE = DATA.COIL_SYMBOL_SIZE + 4,
    } 
    #endregion
}
