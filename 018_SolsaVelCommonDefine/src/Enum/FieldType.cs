namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// The values are fixed codes and not consecutive; members without an initializer take the
    /// previous value plus one, so TextEdit_WordTriggerState is 114 and TextEdit_Password is 123.
    /// </summary>
    public enum FieldType
    {
        TextEdit_Decimal = 0x03,
        TextEdit_Float = 0x05,
        TextEdit_Double = 0x07,
        TextEdit_String = 0x0F,
        TextEdit_Password_Field16 = 0x10,
        TextEdit_Ip = 0x11,
        CheckBox = 0x12,
        Combobox = 0x15,
        BitPar = 0x17,
        TextEdit_Mac = 0x18,
        Combobox_TimeZone = 0x19,
        TextEdit_Password_Base64 = 0x1B,
        Memo_String = 0x1C,
        TextEdit_UnicodeString = 0x1E,
        Combobox_NoRepeat = 0x20,
        ButtonEdit_BitValue = 110,
        TextEdit_BitValue = 111,
        ButtonEdit_WordAddress = 113,
        TextEdit_WordTriggerState,
        TextEdit_WordValue,
        ButtonEdit_PLCDeviceAddress = 116,
        TextEdit_PLCDeviceLength,
        ButtonEdit_LatchDeviceStartAdress = 118,
        TextEdit_LatchDeviceEndAddress,
        ButtonEdit_SocketFunctionAdress = 120,
        TextEdit_SocketFunctionLength,
        ButtonEdit_UserName = 122,
        TextEdit_Password,

        ButtonEdit_RTUBitValueAddress = 125,
        TextEdit_RTUBitValueLength = 126,
        PrefixString,
        TagName,
        // Names that the DDF parameter values use for the same field types.
        String = TextEdit_String,
        Ipv4Address = TextEdit_Ip,
        MacAddress = TextEdit_Mac,
        Unicode = TextEdit_UnicodeString,
        BASE64 = TextEdit_Password_Base64,
        timezone = Combobox_TimeZone,
        DropDownList = Combobox,
        HWConfigDropDownList = Combobox_NoRepeat,
        Text = Memo_String,
        StringLan = 200,
        STRING_L,
        STRINGG,
        Group,
        ObjectReference,
        DiscoverDevice,
        PortmappingButton,
        PortmappingButtonEX,
        LookUpEDS_Button,
        upButton,
    }
}
