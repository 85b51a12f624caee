/*
 * Lets a settings dialog edit one to three neighbouring items of a PLC parameter group. The
 * constructor takes the item at the given index and turns its FieldType into mode flags. It then
 * picks the items that follow it and, for bit-address modes, fills the device name, number, bit
 * and state lists from the register list. Edits stay in the buffer text properties until OK.
 * CanExeOKCommand checks those buffers, and RaiseOK writes them back to the items and raises
 * Confirmed. Default and ClearAll only reset the buffers.
 */
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Reflection;
using System.Text;
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    internal class PlcShowSettingViewModel : ViewModelBase, System.IDisposable, IShowSettingViewModel
    {
        private string Id;
        /// <summary>
        /// Position of the opening item in ParmeterGroup.Parameters. The second and third items
        /// come from the following indexes, or for DiaPlcSpecial501 from the one before.
        /// </summary>
        private int Idx;
        private PlcParameterGroup ParmeterGroup;
        public FieldType FieldType;
        /// <summary>
        /// Searched by GetSelectedRegisterInfo, by device name and BIT or WORD type, to get number
        /// ranges and dot (bit) support.
        /// </summary>
        private List<RegisterUnit> RegisterList;

        /// <summary>
        /// Param1st is normally the item at Idx. GetNextParameterItems may shift it to Idx-1 for
        /// DiaPlcSpecial501. Param2nd and Param3rd stay null when the group has no item at the
        /// needed index.
        /// </summary>
        public IParameterItem Param1st = null;
        public IParameterItem Param2nd = null;
        public IParameterItem Param3rd = null;
        /// <summary>
        /// Nothing in this class sets it. When it is true, CanExeOKCommand blocks OK with the
        /// invalid-input message.
        /// </summary>
        public bool IsAnyInvalid = false;

        /// <summary>
        /// Parts of Param1st's current text, parsed by InitDeviceNameComboBox and used to preselect
        /// combo indexes. For example "M100.5" gives regName "M", regAddress "100.5", regBitPre
        /// "100" and regBitPost "5", while "D20" gives "D" and "20" and leaves the bit parts null.
        /// </summary>
        private string regName;
        private string regAddress;
        private string regBitPre;
        private string regBitPost;

        /// <summary>
        /// 二軸 ITEM VM載入
        /// </summary>
        public bool IsTwoParam { get; internal set; }

        /// <summary>
        /// Returns an empty string for a missing item, so a binding shows nothing instead of
        /// failing.
        /// </summary>
        public string Param1st_Description
        {
            get
            {
                if (Param1st != null)
                    return Param1st.Description;
                else
                    return string.Empty;
            }

        }

        private string param1st_BufferValueText = string.Empty;
        /// <summary>
        /// Null is ignored, so the buffer never becomes null. The constructor writes the backing
        /// field directly, so no change notice is sent at construction.
        /// </summary>
        public string Param1st_BufferValueText
        {
            get { return param1st_BufferValueText; }
            set
            {
                if (value != null)
                    this.SetProperty(ref param1st_BufferValueText, value, () => Param1st_BufferValueText);
            }
        }

        /// <summary>
        /// 限制內容
        /// </summary>
        public string Param1st_LimitationText
        {
            // Stored through the base class's expression-keyed property storage. In this class
            // only the special-check result (Item4) sets it.
            get { return this.GetProperty(() => this.Param1st_LimitationText); }
            set { this.SetProperty(() => this.Param1st_LimitationText, value); }
        }

        public string Param2nd_Description
        {
            get
            {
                if (Param2nd != null)
                    return Param2nd.Description;
                else
                    return string.Empty;
            }
        }

        private string param2nd_BufferValueText = string.Empty;
        public string Param2nd_BufferValueText
        {
            get { return param2nd_BufferValueText; }
            set
            {
                if (value != null)
                    this.SetProperty(ref param2nd_BufferValueText, value, () => Param2nd_BufferValueText);
            }
        }

        /// <summary>
        /// 限制內容
        /// </summary>
        public string Param2nd_LimitationText
        {
            get { return this.GetProperty(() => this.Param2nd_LimitationText); }
            set { this.SetProperty(() => this.Param2nd_LimitationText, value); }
        }

        /// <summary>
        /// 二軸錯誤訊息
        /// </summary>
        public string TwoParamErrorMessage
        {
            get { return this.GetProperty(() => this.TwoParamErrorMessage); }
            set { this.SetProperty(() => this.TwoParamErrorMessage, value); }
        }

        /// <summary>
        /// 二軸訊息
        /// </summary>
        public string TwoParamInfoMessage
        {
            get { return this.GetProperty(() => this.TwoParamInfoMessage); }
            set 
            { 
                this.SetProperty(() => this.TwoParamInfoMessage, value);
                // IsShowTwoParamSpecialCheckCaseInfoMessage is computed from this value, so its
                // change is announced here to keep the visibility binding current.
                this.RaisePropertyChanged(() => IsShowTwoParamSpecialCheckCaseInfoMessage);
            }
        }
        /// <summary>
        /// 顯示二軸訊息
        /// </summary>
        public bool IsShowTwoParamSpecialCheckCaseInfoMessage
        {
            get
            {
                return !string.IsNullOrEmpty(this.TwoParamInfoMessage);
            }
        }

        /// <summary>
        /// 特殊檢查訊息
        /// </summary>
        public string TwoParamSpecialCheckMessage
        {
            get { return this.GetProperty(() => this.TwoParamSpecialCheckMessage); }
            set 
            { 
                this.SetProperty(() => this.TwoParamSpecialCheckMessage, value);
                // Same pattern: the visibility flag derives from this text, so it is refreshed
                // together with it.
                this.RaisePropertyChanged(() => IsShowTwoParamSpecialCheckCaseMessage);
            }
        }
        /// <summary>
        /// 顯示特殊檢查訊息
        /// </summary>
        public bool IsShowTwoParamSpecialCheckCaseMessage
        {
            get
            {
                return !string.IsNullOrEmpty(this.TwoParamSpecialCheckMessage);
            }
        }

        /// <summary>
        /// 三軸 ITEM VM載入
        /// </summary>
        public bool IsThreeParam { get; internal set; }
        public string Param3rd_Description
        {
            get
            {
                if (Param3rd != null)
                    return Param3rd.Description;
                else
                    return string.Empty;
            }
        }

        private string param3rd_BufferValueText = string.Empty;
        public string Param3rd_BufferValueText
        {
            get { return param3rd_BufferValueText; }
            set
            {
                if (value != null)
                    this.SetProperty(ref param3rd_BufferValueText, value, () => Param3rd_BufferValueText);
            }
        }

        /// <summary>
        /// UserPWD (lock state message)
        /// </summary>
        public bool IsUserPwdParam { get; internal set; }

        /// <summary>
        /// Bit Address
        /// </summary>
        public bool IsBitAddress { get; internal set; }
        /// <summary>
        /// IsBitAddressLength
        /// </summary>
        public bool IsBitAddressLength { get; internal set; }
        /// <summary>
        /// DeviceName List
        /// </summary>
        private ObservableCollection<string> deviceNameList = new ObservableCollection<string>();
        /// <summary>
        /// Filled once from the keys of Param1st.ComboboxItem. Its order gives the meaning of
        /// SelectedDeviceNameIndex.
        /// </summary>
        public ObservableCollection<string> DeviceNameList
        {
            get { return deviceNameList; }
        }

        private string selectedDeviceName;
        /// <summary>
        /// A new name rebuilds the number and bit lists and announces them with their indexes. The
        /// register lookup uses SelectedDeviceNameIndex, so the rebuilt lists follow whatever index
        /// is current when this setter runs.
        /// </summary>
        public string SelectedDeviceName
        {
            get { return selectedDeviceName; }
            set
            {
                if (selectedDeviceName != value)
                {
                    selectedDeviceName = value;                                 
                    InitDeviceNumberComboBox();
                    InitBitNumberComboBox();
                    this.RaisePropertyChanged(() => DeviceNumberList);
                    this.RaisePropertyChanged(() => SelectedDeviceNumberIndex);
                    this.RaisePropertyChanged(() => BitNumberList);
                    this.RaisePropertyChanged(() => SelectedBitNumberIndex);

                    RegisterUnit reginfo = GetSelectedRegisterInfo();
                    if (reginfo != null)
                    {
                        // The bit combo is enabled only when the register allows a dot. When no
                        // register matches, the flag keeps its previous value.
                        IsEnableBitNumber = reginfo.CanDot;
                    }
                }

            }
        }
        public int SelectedDeviceNameIndex { get; set; }

        /// <summary>
        /// DeviceNumber List
        /// </summary>
        private ObservableCollection<int> deviceNumberList;
        public ObservableCollection<int> DeviceNumberList
        {
            get => deviceNumberList;
            private set => deviceNumberList = value;
        }
        private string selectedDeviceNumber;
        /// <summary>
        /// Null is ignored. The text is joined directly after the device name when RaiseOK rebuilds
        /// the address.
        /// </summary>
        public string SelectedDeviceNumber
        {
            get { return selectedDeviceNumber; }
            set
            {
                if (value != null)
                {
                    selectedDeviceNumber = value.ToString();
                }
            }
        }
        /// <summary>
        /// IndexOf yields -1 when the parsed number is not in the register's range, leaving nothing
        /// selected.
        /// </summary>
        public int SelectedDeviceNumberIndex { get; set; }

        private bool isEnableBitNumber;
        public bool IsEnableBitNumber
        {
            get { return isEnableBitNumber; }
            set 
            { 
                this.SetProperty(ref isEnableBitNumber, value, () => IsEnableBitNumber); 
            }
        }

        /// <summary>
        /// BitNumber List
        /// </summary>

        private ObservableCollection<string> bitNumberList;
        public ObservableCollection<string> BitNumberList
        {
            get { return bitNumberList; }
        }
        private string selectedBitNumber;
        /// <summary>
        /// Appended after a "." in RaiseOK, but only while IsEnableBitNumber is true and the value
        /// is not empty.
        /// </summary>
        public string SelectedBitNumber
        {
            get { return selectedBitNumber; }
            set
            {
                selectedBitNumber = value;
            }
        }
        public int SelectedBitNumberIndex { get; set; }

        /// <summary>
        /// BitAddress三軸
        /// </summary>
        public bool IsBitThreeParam { get; internal set; }

        /// <summary>
        /// BitAddress condition
        /// </summary>
        public bool IsBitAddressCondition { get; internal set; }

        /// <summary>
        /// Filled from the keys of Param2nd.ComboboxItem. For condition modes the chosen key
        /// becomes Param2nd's text on OK.
        /// </summary>
        private ObservableCollection<string> stateList = new ObservableCollection<string>();
        public ObservableCollection<string> StateList
        {
            get { return stateList; }
        }
        private string selectedState;
        public string SelectedState
        {
            get { return selectedState; }
            set
            {
                if (selectedState != value)
                {
                    selectedState = value;
                }
            }
        }
        public int SelectedStateIndex { get; set; }

        private ICommand _okCommand = null;
        /// <summary>
        /// Each command is created on first access and cached. OK's can-execute check is
        /// CanExeOKCommand, which also rewrites the error and limitation messages each time it is
        /// evaluated.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return this._okCommand ??
                (this._okCommand = DelegateCommandFactory.Create(this.OnOK, this.CanExeOKCommand));
            }
        }

        private ICommand _cancelCommand = null;
        public ICommand CancelCommand
        {
            get
            {
                return this._cancelCommand ??
                (this._cancelCommand = DelegateCommandFactory.Create(this.OnCancel));
            }
        }

        private ICommand _defaultCommand = null;
        public ICommand DefaultCommand
        {
            get
            {
                return this._defaultCommand ??
                (this._defaultCommand = DelegateCommandFactory.Create(this.OnDefault));
            }
        }

        private ICommand _clearallCommand = null;
        public ICommand ClearAllCommand
        {
            get
            {
                return this._clearallCommand ??
                (this._clearallCommand = DelegateCommandFactory.Create(this.OnClearAll));
            }
        }

        public event System.EventHandler Confirmed;
        public event System.EventHandler Canceled;
        public event System.EventHandler SetDefault;
        public event System.EventHandler ClearAll;

        /// <summary>
        /// Called with the first item's id and text, then the second's. The tuple carries the
        /// special-check message (Item1), a blocking error (Item2), an info message (Item3) and the
        /// two limitation texts (Item4, Item5).
        /// </summary>
        public System.Func<string, string, string, string, System.Tuple<string, string,string, string, string>> TwoSpecialBuffValueTextVerifyEvent;

        /// <summary>
        /// Order matters here. FieldType is read from the opening item first, and
        /// GetFieldTypeByParam sets the flags that GetNextParameterItems reads. The combo setup
        /// needs Param1st and Param2nd to be chosen already. An idx outside the array throws at the
        /// first index access.
        /// </summary>
        public PlcShowSettingViewModel(string id, int idx, PlcParameterGroup parmeterGroup, List<RegisterUnit> registerList)
        {
            this.Id = id;
            this.Idx = idx;
            this.ParmeterGroup = parmeterGroup;
            this.RegisterList = registerList;
            this.Param1st = this.ParmeterGroup.Parameters[this.Idx];
            this.param1st_BufferValueText = this.Param1st.BufferValueText;
            this.FieldType = this.Param1st.FieldType;
            GetFieldTypeByParam();
            GetNextParameterItems();
            GetUITypeByFieldType();
        }

        /// <summary>
        /// The finalizer only runs Dispose, which releases references and needs no unmanaged
        /// cleanup.
        /// </summary>
        ~PlcShowSettingViewModel()
        {
            Dispose();
        }

        /// <summary>
        /// Drops the group, the list and the event subscribers. Afterwards the list properties
        /// return null, and the combo setup or the register lookup would fail.
        /// </summary>
        public void Dispose()
        {
            ParmeterGroup = null;
            RegisterList = null;
            deviceNameList = null;
            deviceNumberList = null;
            bitNumberList = null;
            stateList = null;

            Confirmed = null;
            Canceled = null;
            SetDefault = null;
            ClearAll = null;
        }

        /// <summary>
        /// Clears TwoParamErrorMessage and then runs the checks in order, returning false at the
        /// first one that fails. The order is: per-item verification for ordinary two-item modes,
        /// or the external delegate for the 500/501 modes; then the range order for address ranges;
        /// then IsAnyInvalid.
        /// </summary>
        private bool CanExeOKCommand()
        {
            bool result = true;
            TwoParamErrorMessage = string.Empty;
            // The first item's verify error is reported alone. The second item's error is checked
            // only when the first passes.
            if (IsTwoParam && FieldType != FieldType.DiaPlcSpecial500 && FieldType != FieldType.DiaPlcSpecial501)
            {
                (Param1st as ParameterItemBase)?.BufferValueTextVerify(Param1st_BufferValueText);
                (Param2nd as ParameterItemBase)?.BufferValueTextVerify(Param2nd_BufferValueText);
                if (!string.IsNullOrEmpty(Param1st?.BufferValueTextVerifyErrorMessage))
                {
                    TwoParamErrorMessage = Param1st?.BufferValueTextVerifyErrorMessage;
                    return false;
                }
                if (!string.IsNullOrEmpty(Param2nd?.BufferValueTextVerifyErrorMessage))
                {
                    TwoParamErrorMessage = TwoParamErrorMessage + "\n" + Param2nd?.BufferValueTextVerifyErrorMessage;
                    return false;
                }
            }
            else if (FieldType == FieldType.DiaPlcSpecial500 || FieldType == FieldType.DiaPlcSpecial501)
            {
                // With no delegate attached, result2 is null and the 500/501 modes go straight to
                // the later checks. Messages and limitation texts are updated even when Item2 is
                // empty.
                var result2 = TwoSpecialBuffValueTextVerifyEvent?.Invoke(Param1st?.Id, Param1st_BufferValueText, Param2nd?.Id, Param2nd_BufferValueText);
                if (result2 != null)
                {
                    TwoParamSpecialCheckMessage = result2.Item1;
                    TwoParamInfoMessage = result2.Item3;
                    Param1st_LimitationText = result2.Item4;
                    Param2nd_LimitationText = result2.Item5;
                    if (!string.IsNullOrEmpty(result2.Item2))
                    {
                        TwoParamErrorMessage = result2.Item2;
                        return false;
                    }
                }
            }

            // DiaPlcAddressRange also sets IsTwoParam, so per-item verification has already run.
            // Here both texts must parse as integers with start ≤ end. For example "200" and "100"
            // fails with the end-address message.
            if (FieldType == FieldType.DiaPlcAddressRange)  //0x76               
            {
                var str_value1 = param1st_BufferValueText;
                var str_value2 = param2nd_BufferValueText;
                
                if (int.TryParse(str_value1, out var start) && int.TryParse(str_value2, out var end))
                {
                    if (start > end)
                    {
                        TwoParamErrorMessage = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_END_ADDRESS_EXCEED");
                        return false;
                    }

                }
                else
                {
                    // Text that is not a number blocks OK only while it stays in the field.
                    TwoParamErrorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
                    return false;
                }
             
            }

            // Checked last, so it blocks OK even when every check above passed.
            if(IsAnyInvalid)
            {
                TwoParamErrorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
                return false;
            }
            return result;
        }

        protected virtual void OnOK()
        {
            this.RaiseOK();
        }
        protected virtual void OnCancel()
        {
            this.RaiseCanceled();
        }
        protected virtual void OnDefault()
        {
            this.RaiseDefault();
        }
        protected virtual void OnClearAll()
        {
            this.RaiseClearAll();
        }

        /// <summary>
        /// Writing back to the items happens only here, so Cancel leaves the items unchanged. For
        /// bit-address modes the first item's text is rebuilt from the combos, e.g. "M" + "100" +
        /// "." + "5" gives "M100.5". The second item gets either the length text or the chosen
        /// state. Other modes copy each present buffer as it is.
        /// </summary>
        private void RaiseOK()
        {
            if (IsBitAddressCondition || IsBitAddressLength)
            {
                if (Param1st != null)
                {
                    Param1st.BufferValueText = selectedDeviceName + selectedDeviceNumber;
                    if (isEnableBitNumber && selectedBitNumber != string.Empty)
                    {
                      Param1st.BufferValueText += "." + selectedBitNumber;
                    }
                }
                if (Param2nd != null)
                {
                    if (IsBitAddressLength)
                    {
                        // Length modes take the second value from the text box. Condition modes
                        // take it from the state combo instead.
                        Param2nd.BufferValueText = param2nd_BufferValueText;
                    }
                    else if (IsBitAddressCondition)
                    {
                        Param2nd.BufferValueText = selectedState;
                    }
                }
                if (Param3rd != null)
                {
                    Param3rd.BufferValueText = param3rd_BufferValueText;
                }
            }
            else
            {
                if (Param1st != null)
                {
                    Param1st.BufferValueText = param1st_BufferValueText;
                }
                if (Param2nd != null)
                {
                    Param2nd.BufferValueText = param2nd_BufferValueText;
                }
                if (Param3rd != null)
                {
                    Param3rd.BufferValueText = param3rd_BufferValueText;
                }
            }
            this.Confirmed?.Invoke(this, System.EventArgs.Empty);
        }

        private void RaiseCanceled()
        {
            this.Canceled?.Invoke(this, System.EventArgs.Empty);
        }
        private void RaiseDefault()
        {
            // Buffers are emptied first, so an item slot that is null ends up empty instead of
            // keeping an old value. The combo selections of bit-address modes are not reset.
            this.Param1st_BufferValueText = string.Empty;
            this.Param2nd_BufferValueText = string.Empty;
            this.Param3rd_BufferValueText = string.Empty;
            if (Param1st != null)
            {
                this.Param1st_BufferValueText = Param1st.DefaultValueText;
            }
            if (Param2nd != null)
            {
                this.Param2nd_BufferValueText = Param2nd.DefaultValueText;
            }
            if (Param3rd != null)
            {
                this.Param3rd_BufferValueText = Param3rd.DefaultValueText;
            }
            this.SetDefault?.Invoke(this, System.EventArgs.Empty);
        }

        private void RaiseClearAll()
        {
            // Only present items get "0". Buffers of missing items keep their current text.
            if (Param1st != null)
            {
                Param1st_BufferValueText = "0";
            }
            if (Param2nd != null)
            {
                Param2nd_BufferValueText = "0";
            }
            if (Param3rd != null)
            {
                Param3rd_BufferValueText = "0";
            }
            this.ClearAll?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// 識別傳入的參數類型
        /// </summary>
        protected void GetFieldTypeByParam()
        {
            // The first matching branch sets the flags. BitAddressSelect also sets
            // IsBitThreeParam, so a third item is loaded. Address sets no flag, and any other type
            // raises Canceled.
            if (this.FieldType == FieldType.DiaPlcDecimalList ||
                this.FieldType == FieldType.DiaPlcDecimalListDualMode ||
                this.FieldType == FieldType.DiaPlcAddressRange ||
                this.FieldType == FieldType.DiaPlcSpecial500 ||
                this.FieldType == FieldType.DiaPlcSpecial501
                )
            {
                this.IsTwoParam = true;
            }
            else if (this.FieldType == FieldType.DiaPlcDecimalListDualModeFuncIntvl ||
                this.FieldType == FieldType.DiaPlcDecimalListDualModeIntvlIOInput)
            {
                this.IsThreeParam = true;
            }
            else if (this.FieldType == FieldType.DiaPlcUserPwdLockMessage)
            {
                this.IsUserPwdParam = true;
            }
            else if (this.FieldType == FieldType.DiaPlcBitAddress)
            {
                this.IsBitAddress = true;
                this.IsBitAddressCondition = true;

            }
            else if (this.FieldType == FieldType.DiaPlcBitAddressSelect)
            {
                this.IsBitAddress = true;
                this.IsBitThreeParam = true;
                this.IsBitAddressCondition = true;
            }
            else if (this.FieldType == FieldType.DiaPlcBitAddressOutput ||
                this.FieldType == FieldType.DiaPlcBitAddressDictate ||
                this.FieldType == FieldType.DiaPlcBitAddressCounter)
            {
                this.IsBitAddress = true;
                this.IsBitAddressLength = true;
            }
            else if (this.FieldType != FieldType.Address)
            {
                this.RaiseCanceled();
            }
        }

        /// <summary>
        /// 取得傳入參數的後續內容
        /// </summary>
        private void GetNextParameterItems()
        {
            int idx = this.Idx;
            try
            {
                // With idx 0 this branch is skipped, and DiaPlcSpecial501 falls through to the
                // next-item case.
                if (this.FieldType == FieldType.DiaPlcSpecial501 && idx - 1 >= 0)
                {
                  this.param2nd_BufferValueText = this.Param1st.BufferValueText;
                  this.Param2nd = this.Param1st;
                  this.Param1st = this.ParmeterGroup.Parameters[idx - 1];
                  this.param1st_BufferValueText = this.Param1st.BufferValueText;
                }
                else if (this.ParmeterGroup.Parameters.Length > idx + 1)
                {
                    this.Param2nd = this.ParmeterGroup.Parameters[idx + 1];
                    this.param2nd_BufferValueText = this.Param2nd.BufferValueText;
                }
                if (this.IsThreeParam || this.IsBitThreeParam)
                {
                    // For example, with Length 5 and Idx 3, Param2nd is item 4 and Param3rd stays
                    // null, because 5 > 5 is false.
                    if (this.ParmeterGroup.Parameters.Length > idx + 2)
                    {
                        this.Param3rd = this.ParmeterGroup.Parameters[idx + 2];
                        this.param3rd_BufferValueText = this.Param3rd.BufferValueText;
                    }
                }
            }
            catch
            {
                // Any failure, such as a null group or item, surfaces as a new
                // NullReferenceException, and the original exception is not kept.
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// 依據所傳入的Item字串決定UI怎麼排列
        /// </summary>
        private void GetUITypeByFieldType()
        {
            // Only condition and length bit modes get combos. The name list must come first,
            // because it parses regName and the other parts and sets SelectedDeviceNameIndex,
            // which the number and bit lists use to find their register.
            if (this.IsBitAddressCondition || this.IsBitAddressLength)
            {
                InitDeviceNameComboBox();
                InitDeviceNumberComboBox();
                InitBitNumberComboBox();
                if (this.IsBitAddressCondition)
                {
                    InitStateComboBox();
                }
            }
        }

        private void InitDeviceNameComboBox()
        {
            // The patterns accept one or two letters followed by digits, with an optional "." and
            // digits, such as "X12.3" or "D20".
            string PatBitCodeAddress = @"^[a-zA-Z]{1,2}[0-9]+\.[0-9]*$";
            string PatCodeAddress = @"^[a-zA-Z]{1,2}[0-9]+$";
            // ComboboxItem must be a Dictionary<string, object>, otherwise the cast throws.
            foreach (KeyValuePair<string, object> kvp in (Dictionary<string, object>)Param1st.ComboboxItem)
            {
                deviceNameList.Add(kvp.Key);
            }
            
            if (Regex.IsMatch(Param1st.BufferValueText, PatBitCodeAddress))
            {
                regName = Regex.Replace(Param1st.BufferValueText, @"[^a-zA-Z]", "");
                regAddress = Regex.Replace(Param1st.BufferValueText, @"[^0-9\.]", "");
                regBitPre = Regex.Replace(regAddress, @"\.[0-9]*$", "");
                regBitPost = Regex.Replace(regAddress, @"^[0-9]*\.", "");
            }
            else if (Regex.IsMatch(Param1st.BufferValueText, PatCodeAddress))
            {
                regName = Regex.Replace(Param1st.BufferValueText, @"[^a-zA-Z]", "");
                regAddress = Regex.Replace(Param1st.BufferValueText, @"[^0-9]", "");
            }
            else
            {               
                // When the current text is not an address, only the device name is taken from the
                // default text. The number and bit parts stay unset.
                regName = Regex.Replace(Param1st.DefaultValueText, @"[^a-zA-Z]", "");
            }            
            // An unknown name falls back to the first device in the list.
            int regidx = deviceNameList.IndexOf(regName);
            if(regidx != -1)
            {
                SelectedDeviceNameIndex = regidx;
            }
            else
            {
                SelectedDeviceNameIndex = 0;
            }
        }

        /// <summary>
        /// Rebuilt on every call with every value from DeviceStart to DeviceEnd inclusive. For
        /// example 0..3 gives [0,1,2,3], and regAddress "2" selects index 2. After a device change
        /// the same parsed number is looked up in the new range.
        /// </summary>
        private void InitDeviceNumberComboBox()
        {
            this.DeviceNumberList = new ObservableCollection<int>();
            RegisterUnit reginfo = GetSelectedRegisterInfo();

            if (reginfo != null)
            {
                for (ulong i = reginfo.DeviceStart; i <= reginfo.DeviceEnd; i++)
                {
                    DeviceNumberList.Add((int)i);
                }
            }

            // A plain address uses regAddress, and a dotted one uses the part before the dot.
            // Convert.ToInt32 throws for digits beyond the int range.
            if (!string.IsNullOrEmpty(regAddress) && string.IsNullOrEmpty(regBitPre))
            {
                SelectedDeviceNumberIndex = deviceNumberList.IndexOf(System.Convert.ToInt32(regAddress));
            }
            else if (!string.IsNullOrEmpty(regBitPre))
            {                
                SelectedDeviceNumberIndex = deviceNumberList.IndexOf(System.Convert.ToInt32(regBitPre));
            }

            

        }

        private void InitBitNumberComboBox()
        {
            RegisterUnit reginfo = GetSelectedRegisterInfo();

            // When no register matches, bitNumberList keeps its previous list, which is null on
            // the first call.
            if (reginfo != null)
            {
                if (reginfo.CanDot)
                {
                    bitNumberList = new ObservableCollection<string>();
                    // The leading empty entry means "no bit". It is left out for DiaPlcBitAddress
                    // and DiaPlcBitAddressCounter. For example, DotRange 0..15 with the entry
                    // gives "", "0" … "15", and "5" is at index 6.
                    if (FieldType != FieldType.DiaPlcBitAddress && FieldType != FieldType.DiaPlcBitAddressCounter)
                      bitNumberList.Add(string.Empty);

                  for (int i = reginfo.DotRange.LowerBound; i <= reginfo.DotRange.UpperBound; i++)
                    {
                        bitNumberList.Add(i.ToString());
                    }
                }
                else
                {
                    // Registers without dot support get a single empty entry, so no bit can be
                    // chosen.
                    bitNumberList = new ObservableCollection<string>();
                    bitNumberList.Add(string.Empty);
                }
            }
            if (!string.IsNullOrEmpty(regBitPost))
                SelectedBitNumberIndex = bitNumberList.IndexOf(regBitPost);
        }

        /// <summary>
        /// BitAddress, BitAddressCounter and BitAddressInput look for BIT registers, and every
        /// other type looks for WORD. The result is the first register whose name equals the list
        /// entry at SelectedDeviceNameIndex, or null.
        /// </summary>
        private RegisterUnit GetSelectedRegisterInfo()
        {
            Type regType;
            if (FieldType == FieldType.DiaPlcBitAddress || FieldType == FieldType.DiaPlcBitAddressCounter || FieldType == FieldType.DiaPlcBitAddressInput)
            {
                regType = Type.BIT;
            }
            else
            {
                regType = Type.WORD;
            }
            RegisterUnit reginUnit = RegisterList.Find((RegisterUnit regUnt) => regUnt.DeviceName.Equals(deviceNameList[SelectedDeviceNameIndex]) && regUnt.Type == regType);
            return reginUnit;
        }
        /// <summary>
        /// Needs Param2nd. The selection index is -1 when its current text is not one of the keys.
        /// </summary>
        private void InitStateComboBox()
        {
            foreach (var kvp in (Dictionary<string, object>)Param2nd.ComboboxItem)
            {
                stateList.Add(kvp.Key);
            }
            SelectedStateIndex = stateList.IndexOf(Param2nd.BufferValueText);
        }

    }
}
