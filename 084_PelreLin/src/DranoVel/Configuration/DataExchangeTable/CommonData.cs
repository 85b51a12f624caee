/*
 * Holds the settings of one row in a PLC data exchange table and validates the register text typed
 * into it. Static and instance helpers parse register strings in dotted (word.bit) or plain form,
 * match them against a list of RegisterUnit entries, and rewrite accepted input into a normalized
 * or IEC 61131-3 style text. Changing the selected read or write data type reloads that side's
 * local and remote registers from RegisterTables, so RegisterTables should be set before a type is
 * selected. Master device data is fetched on demand through an event, and ClearData releases the
 * row's collections and references.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using PelreLin.DIAStudio.Configuration.DataExchangeTable;
using Parser = PelreLin.DranoVel.Product.DDF.Parser;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;


namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    /// <summary>
    /// Bindable view model base for one exchange row; derived classes override the virtual length,
    /// range and monitor checks.
    /// </summary>
    public class CommonData : ViewModelBase
    {

        #region event
        /// <summary>
        /// The owner subscribes to supply the master device on request; only
        /// GetMasterDeviceInformation raises it.
        /// </summary>
        public event Func<MasterDevInfo> GetMasterDeviceInformationEvent;

        #endregion

        #region Static method
        /// <summary>
        /// If TryParse success, registerTable will not be null
        /// If TryParse fail, registerTable will be null
        /// </summary>
        public static bool ParsingPLCRegisterNameAndAddress(string register, Parser.Type dataType, List<RegisterUnit> regTblList, out RegisterUnit registerTable, out string registerAddress)
        {
            // Result stays false unless a matching register table is found at the end.
            bool isSuccess = false;
            string registerName = null;
            registerTable = null;
            registerAddress = string.Empty;

            // ex: D10.1
            if (register == null)
            {
                return isSuccess;
            }

            // Dotted form, e.g. D10.1: the name selects the table and the address keeps the word
            // and bit parts.
            if (RegexHelper.IsValidCanDotAddrForPLC(register))
            {
                string deviceString;
                string decimalString;
                RegexHelper.TryParseCanDotAddrForPLC(register, out registerName, out deviceString, out decimalString);

                // ex: D100 %MD100 %MW100 %MB100 %MX100
                if (RegexHelper.IsValidCanDotValuesForIEC61131_3(register))
                {
                    // IEC forms match a table whose DeviceName contains the parsed name, while
                    // plain names need exact equality; in both cases the first entry in list order
                    // with the same data type wins.
                    registerTable = regTblList.Find(regTbl => regTbl.DeviceName.Contains(registerName) && regTbl.Type == dataType);
                }
                else
                {
                    registerTable = regTblList.Find(regTbl => regTbl.DeviceName.Equals(registerName) && regTbl.Type == dataType);
                }

                // For D10.1 the address becomes "10.1"; it is set even when no table matched.
                registerAddress = deviceString + "." + decimalString;
            }

            // ex: D10 %MD10 %MW10 %MB10 %MX10
            if (RegexHelper.IsValidNonDotAddrForPLC(register))
            {
                // This check runs after the dotted one, and when it matches, its name, address and
                // table replace the earlier results.
                RegexHelper.TryParseNonDotAddrForPLC(register, out registerName, out registerAddress);

                // ex: D100 %MD100 %MW100 %MB100 %MX100
                if (RegexHelper.IsValidNonDotValuesForIEC61131_3(register))
                {
                    registerTable = regTblList.Find(regTbl => regTbl.DeviceName.Contains(registerName) && regTbl.Type == dataType);
                }
                else
                {
                    registerTable = regTblList.Find(regTbl => regTbl.DeviceName.Equals(registerName) && regTbl.Type == dataType);
                }

            }

            // Success depends only on finding a table, not on whether the address lies inside that
            // table's range.
            if (registerTable == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the single character after the percent sign, so "%MW100" gives "M"; input
        /// without a leading percent sign, and null or empty input, comes back unchanged.
        /// </summary>
        public string ParseRegisterNameFromIEC_Format(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                if (input.StartsWith("%"))
                {
                    // Keeps only the memory area letter and drops the size letter and the number.
                    input = input.Substring(1, 1);
                }
            }

            return input;
        }

        /// <summary>
        /// Reads the size letter of an IEC address, such as "W" in "%MW100", and maps it to
        /// Parser.Type by the enum's description text.
        /// </summary>
        public Parser.Type ParseDataTypeFromIEC_Format(string input)
        {
            // Returned for null, empty, short or non-percent input.
            Parser.Type type = Parser.Type.INVAILD;

            if (!string.IsNullOrEmpty(input))
            {
                // Length must exceed 2 so that index 2 exists, e.g. "%MW" is the shortest accepted
                // input.
                if (input.StartsWith("%") && input.Length > 2)
                {
                    input = input.Substring(2, 1);
                    type = EnumHelper.GetEnumFromDescription<Parser.Type>(input);
                }
            }

            return type;
        }

        /// <summary>
        /// Rewrites a register string that passes the PLC text format check, keeping the full
        /// address when isNeedAddress is true and only the parsed register name otherwise; any
        /// other string is returned as given.
        /// </summary>
        public string ToIEC61131_TextFormatConverter(RegisterUnit registerUnit, string curValue, bool isNeedAddress)
        {
            // convert curValue to IEC61131 Text Format
            if (RegexHelper.IsValidTextFormatAddrForPLC(curValue))
            {
                string registerName = string.Empty;
                string value = string.Empty;
                string registerType = EnumHelper.GetDescription(registerUnit.Type);

                // Dotted input such as D10.3 is rebuilt as name + word + "." + bit, or reduced to
                // the name alone.
                if (RegexHelper.IsValidCanDotAddrForPLC(curValue))
                {
                    string deviceString;
                    string decimalString;
                    RegexHelper.TryParseCanDotAddrForPLC(curValue, out registerName, out deviceString, out decimalString);

                    if (isNeedAddress)
                    {
                        curValue = registerName + deviceString + "." + decimalString;
                    }
                    else
                    {
                        curValue = registerName;
                    }
                }

                // This test sees curValue as already rewritten by the dotted branch, so it acts on
                // the new text.
                if (RegexHelper.IsValidNonDotAddrForPLC(curValue))
                {
                    RegexHelper.TryParseNonDotAddrForPLC(curValue, out registerName, out value);

                    if (isNeedAddress)
                    {
                        curValue = registerName + value;
                    }
                    else
                    {
                        curValue = registerName;
                    }
                }
            }

            return curValue;
        }

        /// <summary>
        /// Strips IEC decoration from an address and leaves strings that are not in IEC form
        /// untouched.
        /// </summary>
        public string RemoveIEC61131_TextFormatConverter(string curValue)
        {
            if (curValue == null)
                return curValue;

            if (RegexHelper.IsValidNonDotValuesForIEC61131_3(curValue) ||
               RegexHelper.IsValidCanDotValuesForIEC61131_3(curValue))
            {
                // Keeps only I, Q, M in either case, dots and digits, so "%MW100" becomes "M100"
                // and "%MX10.3" becomes "M10.3".
                curValue = Regex.Replace(curValue, "[^IQMiqm\\.0-9]", "");
            }

            return curValue;
        }

        #endregion

        #region private field
        /// <summary>
        /// Backing value for RegisterTables, which raises no change notification, unlike the
        /// GetProperty-based properties.
        /// </summary>
        private RegisterTables registerTables;
        /// <summary>
        /// Backing fields for the two length lists, which use the ref overload of SetProperty.
        /// </summary>
        private ObservableCollection<string> readLengthList;
        private ObservableCollection<string> writeLengthList;
        #endregion

        #region property

        /// <summary>
        /// The setter stores one more than it receives: setting 0 stores 1, and writing back a
        /// value just read raises it by one each time.
        /// </summary>
        public int RowNumber
        {
            get => GetProperty(() => RowNumber);
            set => SetProperty(() => RowNumber, ++value);
        }

        //Enable
        public bool IsDataExEnable
        {
            get { return GetProperty(() => IsDataExEnable); }
            set { SetProperty(() => IsDataExEnable, value); }
        }

        //Slave
        public ObservableCollection<DeviceNameItem> SlaveDeviceNameItemList
        {
            get { return GetProperty(() => SlaveDeviceNameItemList); }
            set { SetProperty(() => SlaveDeviceNameItemList, value); }
        }

        /// <summary>
        /// Null is ignored, so once a device is selected the property cannot be emptied through
        /// this setter.
        /// </summary>
        public DeviceNameItem SelectedSlaveDeviceName
        {
            get { return GetProperty(() => SelectedSlaveDeviceName); }
            set
            {
                if (value != null)
                {
                    SetProperty(() => SelectedSlaveDeviceName, value);
                }
            }
        }

        public DeviceNameItem TmpSelectedSlaveDeviceName

        {
            get;
            set;
        }

        /// <summary>
        /// Null is ignored, and an unchanged value returns early without reloading registers.
        /// </summary>
        public string SelectedReadDataType
        {
            get { return GetProperty(() => SelectedReadDataType); }
            set
            {
                if (value != null)
                {
                    if (value == SelectedReadDataType)
                    {
                        return;
                    }

                    // The value is stored before the reload because SetReadRegDefaultConfig reads
                    // it back through GetSelectedReadDataType.
                    SetProperty(() => SelectedReadDataType, value);

                    // IsNeedUpdate is true only for the duration of the reload and is reset to
                    // false afterwards.
                    IsNeedUpdate = true;
                    SetReadRegDefaultConfig();
                    IsNeedUpdate = false;
                }
            }
        }

        /// <summary>
        /// Mirrors SelectedReadDataType for the write side, with the same null, unchanged-value and
        /// reload rules.
        /// </summary>
        public string SelectedWriteDataType
        {
            get { return GetProperty(() => SelectedWriteDataType); }
            set
            {
                if (value != null)
                {
                    if (value == SelectedWriteDataType)
                    {
                        return;
                    }

                    SetProperty(() => SelectedWriteDataType, value);

                    // Raised only while SetWriteRegDefaultConfig fills WriteLocalReg and
                    // WriteRemoteReg.
                    IsNeedUpdate = true;
                    SetWriteRegDefaultConfig();
                    IsNeedUpdate = false;
                }
            }
        }

        public IDeviceDescription DeviceDescription
        {
            get;
            set;
        }

        //Device information
        public string SlaveProductType
        {
            get;
            set;
        }

        public string SlaveProductCode
        {
            get;
            set;
        }

        public ProductClassCode SlaveProductClass
        {
            get;
            set;
        }
        public RegisterTables RegisterTables
        {
            get => registerTables;
            set => registerTables = value;
        }

        public string ReadLocalReg
        {
            get { return GetProperty(() => ReadLocalReg); }
            set { SetProperty(() => ReadLocalReg, value); }
        }
        public string WriteLocalReg
        {
            get { return GetProperty(() => WriteLocalReg); }
            set { SetProperty(() => WriteLocalReg, value); }
        }
        public string ReadRemoteReg
        {
            get { return GetProperty(() => ReadRemoteReg); }
            set { SetProperty(() => ReadRemoteReg, value); }
        }
        public string WriteRemoteReg
        {
            get { return GetProperty(() => WriteRemoteReg); }
            set
            {
                SetProperty(() => WriteRemoteReg, value);

            }
        }
        public string ReadLengthTitle
        {
            get { return GetProperty(() => ReadLengthTitle); }
            set { SetProperty(() => ReadLengthTitle, value); }
        }
        public ValueRange ReadLengthValueRange
        {
            get;
            set;
        }
        public uint ReadLength
        {
            get { return GetProperty(() => ReadLength); }
            set { SetProperty(() => ReadLength, value); }
        }
        public string WriteLengthTitle
        {
            get { return GetProperty(() => WriteLengthTitle); }
            set { SetProperty(() => WriteLengthTitle, value); }
        }
        public ValueRange WriteLengthValueRange
        {
            get;
            set;
        }
        public uint WriteLength
        {
            get { return GetProperty(() => WriteLength); }
            set { SetProperty(() => WriteLength, value); }
        }

        /// <summary>
        /// Exposed directly through its backing field so callers and views share the same
        /// collection instance.
        /// </summary>
        public ObservableCollection<string> ReadLengthList
        {
            get { return readLengthList; }
            set
            {
                SetProperty(ref readLengthList, value, () => ReadLengthList);
            }
        }
        public ObservableCollection<string> WriteLengthList
        {
            get { return writeLengthList; }
            set
            {
                SetProperty(ref writeLengthList, value, () => WriteLengthList);
            }
        }

        public string MonitorStatusText
        {
            get { return GetProperty(() => MonitorStatusText); }
            set { SetProperty(() => MonitorStatusText, value); }
        }
        public string MonitorStatus
        {
            get { return GetProperty(() => MonitorStatus); }
            set { SetProperty(() => MonitorStatus, value); }
        }
        public string MonitorErrorDescription
        {
            get { return GetProperty(() => MonitorErrorDescription); }
            set { SetProperty(() => MonitorErrorDescription, value); }
        }
        /// <summary>
        /// Plain flag with no change notification; the data type setters raise it around their
        /// register reloads.
        /// </summary>
        public bool IsNeedUpdate
        {
            get;
            set;
        }

        public int PortNumber
        {
            get;
            set;
        }
        #endregion

        public CommonData()
        {

        }

        /// <summary>
        /// The base version only enables the exchange and ignores masterDevInfo; derived classes
        /// can override to apply more defaults.
        /// </summary>
        public virtual bool SetDefaultConfig(MasterDevInfo masterDevInfo = null)
        {
            IsDataExEnable = true;
            return true;
        }

        /// <summary>
        /// Fills the write-side local and remote registers with the first register of the selected
        /// write type, or WORD when none is chosen; nothing changes while RegisterTables is null.
        /// </summary>
        public virtual void SetWriteRegDefaultConfig()
        {
            Parser.Type dataType = GetSelectedWriteDataType();
            if (this.RegisterTables != null)
            {
                WriteLocalReg = this.RegisterTables.WriteLocalFirstReg(dataType);
                WriteRemoteReg = this.RegisterTables.WriteRemoteFirstReg(dataType, null);
            }
        }

        /// <summary>
        /// Same as the write version, using the selected read type and the read-side registers.
        /// </summary>
        public virtual void SetReadRegDefaultConfig()
        {
            Parser.Type dataType = GetSelectedReadDataType();
            if (this.RegisterTables != null)
            {
                ReadLocalReg = this.RegisterTables.ReadLocalFirstReg(dataType);
                ReadRemoteReg = this.RegisterTables.ReadRemoteFirstReg(dataType, null);
            }
        }

        /// <summary>
        /// Returns WORD when no read type is selected; otherwise the name is parsed ignoring case.
        /// </summary>
        public Parser.Type GetSelectedReadDataType()
        {
            Parser.Type type = Parser.Type.WORD;
            if (SelectedReadDataType == null)
            {
                return type;
            }
            // When parsing fails, TryParse leaves type at the enum's default value, not at WORD.
            Enum.TryParse(SelectedReadDataType, true, out type);
            return type;
        }

        /// <summary>
        /// Write-side counterpart with the same WORD default and parse rules.
        /// </summary>
        public Parser.Type GetSelectedWriteDataType()
        {
            Parser.Type type = Parser.Type.WORD;
            if (SelectedWriteDataType == null)
            {
                return type;
            }
            Enum.TryParse(SelectedWriteDataType, true, out type);
            return type;
        }

        /// <summary>
        /// Renames the first slave entry whose DeviceID matches; no match leaves the list
        /// unchanged, and SlaveDeviceNameItemList must not be null.
        /// </summary>
        public void UpdateDeviceName(string deviceID, string deviceName)
        {
            DeviceNameItem deviceNameItem = SlaveDeviceNameItemList.FirstOrDefault(subItem => subItem.DeviceID == deviceID);
            if (deviceNameItem != null)
            {
                deviceNameItem.DisplayName = deviceName;
            }
        }

        public MasterDevInfo GetMasterDeviceInformation()
        {
            // Yields null when nobody subscribes; with several handlers, the value from the last
            // one is returned.
            return GetMasterDeviceInformationEvent?.Invoke();
        }

        /// <summary>
        /// Validates and normalizes a master register for the read or write side, using that side's
        /// selected data type; source is expected to be a List&lt;RegisterUnit&gt;.
        /// </summary>
        public bool CheckMasterTextFormat(object source, RWAttribute attribute, ref string register, ref string errContent)
        {
            bool isCorrect = true;
            var registerTableList = source as List<RegisterUnit>;
            if (attribute == RWAttribute.Read)
            {
                // Enum.Parse is case-sensitive and throws for a null or unknown name, so a read
                // data type must be selected before this call.
                Parser.Type selectedType = (Parser.Type)Enum.Parse(typeof(Parser.Type), SelectedReadDataType);
                if (selectedType == Parser.Type.BIT)
                {
                    // Bit selections are checked against WORD register tables, so a bit address is
                    // validated as a word register.
                    selectedType = Parser.Type.WORD;
                }
                isCorrect = CheckPLCDeviceTextFormat(registerTableList, ref register, selectedType, ref errContent);
            }
            else
            {
                // Any attribute other than Read is treated as the write side.
                Parser.Type selectedType = (Parser.Type)Enum.Parse(typeof(Parser.Type), SelectedWriteDataType);
                if (selectedType == Parser.Type.BIT)
                {
                    selectedType = Parser.Type.WORD;
                }
                isCorrect = CheckPLCDeviceTextFormat(registerTableList, ref register, selectedType, ref errContent);
            }
            return isCorrect;
        }

        /// <summary>
        /// On success, register is rewritten to a normalized form; on failure, errContent receives
        /// a localized message and false is returned. Dotted input needs a CanDot table and is
        /// checked for both the word and bit ranges, while plain input is checked for the word
        /// range, taking octal tables into account.
        /// </summary>
        public bool CheckPLCDeviceTextFormat(List<RegisterUnit> registerTableList, ref string register, Parser.Type selectedDataType, ref string errContent)
        {
            bool isCorrect = true;

            // Text that fails the basic PLC format is rejected before any table lookup.
            if (!RegexHelper.IsValidTextFormatAddrForPLC(register))
            {
                isCorrect = false;
                string error = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_NO_MATCHED_ITEM");
                errContent = error;
                return isCorrect;
            }

            // Dotted form: the name is taken in upper case so that table names match regardless of
            // the case typed.
            if (RegexHelper.IsValidCanDotAddrForPLC(register))
            {
                string registerName;
                Parser.RegisterUnit registerTable = null;
                string deviceString;
                string decimalString;
                RegexHelper.TryParseCanDotAddrForPLC(register, out registerName, out deviceString, out decimalString);
                registerName = registerName.ToUpper();

                if (RegexHelper.IsValidCanDotValuesForIEC61131_3(register))
                {
                    // Only tables that allow a dotted address qualify here, in addition to the
                    // name and type match.
                    registerTable = registerTableList.Find(regTbl => regTbl.DeviceName.Contains(registerName) && regTbl.Type == selectedDataType && regTbl.CanDot == true);
                }
                else
                {
                    registerTable = registerTableList.Find(regTbl => regTbl.DeviceName.Equals(registerName) && regTbl.Type == selectedDataType && regTbl.CanDot == true);
                }

                // A missing table or an empty bit part is reported as no matched item.
                if (registerTable == null || string.IsNullOrEmpty(decimalString))
                {
                    isCorrect = false;
                    string error = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_NO_MATCHED_ITEM");
                    errContent = error;
                    return isCorrect;
                }

                // When the word part is blank, the range checks and rewrite are skipped and the
                // text is accepted as typed.
                if (!string.IsNullOrWhiteSpace(deviceString))
                {
                    // Register Number
                    int registerStart = Convert.ToInt32(registerTable.DeviceStart);
                    // Table bounds are compared as int, while the typed word is read as long so
                    // that long input can still be compared.
                    int registerEnd = Convert.ToInt32(registerTable.DeviceEnd);
                    long registerValue;
                    try
                    {
                        registerValue = Convert.ToInt64(deviceString);
                    }
                    catch (OverflowException)
                    {
                        // An overflowing number becomes long.MaxValue, which is above any int
                        // bound and so always reports out of range.
                        registerValue = long.MaxValue;
                    }
                    // With a table range of 0 to 9999, typing 10000 fails and the message ends
                    // with that 0 to 9999 range.
                    if (registerValue < registerStart || registerValue > registerEnd)
                    {
                        isCorrect = false;
                        string error = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE");
                        ValueRange valueRange = new ValueRange(registerStart.ToString(), registerEnd.ToString(), System.Globalization.NumberStyles.Integer);
                        errContent = error + valueRange.ShowValueRangeStyle1();
                        return isCorrect;
                    }

                    // Bit Number
                    if (!string.IsNullOrWhiteSpace(decimalString))
                    {
                        // The bit number is checked against the table's DotRange the same way, and
                        // overflow again lands out of range.
                        long bitValue;
                        try
                        {
                            bitValue = Convert.ToInt64(decimalString);
                        }
                        catch (OverflowException)
                        {
                            bitValue = long.MaxValue;
                        }
                        if (bitValue < registerTable.DotRange.LowerBound || bitValue > registerTable.DotRange.UpperBound)
                        {
                            isCorrect = false;
                            string error = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_BIT_NUMBER_IS_OUT_OF_RANGE");
                            ValueRange valueRange = new ValueRange(registerTable.DotRange.LowerBound.ToString(), registerTable.DotRange.UpperBound.ToString(), System.Globalization.NumberStyles.Integer);
                            errContent = error + valueRange.ShowValueRangeStyle1();
                            return isCorrect;
                        }
                    }

                    // Rebuilt with the upper-case name, e.g. "d10.3" becomes "D10.3" when the
                    // format check accepts the lower case.
                    register = registerName.ToString() + deviceString.ToString() + "." + decimalString.ToString();

                    // ex: D100 %MD100 %MW100 %MB100 %MX100
                    if (registerTable.isSupportIEC61131)
                    {
                        // Tables marked for IEC 61131 get the address converted with the full
                        // address kept.
                        register = ToIEC61131_TextFormatConverter(registerTable, register, isNeedAddress: true);
                    }
                }
            }
            else if (RegexHelper.IsValidNonDotAddrForPLC(register))
            {
                // Plain form without a bit part.
                string registerName;
                string value;
                Parser.RegisterUnit registerTable = null;

                // The parsed name is upper-cased like in the dotted branch before matching.
                RegexHelper.TryParseNonDotAddrForPLC(register, out registerName, out value);
                registerName = registerName.ToUpper();

                // ex: D100 %MD100 %MW100 %MB100 %MX100
                if (RegexHelper.IsValidNonDotValuesForIEC61131_3(register))
                {
                    // Unlike the dotted branch, CanDot is not required for a table to match here.
                    registerTable = registerTableList.Find(regTbl => regTbl.DeviceName.Contains(registerName) && regTbl.Type == selectedDataType);
                }
                else
                {
                    registerTable = registerTableList.Find(regTbl => regTbl.DeviceName.Equals(registerName) && regTbl.Type == selectedDataType);
                }

                // A missing table or an empty number is reported as no matched item.
                if (registerTable == null || string.IsNullOrEmpty(value))
                {
                    isCorrect = false;
                    string error = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_NO_MATCHED_ITEM");
                    errContent = error;
                    return isCorrect;
                }

                if (!string.IsNullOrWhiteSpace(value))
                {
                    ulong regValue;
                    try
                    {
                        // Any parse failure, including overflow, non-digits or a minus sign, falls
                        // to the catch and is shown as a digit range error.
                        regValue = Convert.ToUInt64(value);

                        // Octal tables reject digits 8 and 9, e.g. "18", even though the text
                        // parsed as a number.
                        if (registerTable.InputBase == InputBase.OCTAL && !RegexHelper.IsValidValuesOnlyForOctalDigits(value))
                        {
                            isCorrect = false;
                            errContent = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_PLEASE_ENTER_THE_VALUE_IN_OCTAL_DATA_FORMAT");
                            return isCorrect;
                        }
                    }
                    catch (Exception)
                    {
                        isCorrect = false;
                        string error = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE");
                        ValueRange digitRange = new ValueRange(registerTable.DeviceStart.ToString(), registerTable.DeviceEnd.ToString(), System.Globalization.NumberStyles.Integer);
                        errContent = error + digitRange.ShowValueRangeStyle1();
                        return isCorrect;
                    }

                    // The typed digits are read as a decimal number, so the table bounds are
                    // turned into their octal digit strings and read the same way; reading octal
                    // digits as decimal keeps their order. For DeviceEnd 255 the limit becomes
                    // "377", so "400" fails and "377" passes.
                    if (registerTable.InputBase == InputBase.OCTAL)
                    {
                        string registerStartString = Convert.ToString((long)registerTable.DeviceStart, 8);
                        ulong registerStart = Convert.ToUInt64(registerStartString);
                        string registerEndString = Convert.ToString((long)registerTable.DeviceEnd, 8);
                        ulong registerEnd = Convert.ToUInt64(registerEndString);
                        // The error message shows the bounds in octal, e.g. 0 to 377.
                        if (regValue < registerStart || regValue > registerEnd)
                        {
                            isCorrect = false;
                            string error = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE");
                            ValueRange valueRange = new ValueRange(registerStartString, registerEndString, System.Globalization.NumberStyles.Integer);
                            errContent = error + valueRange.ShowValueRangeStyle1();
                            return isCorrect;
                        }
                    }
                    else
                    {
                        // Register Number
                        if (regValue < registerTable.DeviceStart || regValue > registerTable.DeviceEnd)
                        {
                            isCorrect = false;
                            string error = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE");
                            ValueRange valueRange = new ValueRange(registerTable.DeviceStart.ToString(), registerTable.DeviceEnd.ToString(), System.Globalization.NumberStyles.Integer);
                            errContent = error + valueRange.ShowValueRangeStyle1();
                            return isCorrect;
                        }
                    }

                    // Building the text from the parsed number drops leading zeros, so "D0010"
                    // becomes "D10".
                    register = registerName.ToString() + regValue.ToString();

                    // Tables that allow a dotted address get bit 0 added, so "D10" becomes
                    // "D10.0".
                    if (registerTable.CanDot == true)
                    {
                        register += ".0";
                    }

                    // ex: D100 %MD100 %MW100 %MB100 %MX100
                    if (registerTable.isSupportIEC61131)
                    {
                        // As in the dotted branch, IEC-capable tables get the converted full
                        // address.
                        register = ToIEC61131_TextFormatConverter(registerTable, register, isNeedAddress: true);
                    }
                }
            }
            else
            {
                // Text that is valid overall but in neither the dotted nor the plain form is
                // reported as no matched item.
                isCorrect = false;
                string error = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_NO_MATCHED_ITEM");
                errContent = error;
                return isCorrect;
            }

            return isCorrect;
        }

        /// <summary>
        /// errorContent is set to the invalid-address message first and cleared to null only when
        /// the address passes.
        /// </summary>
        public bool CheckIPAddressTextFormat(string curValue, ref string errorContent)
        {
            bool isCorrect = false;
            string error = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_IP_ADDRESS_IS_INVALID");
            errorContent = error;

            if (RegexHelper.IsValidIPAddress(curValue))
            {
                errorContent = null;
                isCorrect = true;
            }
            return isCorrect;
        }

        public virtual bool CheckReadLengthTextFormat(string curValue, ref string errorContent)
        {
            throw new NotImplementedException();
        }

        public virtual bool CheckWriteLengthTextFormat(string curValue, ref string errorContent)
        {
            throw new NotImplementedException();
        }

        public virtual bool CheckSlaveAddressAndLengthOutOfRange(RWAttribute rwAttribute, string curValue, ref string errorContent, bool displayErrorMsg = true)
        {
            throw new NotImplementedException();
        }

        public virtual bool CheckSlaveAddressAndLengthOutOfRange(RWAttribute rwAttribute, string remoteReg, string curLength, StandardModbus standardModbusRegType, ref string errorContent, bool displayErrorMsg = true)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The base answer is false; derived classes can override it.
        /// </summary>
        public virtual bool IsValidSWStruct()
        {
            return false;
        }

        public virtual void UpdateMonitorData(string status, string errorCode)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The base version does nothing, so calling it on a plain CommonData has no effect.
        /// </summary>
        public virtual void SetReadWriteLength(RWAttribute rwAttribute, int length = 0) { }

        /// <summary>
        /// Resets the row's slave, register, length, monitor and device fields; RowNumber,
        /// IsDataExEnable, ReadLength, WriteLength, SlaveProductClass and PortNumber are not reset
        /// here.
        /// </summary>
        public void ClearData()
        {
            // Clearing before dropping the reference raises CollectionChanged, so views bound to
            // the same instance see it emptied.
            if (SlaveDeviceNameItemList != null)
            {
                SlaveDeviceNameItemList.Clear();
            }
            SlaveDeviceNameItemList = null;
            SelectedSlaveDeviceName = null;
            TmpSelectedSlaveDeviceName = null;

            ReadLocalReg = null;
            WriteLocalReg = null;
            ReadRemoteReg = null;
            WriteRemoteReg = null;
            ReadLengthTitle = null;
            ReadLengthValueRange = null;

            WriteLengthTitle = null;
            WriteLengthValueRange = null;


            MonitorStatusText = null;
            MonitorStatus = null;
            MonitorErrorDescription = null;

            DeviceDescription = null;
            SlaveProductType = null;
            SlaveProductCode = null;
            this.RegisterTables = null;

            // The length lists are emptied in place before their references are dropped, for the
            // same reason.
            if (ReadLengthList != null)
            {
                ReadLengthList.Clear();
            }
            ReadLengthList = null;

            if (WriteLengthList != null)
            {
                WriteLengthList.Clear();
            }
            WriteLengthList = null;

            // The setters ignore null, so these lines do not reach the register reload.
            SelectedReadDataType = null;
            SelectedWriteDataType = null;
        }
    }
}
