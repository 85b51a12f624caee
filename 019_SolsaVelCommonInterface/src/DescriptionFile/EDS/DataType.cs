namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Values 0xC1 to 0xDE are the current type codes. The values 0x01 to 0x1A below are older
    /// codes, kept so older files can still be read.
    /// </summary>
    public enum DataType : byte
    {
        Empty = 0x00,
        BOOL = 0xC1,
        SINT = 0xC2,
        INT = 0xC3,
        DINT = 0xC4,
        LINT = 0xC5,
        USINT = 0xC6,
        UINT = 0xC7,
        UDINT = 0xC8,
        ULINT = 0xC9,
        REAL = 0xCA,
        LREAL = 0xCB,
        STIME = 0xCC,
        DATE = 0xCD,
        TIME_OF_DAY = 0xCE,
        DATE_AND_TIME = 0xCF,
        STRING = 0xD0,
        BYTE = 0xD1,
        WORD = 0xD2,
        DWORD = 0xD3,
        LWORD = 0xD4,
        STRING2 = 0xD5,
        FTIME = 0xD6,
        LTIME = 0xD7,
        ITIME = 0xD8,
        STRINGN = 0xD9,
        SHORT_STRING = 0xDA,
        TIME = 0xDB,
        EPATH = 0xDC,
        ENGUNIT = 0xDD,
        STRINGI = 0xDE,


        //已不建議使用的格式(規範文件會報錯，因此不建議使用)
        WORD_OBSOLETE = 0x01,
        /// <summary>
        /// Obsolete codes fill 0x01 to 0x1A, so they never collide with the 0xC1 and higher codes.
        /// </summary>
        UINT_OBSOLETE = 0x02,
        INT_OBSOLETE = 0x03,
        BOOL_OBSOLETE = 0x04,
        SINT_OBSOLETE = 0x05,
        DINT_OBSOLETE = 0x06,
        LINT_OBSOLETE = 0x07,
        USINT_OBSOLETE = 0x08,
        UDINT_OBSOLETE = 0x09,
        ULINT_OBSOLETE = 0x0A,
        REAL_OBSOLETE = 0x0B,
        LREAL_OBSOLETE = 0x0C,
        ITIME_OBSOLETE = 0x0D,
        TIME_OBSOLETE = 0x0E,
        FTIME_OBSOLETE = 0x0F,
        LTIME_OBSOLETE = 0x10,
        DATE_OBSOLETE = 0x11,
        TIME_OF_DAY_OBSOLETE = 0x12,
        DATE_AND_TIME_OBSOLETE = 0x13,
        STRING_OBSOLETE = 0x14,
        STRING2_OBSOLETE = 0x15,
        STRINGN_OBSOLETE = 0x16,
        SHORT_STRING_OBSOLETE = 0x17,
        BYTE_OBSOLETE = 0x18,
        DWORD_OBSOLETE = 0x19,
        LWORD_OBSOLETE = 0x1A
    }
}
