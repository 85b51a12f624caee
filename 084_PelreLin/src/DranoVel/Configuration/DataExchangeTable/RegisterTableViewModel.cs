/*
 * Drives a register-address picker for one read/write direction (rw). It filters a register table
 * into a list of location names and, for the selected location, derives the allowed address
 * bounds, the decimal-place choices and a group title that shows the address range. A new
 * SelectedLocationIndex runs ResetLengthAndDecimal, which calls InitLength, InitDecimalComboBox,
 * InitGroupBoxTitle and Update in that order. DeviceResult joins location, address and optional
 * decimal into one string. Location and address changes go out to an optional IRegisterTableData,
 * which sends values back through its Setting events; two flags stop those incoming values from
 * being echoed out again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.IO;
using System.Collections.Generic;
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    /// <summary>
    /// 表格中的點選列表框
    /// </summary>
    public class RegisterTableViewModel : ViewModelBase, IDisposable
    {
        #region 字段

        private bool enableDecimalPlace;

        /// <summary>
        /// Cleared only while an incoming SettingSlaveRegisterEvent value is applied, so the
        /// SelectedLocation setter does not report that same value back to registerTableData.
        /// </summary>
        private bool isNeedTriggerSlaveLocationChangedEvent = true;

        /// <summary>
        /// Same role as the flag above, but for SelectedLength and SettingSlaveAddressEvent.
        /// </summary>
        private bool isNeedTriggerSlaveAddressChangedEvent = true;

        /// <summary>
        /// The full register table supplied by the caller; every lookup searches it, and Dispose
        /// drops the reference.
        /// </summary>
        private List<RegisterUnit> registerTableList;

        private Type selectedDataType;

        /// <summary>
        /// Built once by a constructor. AddressLocationList exposes it without a setter, and
        /// SelectedLocationIndex indexes into it.
        /// </summary>
        private ObservableCollection<string> addressLocationList;

        /// <summary>
        /// Untouched base text; GroupBoxTitle is rebuilt from it each time, so range suffixes never
        /// pile up.
        /// </summary>
        private string backupGroupBoxTitle;

        private IRegisterTableData registerTableData;

        /// <summary>
        /// Identifies this picker's direction. It is sent with every outgoing notification, and
        /// incoming events are applied only when their argument equals it.
        /// </summary>
        private RWAttribute rw;

        /// <summary>
        /// Bounds are kept in the digits shown to the user. For an octal unit with DeviceStart 8
        /// and DeviceEnd 15, the octal strings "10" and "17" are parsed as decimal, giving 10 and
        /// 17.
        /// </summary>
        private int addrLengthLowerBound;
        private int addrLengthUpperBound;

        /// <summary>
        /// Invoked with the new location and rw on every real change of SelectedLocation, including
        /// changes that arrive through registerTableData events.
        /// </summary>
        public Action<string, RWAttribute> changeSelectedLocation;

        #endregion 字段

        #region 构造函数

        /// <summary>
        /// Initializes a new instance of the RegisterTableViewModel class.
        /// </summary>
        public RegisterTableViewModel(List<RegisterUnit> registerTableList, Type selectedDataType, string cur_register, string groupBoxTitle, bool isDisplayDecimalPlace, RWAttribute rw, IRegisterTableData registerTableData = null)
        {
            // Order matters here. The location list must exist before UpdateSelectedLocationIndex
            // searches it, and the index must be set before the Init calls look up the selected
            // unit. Bounds and the decimal list must exist before Update parses cur_register
            // against them.
            this.registerTableList = registerTableList;
            this.selectedDataType = selectedDataType;
            this.backupGroupBoxTitle = groupBoxTitle;
            this.rw = rw;

            this.AddressLength_UIStyle = UIStyle.TEXT_EDIT;
            this.InitLocationComboBox();
            this.UpdateSelectedLocationIndex(cur_register);
            this.InitLength();
            this.InitDecimalComboBox();
            this.InitGroupBoxTitle();
            this.IsDisplayDecimalPlace = isDisplayDecimalPlace;
            // The data source is assigned only after the Init steps, so the defaults they set are
            // not reported. Update on the next line can report a changed address.
            this.registerTableData = registerTableData;
            this.Update(cur_register);
            if (this.registerTableData != null)
            {
                // Removing before adding leaves exactly one subscription per handler, even if this
                // source already had them attached.
                this.registerTableData.SettingSlaveRegisterEvent -= this.RegisterTableData_SettingSlaveRegisterEvent;
                this.registerTableData.SettingSlaveRegisterEvent += this.RegisterTableData_SettingSlaveRegisterEvent;
                this.registerTableData.SettingSlaveAddressEvent -= this.RegisterTableData_SettingSlaveAddressEvent;
                this.registerTableData.SettingSlaveAddressEvent += this.RegisterTableData_SettingSlaveAddressEvent;
            }
        }

        /// <summary>
        /// Variant that takes a location-change callback and a list of type names. Locations of any
        /// listed type are offered, each name once. No data source is given here;
        /// SubscribeRegisterTableDataEvent can attach one later.
        /// </summary>
        public RegisterTableViewModel(List<RegisterUnit> registerTableList, Type selectedDataType, string cur_register, string groupBoxTitle, bool isDisplayDecimalPlace, RWAttribute rw, Action<string, RWAttribute> _changeSelectedDataType, ObservableCollection<string> LengthList)
        {
            this.registerTableList = registerTableList;
            this.selectedDataType = selectedDataType;
            this.backupGroupBoxTitle = groupBoxTitle;
            this.rw = rw;
            this.changeSelectedLocation = _changeSelectedDataType;

            this.AddressLength_UIStyle = UIStyle.TEXT_EDIT;
            this.InitLocationComboBox(LengthList);
            this.UpdateSelectedLocationIndex(cur_register);
            this.InitLength();
            this.InitDecimalComboBox();
            this.InitGroupBoxTitle();
            this.IsDisplayDecimalPlace = isDisplayDecimalPlace;
            this.Update(cur_register);
            if (this.registerTableData != null)
            {
                this.registerTableData.SettingSlaveRegisterEvent -= this.RegisterTableData_SettingSlaveRegisterEvent;
                this.registerTableData.SettingSlaveRegisterEvent += this.RegisterTableData_SettingSlaveRegisterEvent;
                this.registerTableData.SettingSlaveAddressEvent -= this.RegisterTableData_SettingSlaveAddressEvent;
                this.registerTableData.SettingSlaveAddressEvent += this.RegisterTableData_SettingSlaveAddressEvent;
            }
        }
        #endregion 构造函数

        #region 属性

        /// <summary>
        /// 地址長度的控件是本地編輯框還是暫存器的下拉框
        /// </summary>
        public UIStyle AddressLength_UIStyle
        {
            get
            {
                return this.GetProperty(() => this.AddressLength_UIStyle);
            }
            set
            {
                this.SetProperty(() => this.AddressLength_UIStyle, value);
            }
        }

        /// <summary>
        /// 是否可以編輯地址
        /// </summary>
        public bool CanEditAddress
        {
            get
            {
                return this.GetProperty(() => this.CanEditAddress);
            }
            set
            {
                this.SetProperty(() => this.CanEditAddress, value);
            }
        }

        /// <summary>
        /// 地址模式
        /// </summary>
        public DisplayBaseFormat InputBaseFormat
        {
            get
            {
                return this.GetProperty(() => this.InputBaseFormat);
            }
            set
            {
                this.SetProperty(() => this.InputBaseFormat, value);
            }
        }

        /// <summary>
        /// 組名稱
        /// </summary>
        public string GroupBoxTitle
        {
            get
            {
                return this.GetProperty(() => this.GroupBoxTitle);
            }
            set
            {
                this.SetProperty(() => this.GroupBoxTitle, value);
            }
        }

        #region 關於暫存器Location的屬性

        /// <summary>
        /// 暫存器Location集合
        /// </summary>
        public ObservableCollection<string> AddressLocationList
        {
            get
            {
                return this.addressLocationList;
            }
        }

        /// <summary>
        /// 小數位數集合
        /// </summary>
        public ObservableCollection<string> AddressDecimalList
        {
            get
            {
                return this.GetProperty(() => this.AddressDecimalList);
            }
            set
            {
                this.SetProperty(() => this.AddressDecimalList, value);
            }
        }

        /// <summary>
        /// 當前選中的暫存器Location
        /// </summary>
        public int SelectedLocationIndex
        {
            get
            {
                return this.GetProperty(() => this.SelectedLocationIndex);
            }
            set
            {
                // A value of -1 is ignored, which keeps the last valid selection. Only a real
                // change rebuilds bounds, decimals and title through ResetLengthAndDecimal.
                if (value != this.SelectedLocationIndex && value != -1)
                {
                    this.SetProperty(() => this.SelectedLocationIndex, value);

                    this.ResetLengthAndDecimal();
                }
            }
        }

        /// <summary>
        /// 當前選中的小數位
        /// </summary>
        public int SelectedDecimalIndex { get; set; }

        /// <summary>
        /// 當前選中的暫存器Location
        /// </summary>
        public string SelectedLocation
        {
            get
            {
                return this.GetProperty(() => this.SelectedLocation);
            }
            set
            {
                // Only a real change has effect. The callback always receives it, while
                // registerTableData is told only when the value did not come from its own event
                // and is not null.
                if (this.SelectedLocation != value)
                {
                    this.SetProperty(() => this.SelectedLocation, value);
                    this.changeSelectedLocation?.Invoke(value, rw);
                    if (this.isNeedTriggerSlaveLocationChangedEvent && this.SelectedLocation != null)
                    {
                        this.registerTableData?.SlaveRegisterChanged(rw, this.SelectedLocation.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// 當前選中的Digit集合索引
        /// </summary>
        public object SelectedLength
        {
            get
            {
                return this.GetProperty(() => this.SelectedLength);
            }
            set
            {
				// Null is ignored. Values are compared as strings, so an int 100 and the string
				// "100" count as equal, and no extra notification is raised.
				if(null != value)
				{
					if (this.SelectedLength?.ToString() != value?.ToString())
					{
						this.SetProperty(() => this.SelectedLength, value);

						if (this.isNeedTriggerSlaveAddressChangedEvent)
						{
							this.registerTableData?.SlaveAddressChanged(rw, this.SelectedLength?.ToString());
						}
					}
				}
            }
        }

        /// <summary>
        /// 當前選中的小數位數
        /// </summary>
        public object SelectedDecimal { get; set; }

        /// <summary>
        /// 是否可編輯小數位欄位
        /// </summary>
        public bool EnableDecimalPlace
        {
            get
            {
                return this.enableDecimalPlace;
            }

            set
            {
                this.SetProperty(ref this.enableDecimalPlace, value, () => this.EnableDecimalPlace);
            }
        }

        /// <summary>
        /// 是否顯示小數位欄位
        /// </summary>
        public bool IsDisplayDecimalPlace
        {
            get
            {
                return this.GetProperty(() => this.IsDisplayDecimalPlace);
            }
            set
            {
                this.SetProperty(() => this.IsDisplayDecimalPlace, value);
            }
        }

        /// <summary>
        /// 設備名加上長度的
        /// </summary>
        public string DeviceResult
        {
            get
            {
                // SelectedDecimal is appended only when it is a non-empty string. With location
                // "D", length "100" and decimal "3" the result is "D100.3"; with decimals disabled
                // it is "D100". The lookups in GetSelectedAddressInfo and CanDot also test this
                // string.
                if (this.EnableDecimalPlace && !string.IsNullOrEmpty(this.SelectedDecimal as string))
                {
                    return this.SelectedLocation + this.SelectedLength?.ToString() + "." + this.SelectedDecimal?.ToString();
                }
                return this.SelectedLocation + this.SelectedLength?.ToString();
            }
        }
        #endregion
        #endregion 属性

        #region 方法Private
        /// <summary>
        /// 初始化數據類型轉後的標題
        /// </summary>
        /// <returns></returns>
        private void InitGroupBoxTitle()
        {
            // The range text is built only when the unit found has the selected data type.
            // CanEditAddress becomes true only when the range shrinks to a single address.
            RegisterUnit selectedRegUnit = this.GetSelectedAddressInfo();
            string addressRange = string.Empty;
            if (selectedRegUnit?.Type == this.selectedDataType)
            {
                int startAddr = Convert.ToInt32(selectedRegUnit.DeviceStart);
                int endAddr = Convert.ToInt32(selectedRegUnit.DeviceEnd);
                if (selectedRegUnit.InputBase == InputBase.DECIMAL)
                {
                    if (this.CanDot())
                    {
                        // Each endpoint carries a dot bound. DeviceStart 0, DeviceEnd 15 and
                        // DotRange 0..7 give "0.0" and "15.7", so CanEditAddress stays false.
                        string start = selectedRegUnit.DotRange.LowerBound.ToString();
                        string end = selectedRegUnit.DotRange.UpperBound.ToString();
                        string fisrtValue = startAddr.ToString() + "." + start;
                        string lastValue = endAddr.ToString() + "." + end;
                        string deviceName = RegisterUnit.GetDeviceName(selectedRegUnit);
                        if (fisrtValue == lastValue)
                        {
                            this.CanEditAddress = true;
                        }
                        else
                        {
                            this.CanEditAddress = false;
                        }
                        ValueRange valueRange = new ValueRange(deviceName, fisrtValue, lastValue);
                        addressRange = valueRange.ShowValueRangeStyle2();
                    }
                    else
                    {
                        string deviceName = RegisterUnit.GetDeviceName(selectedRegUnit);
                        if (startAddr == endAddr)
                        {
                            this.CanEditAddress = true;
                        }
                        else
                        {
                            this.CanEditAddress = false;
                        }
                        ValueRange valueRange = new ValueRange(deviceName, startAddr.ToString(), endAddr.ToString());
                        addressRange = valueRange.ShowValueRangeStyle2();
                    }
                }
                else if (selectedRegUnit.InputBase == InputBase.OCTAL)
                {
                    // Endpoints are written in base 8, so 8 and 15 become "10" and "17". The octal
                    // branch labels the range with DeviceName, not RegisterUnit.GetDeviceName.
                    string first = Convert.ToString(startAddr, 8);
                    string last = Convert.ToString(endAddr, 8);
                    if (first == last)
                    {
                        this.CanEditAddress = true;
                    }
                    else
                    {
                        this.CanEditAddress = false;
                    }
                    ValueRange valueRange = new ValueRange(selectedRegUnit.DeviceName, first, last);
                    addressRange = valueRange.ShowValueRangeStyle2();
                }
            }

            // If no unit matched, addressRange stays empty and the title is the base text plus a
            // space. The "(Octal)" marker depends only on the unit's InputBase, not on its type.
            if (selectedRegUnit?.InputBase == InputBase.OCTAL)
            {
                this.GroupBoxTitle = this.backupGroupBoxTitle + " (Octal) " + addressRange;
            }
            else
            {
                this.GroupBoxTitle = this.backupGroupBoxTitle + " " + addressRange;
            }
        }

        /// <summary>
        /// 初始化下拉列表框
        /// </summary>
        private void InitLocationComboBox()
        {
            this.addressLocationList = new ObservableCollection<string>();
            // Only units of exactly the selected data type are listed. Unlike the other overload,
            // a device name is added again for every unit that carries it.
            foreach (RegisterUnit regUnit in this.registerTableList)
            {
                if (regUnit.Type == this.selectedDataType)
                {
                    this.addressLocationList.Add(regUnit.DeviceName);
                }
            }
        }

        /// <summary>
        /// 初始化下拉列表框
        /// </summary>
        private void InitLocationComboBox(ObservableCollection<string> LengthList)
        {
            this.addressLocationList = new ObservableCollection<string>();
            foreach (RegisterUnit regUnit in this.registerTableList)
            {
                // A unit is listed when the text of its Type appears in the given list. A name
                // already present is skipped, so two listed types that share the name "D" yield a
                // single entry.
                if (LengthList.Contains(regUnit.Type.ToString()) && !this.addressLocationList.Contains(regUnit.DeviceName))
                {
                    this.addressLocationList.Add(regUnit.DeviceName);
                }
            }
        }

        /// <summary>
        /// 初始化選中的直接地址的具體編號的下拉列表
        /// </summary>
        public void InitLength()
        {
            // When no unit of the selected type is found, nothing changes and the bounds from an
            // earlier location stay in force.
            RegisterUnit selectedRegUnit = this.GetSelectedAddressInfo();
            if (selectedRegUnit?.Type == this.selectedDataType)
            {
                int startAddr = Convert.ToInt32(selectedRegUnit.DeviceStart);
                int endAddr = Convert.ToInt32(selectedRegUnit.DeviceEnd);
                if (selectedRegUnit.InputBase == InputBase.DECIMAL)
                {
                    this.InputBaseFormat = DisplayBaseFormat.DECIMAL;
                    this.addrLengthLowerBound = startAddr;
                    this.addrLengthUpperBound = endAddr;
                    // Resets the address to the lower bound. If a data source is attached and the
                    // value differs, that source is told.
                    this.SelectedLength = this.addrLengthLowerBound.ToString();
                }
                else if (selectedRegUnit.InputBase == InputBase.OCTAL)
                {
                    this.InputBaseFormat = DisplayBaseFormat.OCTAL;
                    string addr = Convert.ToString(startAddr, 8);
                    string addr2 = Convert.ToString(endAddr, 8);
                    this.addrLengthLowerBound = Convert.ToInt32(addr);
                    this.addrLengthUpperBound = Convert.ToInt32(addr2);
                    this.SelectedLength = this.addrLengthLowerBound.ToString();
                }
            }
        }

        /// <summary>
        /// 初始化小數位列表
        /// </summary>
        private void InitDecimalComboBox()
        {
            // A fresh collection replaces the bound list on each call. The dot range is inclusive,
            // so LowerBound 0 and UpperBound 3 give "0", "1", "2" and "3".
            this.AddressDecimalList = new ObservableCollection<string>();
            RegisterUnit selectedRegUnit = this.GetSelectedAddressInfo();
            if (selectedRegUnit?.Type == this.selectedDataType)
            {
                if (selectedRegUnit.CanDot)
                {
                    for (int i = selectedRegUnit.DotRange.LowerBound; i <= selectedRegUnit.DotRange.UpperBound; i++)
                    {
                        this.AddressDecimalList.Add(i.ToString());
                    }
                }
            }

            // EnableDecimalPlace comes from CanDot, which searches the table by name, not from the
            // unit found above. SelectedDecimalIndex is a plain auto-property, so this reset
            // raises no change notification.
            this.EnableDecimalPlace = this.CanDot();
            this.SelectedDecimalIndex = 0;
        }

        /// <summary>
        /// 獲取RegisterUnit
        /// </summary>
        /// <returns></returns>
        private RegisterUnit GetSelectedAddressInfo()
        {
            string registerName = null;
            Type dataType = Type.INVAILD;

            // With an index outside the list, registerName stays null and dataType stays INVAILD.
            if (this.addressLocationList?.Count > 0 &&
            this.SelectedLocationIndex >= 0 && this.SelectedLocationIndex < this.addressLocationList?.Count)
            {
                registerName = this.addressLocationList[this.SelectedLocationIndex];
                dataType = this.selectedDataType;
            }

            RegisterUnit regUnit = null;
            // When the composed DeviceResult passes either IEC61131_3 value check, a device name
            // only needs to contain the selected name; otherwise the names must be equal.
            if (RegexHelper.IsValidNonDotValuesForIEC61131_3(this.DeviceResult) || RegexHelper.IsValidCanDotValuesForIEC61131_3(this.DeviceResult))
            {
                regUnit = this.registerTableList.FirstOrDefault(regTbl => regTbl.DeviceName.Contains(registerName) && regTbl.Type == dataType);
            }
            else
            {
                regUnit = this.registerTableList.FirstOrDefault(regTbl => regTbl.DeviceName.Equals(registerName) && regTbl.Type == dataType);
            }

            // Falls back to a match by name alone, ignoring type, and logs an error whenever the
            // typed match fails, even if the fallback finds a unit. The result can still be null,
            // and callers use null-conditional access.
            if (regUnit == null)
            {
                // ex: 電機的狀態6, 7 在協議中有該暫存器, 但是 check list 中沒勾, 則下拉選項中無該地址
                regUnit = this.registerTableList.FirstOrDefault(regTbl => regTbl.DeviceName.Equals(registerName));
                LogService.Error($"找不到對應的暫存器 RegisterName: {registerName} DataType: {dataType}");
            }

            return regUnit;
        }

        /// <summary>
        /// 判斷當前選擇的Regisiter是否可以含小數位
        /// </summary>
        /// <returns></returns>
        private bool CanDot()
        {
            // True when some unit has the selected name (substring match for the IEC61131_3 dot
            // form, exact match otherwise), the selected data type and CanDot set. List.Find
            // returns null when none matches.
            bool canDot = false;
            string registerName = null;
            if (this.addressLocationList?.Count > 0 &&
            this.SelectedLocationIndex >= 0 && this.SelectedLocationIndex < this.addressLocationList?.Count)
            {
                registerName = this.addressLocationList[this.SelectedLocationIndex];
            }

            RegisterUnit regUnit = null;
            if (RegexHelper.IsValidCanDotValuesForIEC61131_3(this.DeviceResult))
            {
                regUnit = this.registerTableList.Find(regTbl => regTbl.DeviceName.Contains(registerName) && regTbl.Type == this.selectedDataType && regTbl.CanDot == true);
            }
            else
            {
                regUnit = this.registerTableList.Find(regTbl => regTbl.DeviceName.Equals(registerName) && regTbl.Type == this.selectedDataType && regTbl.CanDot == true);
            }

            if (regUnit != null)
            {
                canDot = true;
            }

            return canDot;
        }

        /// <summary>
        /// 傳入需實現界面呈現的暫存器地址，更新界面下拉列表框
        /// </summary>
        /// <param name="cur_register"></param>
        private void Update(string cur_register)
        {
            // With no address, the first location and the lower bound are used. Here the bound is
            // assigned as an int, and the string comparison in the SelectedLength setter treats it
            // the same as InitLength's string.
            if (string.IsNullOrEmpty(cur_register))
            {
                this.SelectedLocationIndex = 0;
                this.SelectedLength = this.addrLengthLowerBound;
                this.SelectedDecimalIndex = 0;
                return;
            }

            string registerType;
            string registerNumber;
            // A dot-form address is split into register type, address and decimal place. The
            // location is matched by substring for the IEC61131_3 form and by exact name
            // otherwise; when none is found, index 0 is used.
            if (RegexHelper.IsValidCanDotAddrForPLC(cur_register))
            {
                RegexHelper.TryParseCanDotAddrForPLC(cur_register, out registerType, out string radix, out string decimalPlaceValue);
                int index = -1;
                //如果暫存器工控格式，那麼暫存器匹配規則需要進行變更
                if (RegexHelper.IsValidCanDotValuesForIEC61131_3(cur_register))
                {
                    for (int i = 0; i < this.addressLocationList.Count; i++)
                    {
                        if (this.addressLocationList[i].Contains(registerType))
                        {
                            index = i;
                            break;
                        }
                    }
                }
                else
                {
                    index = this.addressLocationList.IndexOf(registerType);
                }
                // Setting the same index again does nothing. That is what ends the round trip in
                // which ResetLengthAndDecimal calls Update, which sets the index again.
                this.SelectedLocationIndex = index != -1 ? index : 0;
                this.SelectedLength = radix;
                // Searches the decimal list already built for the selected location; a decimal
                // that is not listed falls back to index 0.
                int index2 = this.AddressDecimalList.IndexOf(decimalPlaceValue);
                this.SelectedDecimalIndex = index2 != -1 ? index2 : 0;
            }
            else if (RegexHelper.IsValidNonDotAddrForPLC(cur_register))
            {
                RegexHelper.TryParseNonDotAddrForPLC(cur_register, out registerType, out registerNumber);
                int index = -1;
                if (RegexHelper.IsValidNonDotValuesForIEC61131_3(cur_register))
                {
                    for (int i = 0; i < this.addressLocationList.Count; i++)
                    {
                        if (this.addressLocationList[i].Contains(registerType))
                        {
                            index = i;
                            break;
                        }
                    }
                }
                else
                {
                    index = this.addressLocationList.IndexOf(registerType);
                }

                this.SelectedLocationIndex = index != -1 ? index : 0;
                this.SelectedLength = registerNumber;
            }
            else
            {
                this.SelectedLocationIndex = 0;
                this.SelectedLength = this.addrLengthLowerBound;
                this.SelectedDecimalIndex = 0;
            }
            // Raised by hand because SelectedDecimalIndex has no notification and the
            // SelectedLength setter skips values whose text is unchanged.
            this.RaisePropertyChanged("SelectedLength");
            this.RaisePropertyChanged("SelectedDecimalIndex");
        }

        /// <summary>
        /// 傳入需實現界面呈現的暫存器地址，更新界面下拉列表框
        /// </summary>
        /// <param name="cur_register"></param>
        private void UpdateSelectedLocationIndex(string cur_register)
        {
            // Uses the same matching as Update but sets only the index, because the constructor
            // calls it before bounds and decimals exist. An empty or unparsable address leaves the
            // index unchanged.
            string registerType;
            string registerNumber;
            if (RegexHelper.IsValidCanDotAddrForPLC(cur_register))
            {
                RegexHelper.TryParseCanDotAddrForPLC(cur_register, out registerType, out string radix, out string decimalPlaceValue);
                int index = -1;
                //如果暫存器工控格式，那麼暫存器匹配規則需要進行變更
                if (RegexHelper.IsValidCanDotValuesForIEC61131_3(cur_register))
                {
                    for (int i = 0; i < this.addressLocationList.Count; i++)
                    {
                        if (this.addressLocationList[i].Contains(registerType))
                        {
                            index = i;
                            break;
                        }
                    }
                }
                else
                {
                    index = this.addressLocationList.IndexOf(registerType);
                }
                this.SelectedLocationIndex = index != -1 ? index : 0;
            }
            else if (RegexHelper.IsValidNonDotAddrForPLC(cur_register))
            {
                RegexHelper.TryParseNonDotAddrForPLC(cur_register, out registerType, out registerNumber);
                int index = -1;
                if (RegexHelper.IsValidNonDotValuesForIEC61131_3(cur_register))
                {
                    for (int i = 0; i < this.addressLocationList.Count; i++)
                    {
                        if (this.addressLocationList[i].Contains(registerType))
                        {
                            index = i;
                            break;
                        }
                    }
                }
                else
                {
                    index = this.addressLocationList.IndexOf(registerType);
                }

                this.SelectedLocationIndex = index != -1 ? index : 0;
            }
        }

        /// <summary>
        /// 更新後重置長度和小數值
        /// </summary>
        public void ResetLengthAndDecimal()
        {
            // Skipped while SelectedLocation is empty, as it is during construction. InitLength
            // first resets the address to the lower bound; Update then re-parses the composed
            // DeviceResult to keep index, address and decimal index in step.
            if (!string.IsNullOrEmpty(this.SelectedLocation))
            {
                this.InitLength();
                this.InitDecimalComboBox();
                this.InitGroupBoxTitle();
                this.Update(this.DeviceResult);

                if (this.isNeedTriggerSlaveLocationChangedEvent && this.SelectedLocation != null)
                {
                    this.registerTableData?.SlaveRegisterChanged(rw, this.SelectedLocation.ToString());
                }
            }
        }

        /// <summary>
        /// 檢查暫存器地址
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool CheckAddressLocation(object value)
        {
            bool retValue = false;
            // The value is stored, and passed on, before it is checked. The method returns true
            // only when the text exactly equals a listed location.
            this.SelectedLocation = value?.ToString();
            if (this.addressLocationList.IndexOf(value?.ToString()) != -1)
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// 檢查長度輸入是否正確
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool CheckLength(object value)
        {
            bool retValue = false;
            try
            {
                // Stores the value first so the user's text is kept even when it fails. For octal
                // bounds 10..17, "18" fails the octal-digit check and "20" passes it but exceeds
                // 17.
                this.SelectedLength = value;
                //改成中括號編輯之後，將value保存起來，暫時不需判斷是否爲空，否則又不見了
                if (this.GetSelectedAddressInfo()?.InputBase == InputBase.OCTAL)
                {
                    retValue = RegexHelper.IsValidValuesOnlyForOctalDigits(value?.ToString());
                }
                else
                {
                    retValue = RegexHelper.IsValidValuesOnlyForDigits(value?.ToString());
                }

                if (!retValue)
                {
                    return retValue;
                }

                int addrLength = Convert.ToInt32(value);

                // The comparison uses the bounds as shown digits, so for octal units the typed
                // octal text is compared as if it were decimal, matching the form of the bounds.
                if (addrLength > this.addrLengthUpperBound || addrLength < this.addrLengthLowerBound)
                {
                    retValue = false;
                }
            }
            catch
            {
            }

            return retValue;
        }

        /// <summary>
        /// 檢查小數位是否可以取此值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool CheckDecimalPlaceValue(object value)
        {
            bool retValue = false;

            // When decimals are disabled, any value is accepted. Otherwise the value must be a
            // string equal to a list entry, because string.Equals(object) does not match a boxed
            // number.
            if (this.EnableDecimalPlace)
            {
                this.SelectedDecimal = value;
                if (this.AddressDecimalList.FirstOrDefault(item => item.Equals(value)) != null)
                {
                    retValue = true;
                }
            }
            else
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// 返回設備結果字串及其是否有效
        /// </summary>
        /// <param name="deviceResult"></param>
        /// <returns></returns>
        public bool GetDeviceResult(ref string deviceResult)
        {
            bool retValue = false;
            // The selected unit is fetched before DeviceResult is rewritten, so the lookup tests
            // the composed string and not the reformatted one.
            RegisterUnit regUnit = this.GetSelectedAddressInfo();

            deviceResult = this.DeviceResult;
            if (RegexHelper.IsValidCanDotAddrForPLC(deviceResult))
            {
                RegexHelper.TryParseCanDotAddrForPLC(deviceResult, out string registerType, out string radix, out string decimalPlaceValue);
                // The parsed parts are re-joined as "address.decimal", for example "100.3", and
                // GetDeviceNameWithAddress formats them with the selected unit.
                deviceResult = RegisterUnit.GetDeviceNameWithAddress(regUnit, $"{radix}.{decimalPlaceValue}");
            }
            else//現在還沒有不會出現一個暫存器字段包含輸入格式的情況
            {
                RegexHelper.TryParseNonDotAddrForPLC(deviceResult, out string registerType, out string registerNumber);
                deviceResult = RegisterUnit.GetDeviceNameWithAddress(regUnit, registerNumber);
            }

            // The ref string is overwritten whether or not the result is valid. Both checks
            // re-assign the current values, so they validate without changing the selection.
            if (this.CheckLength(this.SelectedLength) && this.CheckDecimalPlaceValue(this.SelectedDecimal))
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Attaches a data source after construction, as the constructor without one needs. Calling
        /// it again with the same source leaves one subscription per handler.
        /// </summary>
        public void SubscribeRegisterTableDataEvent(IRegisterTableData registerTableData)
        {
            this.registerTableData = registerTableData;

            if(this.registerTableData != null)
            {
                this.registerTableData.SettingSlaveRegisterEvent -= this.RegisterTableData_SettingSlaveRegisterEvent;
                this.registerTableData.SettingSlaveRegisterEvent += this.RegisterTableData_SettingSlaveRegisterEvent;
                this.registerTableData.SettingSlaveAddressEvent -= this.RegisterTableData_SettingSlaveAddressEvent;
                this.registerTableData.SettingSlaveAddressEvent += this.RegisterTableData_SettingSlaveAddressEvent;
            }
        }

        private void RegisterTableData_SettingSlaveRegisterEvent(RWAttribute arg1, string newValue)
        {
            // Applies only non-empty values for this picker's direction. The flag stops an echo to
            // the source, but changeSelectedLocation is still invoked.
            if (!string.IsNullOrEmpty(newValue) && this.rw == arg1)
            {
                if (this.SelectedLocation != newValue)
                {
                    this.isNeedTriggerSlaveLocationChangedEvent = false;
                    this.SelectedLocation = newValue;
                    this.isNeedTriggerSlaveLocationChangedEvent = true;
                }
            }
        }

        private void RegisterTableData_SettingSlaveAddressEvent(RWAttribute arg1, string newValue)
        {
            // Same pattern as the register handler, comparing the current address as text before
            // it is replaced.
            if (!string.IsNullOrEmpty(newValue) && this.rw == arg1)
            {
                if (this.SelectedLength?.ToString() != newValue)
                {
                    this.isNeedTriggerSlaveAddressChangedEvent = false;
                    this.SelectedLength = newValue;
                    this.isNeedTriggerSlaveAddressChangedEvent = true;
                }
            }
        }

        /// <summary>
        /// Lets repeated Dispose calls do nothing after the first.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Unsubscribes from the data source and drops all lists and the callback. The view model
        /// must not be used afterwards, because lookups need registerTableList.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                this.registerTableList = null;

                if (this.registerTableData != null)
                {
                    this.registerTableData.SettingSlaveRegisterEvent -= this.RegisterTableData_SettingSlaveRegisterEvent;
                    this.registerTableData.SettingSlaveAddressEvent -= this.RegisterTableData_SettingSlaveAddressEvent;
                    this.registerTableData = null;
                }
                this.changeSelectedLocation = null;
                this.addressLocationList?.Clear();
                this.addressLocationList = null;

                this.AddressDecimalList?.Clear();
                this.AddressDecimalList = null;
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion
    }
}
