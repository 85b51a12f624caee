using System;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// The type of a parameter in ddf, indicating how to parse value and how to display on form.
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// Null
        /// </summary>
        Null = -1,
        /// <summary>
        /// Values 1 to 7 are numeric display formats. Their numbers follow on from Binary = 1.
        /// </summary>
        Binary = 1,
        Octal,
        Decimal,
        Hexadecimal,
        /// <summary>
        /// Values are implicit, so inserting a member here shifts every later number up to
        /// StringSingle.
        /// </summary>
        SinglePrecisionFloatingPointNumber,
        FloatingPointNumber,
        DoublePrecisionFloatingPointNumber,

        /// <summary>
        /// StringSingle is pinned at 15, so 8 to 14 are unused.
        /// </summary>
        StringSingle = 15,
        /// <summary>
        /// A text string that is editable, validating the field value upon submission, send to write in password format with masking.(Enter other than password)
        /// </summary>
        Password = 16,
        /// <summary>
        /// IP Display. Ex: 192.168.1.5
        /// </summary>
        IPAddress = 17,
        /// <summary>
        /// A checkbox object. Used for bit definition but each bit only have ON/OFF state.
        /// </summary>
        Checkbox = 18,
        /// <summary>
        /// Time string(hh:mm:ss) on form.
        /// </summary>
        Time = 19,
        /// <summary>
        /// Date string(yyyy/mm/dd) on form.
        /// </summary>
        Date = 20,
        /// <summary>
        /// Number 22 is not assigned.
        /// </summary>
        Combobox = 21,
        /// <summary>
        /// A unsigned short(16bit) on form.
        /// Used to send a 16 bit value that will be broken up into individual channel works in ranges 0-15, 16-31, 32-47,48-63
        /// </summary>
        BitParameter = 23,
        /// <summary>
        /// MAC Display. Ex: 112233-445566
        /// </summary>
        MACAddress = 24,
        /// <summary>
        /// A combobox on form and a write value on submission.
        /// </summary>
        TimeZoneCombobox = 25,
        /// <summary>
        /// A number string representing base64 on form, and a write value on submission.
        /// </summary>
        StringBase64 = 26,
        /// <summary>
        /// A text string that is editable, validating the field value upon submission, send to write in password format with masking.(Base64 format)
        /// </summary>
        PasswordBase64 = 27,
        /// <summary>
        /// Number 29 is not assigned.
        /// </summary>
        StringMuti = 28,
        /// <summary>
        /// A text string that can contain by following unicode.
        /// UTF-8 / UTF-16 / UTF-32 / UTF-32 big endian / ISO 8859-15(Latin-9)
        /// </summary>
        StringUnicode = 30,
        /// <summary>
        /// The names are kept as spelled, because renaming a member would change its string form
        /// when parsed or written by name.
        /// </summary>
        ComboboxItmeFromOther = 31,
        /// <summary>
        /// Both values are explicit, so reordering these two members keeps their numbers.
        /// </summary>
        ComboboxItemShare = 32,

        #region MS, not effect to current version.
        /// <summary>
        /// Values from 100 are explicit, so members may be added or reordered without shifting
        /// numbers.
        /// </summary>
        DataExchangeStartAddressD = 100,
        DataExchangeLengthD = 101,
        DataExchangeStartAddressM = 102,
        DataExchangeLengthM = 103,
        CPUModuleDProductStartAddress = 104,
        IOModuleRegisterProductStartAddress = 105,
        DataExchangeWordLength = 106,
        CPUModuleMProductStartAddress = 107,
        IOModuleCoilProductStartAddress = 108,
        DataExchangeBitLength = 109,
        BitNumberParameter = 110,
        /// <summary>
        /// 112 is not assigned in this range.
        /// </summary>
        BitStateParameter = 111,
        WordNumberParameter = 113,
        WordStateParameter = 114,
        ValueParameter = 115,
        NumberParameter = 116,
        LengthParameter = 117,
        LatchedDeviceStartAddress = 118,
        LatchedDeviceFinalAddress = 119,
        SocketFunctionAddressParameter = 120,
        SocketFunctionLengthParameter = 121,
        UserNameParameter = 122,
        PasswordParameterReadOnly = 123,
        ContactStatus = 124,
        BitRTUCorrespondingParameter = 125,
        BitLengthParameter = 126,
        /// <summary>
        /// 128 to 131, 134 and 135 are not assigned.
        /// </summary>
        LREALParameter = 127,
        /// <summary>
        /// Used in SETUP page.
        /// </summary>
        BEGIN_IP_PARAMETER = 132,
        /// <summary>
        /// Used in SETUP page.
        /// </summary>
        END_IP_PARAMETER = 133,
        /// <summary>
        /// Used in SETUP page.
        /// A combobox on form and a write value on submission.
        /// </summary>
        MONTH_PARAMETER = 136,
        /// <summary>
        /// Used in SETUP page.
        /// Time string(yyyy/mm/dd) on form.
        /// </summary>
        DATE_PARAMETER = 137,
        /// <summary>
        /// Used in SETUP page.
        /// </summary>
        UserNameParameterCustom = 138,
        /// <summary>
        /// These members have explicit numbers, so their order does not matter.
        /// </summary>
        PasswordParameterCustom = 139,
        CertificateParameterCustom = 140,
        SpecialCheckParameterA = 141,
        SpecialCheckParameterB = 142,
        #endregion

        // Field types of the load-cell module's parameters (LC wizard).
        BYTE, WORD, DWORD, ANYBASE1, ANYBASECHOICE, RELATIVE, REPEATSTART, ASCII, UTF8, CHOICE, TABLE,
        BITTABLEDWORD, HEXI2, HEXI4, INCRSIGN, INTEGER, INTEGER2, INTEGER4, UINTEGER, UINTEGER2, UINTEGER4,
        IP, FLOAT, YORN, BitField, Double, Float, RealNum, UPointPosition,
        // Field types of the device parameters (parameter setting).
        ADCPoint, ADCTable, Any, AnyString, AsciiStr, BCD, BXM, Bit, Boolean, Byte, CMDDataExport, DWord, DeviceID,
        Enum16_B, Enum32_B, Enum8, EnumString, EthernetMACAddress, FTPConnect, FTPFileManagement,
        FTPFileZillaConnect, FileTransfer, FunctionButton, GroupName, GroupName4, HexBCD, HexBit, HexByte, HexWord,
        Hid_Double, Hid_EnumString, Hid_Float, Hid_String_64, HiddenString, HiddenString_Dec,
        IP_Class_B, IP_Class_C, Int16, Int16_B, Int24, Int32, Int32_B, Int32_W, Int64, Int8, IntegerString,
        IntelliDrawName, Long, NFSDirectory, NFSDirectoryFile, NvMemory, ParameterName, PasswordSpecific,
        PasswordVerify, PieChart, RIOMonitorData, Record, RemoteIO, RingBuffer, SDWord, SLong, SafetyValidationpeed,
        ScriptSequence16Bytes, ScriptSequence24Bytes, ScriptSequence32Bytes, ScriptSequence39Bytes, Section,
        ServoUnitsMaxSpeed, SingleRIOContent, String, UByte, UDWord, UIntegerString, ULong, UWord, UnitName,
        VirtuallGroupPage, VirtuallTabPage, Word,
        // Field types of the temperature controller's parameter files.
        AlarmRecordMonitor, FieldTypeBitEnum, FieldTypeBitField, FieldTypeBool, FieldTypeCOUNT, FieldTypeCustomStringEnumPair, FieldTypeDate, FieldTypeDynamicEnum, FieldTypeDynamicEnumIndex, FieldTypeEPATH, FieldTypeEmail, FieldTypeEnum, FieldTypeFloat, FieldTypeIECTime, FieldTypeIP, FieldTypeKEYSWITCH,
        FieldTypeName, FieldTypePassword, FieldTypeSigned, FieldTypeString, FieldTypeString32, FieldTypeString64, FieldTypeTime, FieldTypeUInt64, FieldTypeUnsigned, FunctionCodeCombobox, HexNumberInput, Hidden, Icon, LinkComboBox, LinkText, Monitor,
        MultipleCheckBox, PasswordBox, PasswordTextBox, PasswordTextBoxLongSize, RegStateComboBox, RegisterBitEnumCombobox, RegisterBitEnumStateCombobox, RegisterEnumCombobox, RegisterItemEnumCombobox, RegisterItemEnumStateCombobox, SbaRegisterBitMask, SbaSymbolEditor, TextBox, TextBoxLongSize, TriStateCheckBox,
        // Field type of the servo drive's bit-mapped parameters (shown in hexadecimal).
        Bitmap,
        // Field types of the drive's (VFD) parameters.
        decimalData, decimalDataWithDotNumber, decimalDataWithSpace, BitParentParam, IEEE754,
        VFD_USR_String, Value,
        // Field types of the motion controller's (117) parameter description files, read by name.
        AlphaPanel, Ascii_p, AutoLenString128, Combo2, ComboCheckbox, ComboboxImage, ComboboxText, Decnum, Degree, DeviceAddress, Directional, DoubleLongIntegerFloat,
        DoubleLongSignedInteger, DoubleLongUnsignedInteger, Event, FileLocation, HardwareSelect, HexASCII, HexName, HexNumeric, HexNumericPanelAxis, HexNumericWindowAxis, HexascII,
        Hexascii, HideMode, ImportExportFilePath, ItemSelective, LadderFourLatterValue, LocalDeviceAddress, LocalDeviceAddressRange, LongIntegerFloat, MachineMotionProject,
        ModuleAddressRange, Month, MotionAxisRange, ProductFunctionComboBox, ProductFunctionSwitch, RadioButton, RegisterBitDeviceOnlyBit17XX, RegisterBitDeviceReadOnly,
        RegisterBitDeviceReadWrite, RegisterWordDeviceOnlyBit17XX, RegisterWordDeviceReadOnly, RegisterWordDeviceReadWrite, RegisterWordDeviceStatusReadOnly, RemoteDeviceAddress,
        RemoteDeviceAddressRange, Selectable, Signed7, Signed8, SignedDecimalComboBox, StationRange, String128, String16, String32, String64, StringAndASCII,
        StringLongPasswordReadOnly, StringLongPasswordReadWite, StringName, StringNumberOnlyReadOnly, StringNumberOnlyReadWite, StringShortPasswordReadOnly,
        StringShortPasswordReadWite, Switch, Texts, TimeType, UIntIPEnCode, UIntIPString, UnicodeComboBox, UnitRange, Unknow, UnsignedDecimal, UnsignedDecimalComboBox,
        UnsignedNumeric, UnsignedNumericAbsolute, UnsignedNumericNoUnit, UnsignedNumericSoftware, UserPassword, WordRegister, ZipFile, epcuurl, ipgateway, ipmask, ipvalue,
        // Field types of the PLC parameter setting and IIoT pages (123).
        CH2_0_IpAddress, C_HtmlFile0, DColorPath, DPW_MachineIP, DataTime, Ethernet4Bytes, FILE_NAME, FILE_TO_RAM, FileName, FormulaClientIP, FormulaIPAddr,
        FormulaRequestIPaddr, FormulaResponseIPaddr, FormulaUdpIP, GalaxyStyle, HardwareMQTopic, MULTI_BIT_BOOL, NC, OpAlarmField, OpBitCheckBoxField,
        OpBitPatchCheckBoxField, OpBitPatchConstCheckBoxField, OpCheckBoxField, OpComboBoxField, OpDateTimeField, OpExpressionText, OpFileField, OpHMIText,
        OpHalfText, OpLoginCheckBoxField, OpLoginPasswordField, OpLoginUserNameField, OpMessageField, OpMessageField1, OpNetBlockEnableField, OpNetworkAddress,
        OpNodeBlockEnableField, OpRegAlarmField, OpRunTimeField, OpRuntimeStateField, OpSignedAddress, OpTextField, OpTextish, PLCBindingString,
        PLCHiddenString, TEXT, UPLOAD_JS, 列举型, 证书,
        // Field types of the module parameter setting pages of the AS/DVP/remote-IO modules (123).
        DOTBASED, MAC, REFNUM, IPv4, GATEWAY, DNS, VERSION, MOTIONPARAMEOPTION, ENCODE, SubnetMask, ENCRYPT_STRING, Type_10, Type_17, Type_1b,
        Type_1e, Type_7b, BitType, ComList, CustomCanChange, CustomIPList, ErrorLog, BinaryData, CustomList, CustomDecimalList, UInt64Digital,
        Integer64Digital, RawDigital, Unicode, VisibleString, BASE64, OctetString, Ipv4Addr, MacAddr, TimeOfDayAndDate, MacInterpretation,
        IecTimeDate, x10_evoASCIIType, x11_NAType, x17_bitType, x1B_unicodeASCIIType, x1E_unicodeType, x6E_NAType, x71_NAType, x74_NAType, x78_NAType,
        x7B_evoUnicodeASCIIType, x7D_NAType, x84_NAType, x85_NAType, PlcBitEnum, BIT_MASKING, Index, Base64Text, ExtensionPath, UDTPath, Label,
        Logical, IPv4Mask, IPv4Gateway, Syslabel, BitFieldArray16,
        // used by the PLC device (123)
        RegisterStateComboBox,
        // Field types of the PLC parameter, show-setting and FFTP (IIoT) pages (123)
        AccountParm, Address, BitMC, ComboBoxList, Data_11, Data_13, Data_15, Data_17, Data_61, Data_62, Data_64,
        DiaPlcAddressRange, DiaPlcBitAddress, DiaPlcBitAddressCounter, DiaPlcBitAddressDictate, DiaPlcBitAddressInput,
        DiaPlcBitAddressOutput, DiaPlcBitAddressSelect, DiaPlcDecimalList, DiaPlcDecimalListDualMode,
        DiaPlcDecimalListDualModeFuncIntvl, DiaPlcDecimalListDualModeIntvlIOInput, DiaPlcSpecial500, DiaPlcSpecial501,
        DiaPlcUserPwdLockMessage, Enable, IPAddressMC, IPPort, IPPortMC, ItemPassword, ItemText, LicenseFile, LoginToken,
        MACAddressMC, MultiValue, MultiValueMC, MultiValuePassword, OnOffMC, ReadonlyItemText, RegieterStateNode, RegieterValueNode,
        RegisterBit, RegisterComboBox, RegisterDescription, RegisterEnumStateNode, RegisterEnumStringNode, RegisterHex16Title,
        RegisterHex4Title, RegisterHex8Title, RegisterNameTitle, RegisterStateBit, RegisterStateComboBoxEx,
        RegisterStateHex4Title, RegisterStateTitle, RegisterStateTypeAbsoluteComboBox, RegisterStateTypeComboBox,
        RegisterTypeAbsoluteComboBox, RegisterTypeComboBox, RegisterTypeOffAbsoluteComboBox, RegisterTypeOffComboBox,
        ScopeSignal2ValueNode, ScopeSignalCaptureMethodNode, ScopeSignalValueNode, StringMC, String_10, String_30,
        String_CreateAddrBankCode, TextAll, TimeText, TimeZone,
        // used by the network topology designer (093)
        Hex16
    }
}
