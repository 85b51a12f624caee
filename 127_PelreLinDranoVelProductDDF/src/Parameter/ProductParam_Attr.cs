namespace PelreLin.DranoVel.Product.DDF.Parameter
{
    //除了"String, IpAddress, Checkbox, Combobox" 除外，目前FieldType的取值范围为 (1-7, 15-26)对应
    public enum FieldType : int
    {
        //目前FiledType值只允许取1-7 以及 15-26。
        Null = -1, //這個無用。
        /// <summary>
        /// Binary input carries a 0b or 0B prefix, octal a leading 0 and hexadecimal a 0x or 0X
        /// prefix.
        /// </summary>
        Binary = 1, //Bin值 注意：二进制之前缀：0b或0B -- 为了输入更直观。
        Octal, //八进制  注意：八进制之前缀: 0
        Decimal,//十进制
        Hexadecimal,//注意：16进制 之前缀：0x或0X
        SinglePrecisionFloatingPointNumber,//单精度浮点数
        FloatingPointNumber,//浮点数
        DoublePrecisionFloatingPointNumber,//双精度浮点数
        /*值8到14被忽略*/

        StringSingle = 15, //字符串
        Password,  //密码
        IPAddress, //IP
        Checkbox,//复选框
        Time,  //时间
        Date,   //日期
        Combobox,//组合框
        /*值22被忽略*/
        BitParameter = 23,  //比特数值
        MACAddress, ////MAC地址
        TimeZoneCombobox, //时区
        StringBase64,
        PasswordBase64,
        StringMuti,
        /*值29被忽略*/
        StringUnicode = 30,

        /// <summary>
        /// Combobox items are read from another parameter rather than listed on this one.
        /// </summary>
        ComboboxItmeFromOther = 31,//从另外一个参数读取（包含内置）

        ComboboxItemShare = 32,//共享实体项

        /// <summary>
        /// The values from 100 upward are stored as numbers in device files, so the existing
        /// numbers must stay as they are; new members go after 127 or in one of the gaps.
        /// </summary>
        DataExchangeStartAddressD = 100,   //数据交换起始地址D, 因为往往是偶数，如果出现奇数建议调整为偶数
        DataExchangeLengthD,	//数据交换长度D
        DataExchangeStartAddressM,	//数据交换起始地址M, 因为往往是偶数，如果出现奇数建议调整为偶数
        DataExchangeLengthM,	//数据交换长度M
        CPUModuleDProductStartAddress,  //CPU模块连接起始地址D值，车头是8300
        IOModuleRegisterProductStartAddress,	//IO模块连接起始地址-单一起始地址，车头是0801
        DataExchangeWordLength, //数据交换长度W
        CPUModuleMProductStartAddress,    //CPU模块连接起始地址-M值，车头是8100
        IOModuleCoilProductStartAddress,	//IO模块连接起始地址-M值，车头是0801
        DataExchangeBitLength,	//数据交换长度bit
        BitNumberParameter,  // Bit Number type
        BitStateParameter, // Bit State type
        /// <summary>
        /// Set explicitly to 113; it comes right after BitStateParameter at 112, so the numbering
        /// has no gap here.
        /// </summary>
        WordNumberParameter = 113,   // Word Number type
        WordStateParameter, // Word State type
        ValueParameter,
        NumberParameter,
        LengthParameter,
        LatchedDeviceStartAddress,
        LatchedDeviceFinalAddress,
        SocketFunctionAddressParameter, //Socket 功能地址 类型
        SocketFunctionLengthParameter,  //Socket 功能长度 类型
        UserNameParameter, // 只读 文本
        PasswordParameterReadOnly, // 只读 密码
        ContactStatus, // MODBUS Client的联机状态
        BitRTUCorrespondingParameter, // 功能码与BIT协议对应的参数value(跟随功能码改变)
        BitLengthParameter = 126,
        LREALParameter = 127,
    }

    // 各种参数类型
    public enum ParameterType : int
    {
        /// <summary>
        /// Order fixes the values 0 to 7, with None at 8; inserting a member renumbers every type
        /// after it.
        /// </summary>
        UnsignedBit_u1 = 0, UnsignedChar_u8, SignedShort_s16, UnsignedShort_u16,
        SignedLong_s32, UnsignedLong_u32, SignedFloat_fl32, SignedFloatDouble_fl64,
        None
    };
}
