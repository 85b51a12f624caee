namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    /// <summary>
    /// 資料型態
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// UNKNOWN comes last, so its value depends on how many members precede it.
        /// </summary>
        WORD,

        BOOL,

        DWORD,

        REAL,

        BYTE,

        UNKNOWN,
        // used by the PLC device (123)
        LREAL,
        STRING
    }
}
