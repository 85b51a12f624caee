namespace PelreLin.DranoVel.Tag.Type
{
    /// <summary>
    /// 基礎類型
    /// </summary>
    public enum ElementaryDataType : byte
    {
        /// <summary>
        /// Boolean type
        /// </summary>
        BOOL,

        /// <summary>
        /// Byte type
        /// </summary>
        BYTE,

        /// <summary>
        /// WORD type
        /// </summary>
        WORD,

        /// <summary>
        /// DWORD type
        /// </summary>
        DWORD,

        /// <summary>
        /// LWORD type
        /// </summary>
        LWORD,

        /// <summary>
        /// Signed Short Integer type
        /// </summary>
        SINT,

        /// <summary>
        /// Integer type
        /// </summary>
        INT,

        /// <summary>
        /// Double Integer type
        /// </summary>
        DINT,

        /// <summary>
        /// Long Integer type
        /// </summary>
        LINT,

        /// <summary>
        /// Unsigned Short Integer type
        /// </summary>
        USINT,

        /// <summary>
        /// Unsigned Integer type
        /// </summary>
        UINT,

        /// <summary>
        /// Unsigned Double Integer type
        /// </summary>
        UDINT,

        /// <summary>
        /// Unsigned Long Integer type
        /// </summary>
        ULINT,

        /// <summary>
        /// Real type
        /// </summary>
        REAL,

        /// <summary>
        /// LReal type
        /// </summary>
        LREAL,

        /// <summary>
        /// single precision floating point number
        /// </summary>
        REAL48,

        /// <summary>
        /// String type
        /// </summary>
        STRING,

        /// <summary>
        /// Wide String type, Unicode format.
        /// </summary>
        WSTRING,

        /// <summary>
        /// Timer type
        /// </summary>
        TIMER,

        /// <summary>
        /// Counter type
        /// </summary>
        COUNTER,

        /// <summary>
        /// Step type
        /// </summary>
        STEP,

        /// <summary>
        /// Time type,單位是ms
        /// </summary>
        TIME,

        /// <summary>
        /// Long Int Time type, 單位是ns
        /// </summary>
        LTIME,

        /// <summary>
        /// Since 1992-01-01T00:00:00Z, valid until 2136-02-07T06:28:15Z.
        /// </summary>
        DATE,

        /// <summary>
        /// Same as DATE but with higher precision.
        /// </summary>
        LDATE,

        /// <summary>
        /// Hours since 00:00:00Z, valid until 24:00:00Z.
        /// </summary>
        TOD,

        /// <summary>
        /// Same as TOD but with higher precision.
        /// </summary>
        LTOD,

        /// <summary>
        /// Since 1992-01-01T00:00:00Z, valid until 2136-02-07T06:28:15Z.
        /// </summary>
        DT,

        /// <summary>
        /// Same as DT but with higher precision.
        /// </summary>
        LDT,

        /// <summary>
        /// Pointer data type
        /// </summary>
        POINTER,

        /// <summary>
        /// Tag pointer type
        /// </summary>
        T_POINTER,

        /// <summary>
        /// Comment Pointer type
        /// </summary>
        C_POINTER,

        /// <summary>
        /// Hardware Comment Pointer type
        /// </summary>
        HC_POINTER,

        /// <summary>
        /// Any Elementary data type or user-defined one dimension array type, 任意的ElementaryType類型變數，或是一維陣列型態變數
        /// </summary>
        ANY,

        /// <summary>
        /// user-defined data type(except for derived), 任意使用者定義的類型
        /// </summary>
        ANY_DERIVED,

        /// <summary>
        /// IEC Elementary Type
        /// </summary>
        ANY_ELEMENTARY,

        /// <summary>
        /// ANY_NUM, ANY_DURATION and ANY_BIT
        /// </summary>
        ANY_MAGNITUDE,

        /// <summary>
        /// ANY_REAL and ANY_INT.
        /// </summary>
        ANY_NUM,

        /// <summary>
        /// REAL, REAL48 & LREAL
        /// </summary>
        ANY_REAL,

        /// <summary>
        /// SINT, INT, DINT, LINT, USINT, UINT, UDINT and ULINT
        /// </summary>
        ANY_INT,

        /// <summary>
        /// 可以為BOOL, BYTE, WORD, DWORD, LWORD的BIT類型
        /// </summary>
        ANY_BIT,

        /// <summary>
        /// 可以為STRING或WSTRING
        /// </summary>
        ANY_STRING,

        /// <summary>
        /// DATE, TIME_OF_DAY, and DATE_AND_TIME defined in IEC 61131-3.
        /// </summary>
        ANY_DATE,

        /// <summary>
        /// Time or Long Time Duration.
        /// </summary>
        ANY_DURATION,

        /// <summary>
        /// Void return type of function.
        /// </summary>
        VOID,

        /// <summary>
        /// ArrayType
        /// </summary>
        ARRAY,
        // Kinds of pin that the ladder model tells apart from the types above.
        Reference,
        In_Out,
        POU_Instance,
        // A word read bit by bit (the VFD compare instructions take it beside WORD).
        BitWordStrct,
        // The device and motion types that the IntelliSense type lists name.
        INTEGER8,
        INTEGER16,
        INTEGER32,
        TIMER_DEVICE,
        COUNTER_DEVICE,
        REGISTER,
        HSC,
        CHAR,
        WCHAR,
        NETTIME,
        MC_DynamicLimitsType,
        EPA_AXIS_GROUP_OBJECT,
        ASMC_INSPECTION_TYPE,
        // Kinds the SFC editor checks typed names against: a device address, and a TRUE/FALSE literal.
        Address,
        TrueOrFalse,
        CTUD,
        CounterStruct,
        TimerStruct,
        // The motion controller's (117) own types in its variable type lists, beside the IEC ones above.
        INT16, UINT16, INT32, UINT32, INT64, UINT64, T_INT, T_DWORD, T_REAL, STIME, PULSE, FPULSE, OSCILLOSCOPE_SHIFT_INITIAL,
        // used by the ISP (VFD) programming (106)
        SingleShort, SingleJack, Long, Int64E, UWORD,
        // the AS motion types and a single bit, in the AS variable options (123)
        BIT, MC_AXIS_REF, MC_CAM_REF, MC_CAM_ID, MC_GEAR_IN_PARA_SET, MC_GEARPOSPARASET, MC_REFERENCE_PARA, MC_REFERENCING_SET,
        // the AH EMC and DVP variable option types (123, DranoVel half)
        EF, EFTYPE, ANY_ARRAY, BCD,
        // used by the PLC devices (123) var options
        REFERENCE_TO, REFERENCE_TO_CONSTANT, INTERFACE_, EnumEFTYPE, BIT_32
    }
}
