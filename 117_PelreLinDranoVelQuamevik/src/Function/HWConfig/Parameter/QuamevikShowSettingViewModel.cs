/*
 * Drives a dialog that edits one parameter of a group, optionally together with the one or two
 * parameters that follow it. The constructor takes the item at the given index and sets mode flags
 * from its field type. It then picks up the following items and, for bit-address modes, fills the
 * device name, device number, bit number and state lists from the register list and the items'
 * combo box entries. Edits go into local buffer texts and combo selections; only OK writes them
 * back to the items before raising Confirmed. Default and Clear All only reset the buffers and
 * raise their events, and Dispose drops the held references and every event subscriber.
 */
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
    class QuamevikShowSettingViewModel : ViewModelBase, IDisposable
    {
        #region Inner Parameters
        string Id;
        int Idx;
        IParameterGroup ParmeterGroup;
        FieldType FieldType;
        List<RegisterUnit> RegisterList;
        /// <summary>
        /// The first item is the group entry at Idx. The second and third are the entries after it;
        /// they stay null when absent, and the third also stays null outside three-item modes.
        /// </summary>
        public IParameterItem Param1st;
        public IParameterItem Param2nd;
        public IParameterItem Param3rd;
        /// <summary>
        /// Only read by OnOK and never set in this class; when true, OK shows an error and writes
        /// nothing back.
        /// </summary>
        public bool IsAnyInvalid;
        #endregion

        #region Public Parameters
        public bool IsTwoParam { get; internal set; }
        public event EventHandler Confirmed;
        public event EventHandler Canceled;
        public event EventHandler SetDefault;
        public event EventHandler ClearAll;
        /// <summary>
        /// Each description returns an empty string when its item is absent.
        /// </summary>
        public string Param1st_Description
        {
            get { return (Param1st != null) ? Param1st.Description : string.Empty; }
        }
        private string param1st_BufferValueText = string.Empty;
        public string Param1st_BufferValueText
        {
            get { return param1st_BufferValueText; }
            set
            {
                // Null is ignored, so a binding or a reset with a null value leaves the current
                // text in place.
                if (value != null)
                {
                    base.SetProperty(ref param1st_BufferValueText, value, () => this.Param1st_BufferValueText);
                }
            }
        }

        public string Param2nd_Description
        {
            get { return (Param2nd != null) ? Param2nd.Description : string.Empty; }
        }
        private string param2nd_BufferValueText = string.Empty;
        public string Param2nd_BufferValueText
        {
            get { return param2nd_BufferValueText; }
            set
            {
                if (value != null)
                {
                    base.SetProperty(ref param2nd_BufferValueText, value, () => this.Param2nd_BufferValueText);
                }
            }
        }

        public bool IsThreeParam { get; internal set; }
        public string Param3rd_Description
        {
            get { return (Param3rd != null) ? Param3rd.Description : string.Empty; }
        }
        private string param3rd_BufferValueText = string.Empty;
        public string Param3rd_BufferValueText
        {
            get { return param3rd_BufferValueText; }
            set
            {
                if (value != null)
                {
                    base.SetProperty(ref param3rd_BufferValueText, value, () => this.Param3rd_BufferValueText);
                }
            }
        }

        public bool IsUserPwdParam { get; internal set; }

        public bool IsBitAddress { get; internal set; }
        public bool IsBitAddressLength { get; internal set; }

        /// <summary>
        /// Filled once from the first item's combo box keys; GetSelectedRegisterInfo indexes into
        /// it with SelectedDeviceNameIndex.
        /// </summary>
        public ObservableCollection<string> DeviceNameList
        {
            get { return deviceNameList; }
        }
        private ObservableCollection<string> deviceNameList = new ObservableCollection<string>();

        /// <summary>
        /// SelectedDeviceName Value
        /// </summary>
        public string SelectedDeviceName
        {
            get { return selectedDeviceName; }
            set
            {
                // A new name rebuilds the number and bit lists for the chosen register and enables
                // the bit number only when that register allows a dot. The register lookup uses
                // SelectedDeviceNameIndex, not this name, so the index must already point at the
                // new name when this runs.
                if (selectedDeviceName != value)
                {
                    selectedDeviceName = value;
                    InitDeviceNumberComboBox();
                    InitBitNumberComboBox();

                    RegisterUnit selectedUnit = GetSelectedRegisterInfo();

                    if (selectedUnit != null)
                    {
                        this.IsEnableBitNumber = selectedUnit.CanDot;
                    }
                }
            }
        }
        private string selectedDeviceName;

        public int SelectedDeviceNameIndex { get; set; }
        public ObservableCollection<int> DeviceNumberList
        {
            get { return deviceNumberList; }
            private set { base.SetProperty(ref deviceNumberList, value, () => this.DeviceNumberList); }
        }
        private ObservableCollection<int> deviceNumberList;

        /// <summary>
        /// SelectedDeviceNumber Value
        /// </summary>
        public string SelectedDeviceNumber
        {
            get { return selectedDeviceNumber; }
            set
            {
                // Null is ignored, and unlike the buffer texts no change notification is raised.
                if (value != null)
                {
                    selectedDeviceNumber = value.ToString();
                }
            }
        }
        private string selectedDeviceNumber;

        public int SelectedDeviceNumberIndex { get; set; }

        public bool IsEnableBitNumber
        {
            get { return isEnableBitNumber; }
            set
            {
                base.SetProperty(ref isEnableBitNumber, value, () => this.IsEnableBitNumber);
            }
        }
        /// <summary>
        /// Starts false and is set only by the SelectedDeviceName setter; while false, OK appends
        /// no bit part.
        /// </summary>
        private bool isEnableBitNumber;
        public ObservableCollection<string> BitNumberList
        {
            get { return bitNumberList; }
        }
        private ObservableCollection<string> bitNumberList;

        public string SelectedBitNumber
        {
            get { return selectedBitNumber; }
            set
            {
                // Stored without change notification; an empty value means OK writes no bit part.
                selectedBitNumber = value;
            }
        }
        private string selectedBitNumber;

        public int SelectedBitNumberIndex { get; set; }
        public bool IsBitThreeParam { get; internal set; }


        public bool IsBitAddressCondition { get; internal set; }
        public ObservableCollection<string> StateList
        {
            get { return stateList; }
        }
        private ObservableCollection<string> stateList = new ObservableCollection<string>();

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
        private string selectedState;

        public int SelectedStateIndex { get; set; }


        #region Buttons

        private ICommand _okCommand;
        public ICommand OKCommand
        {
            // Each command is created on first access and then reused.
            get { return _okCommand ?? (_okCommand = DelegateCommandFactory.Create(OnOK)); }
        }

        private ICommand _cancelCommand;
        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = DelegateCommandFactory.Create(OnCancel)); }
        }

        private ICommand _defaultCommand;
        public ICommand DefaultCommand
        {
            get { return _defaultCommand ?? (_defaultCommand = DelegateCommandFactory.Create(OnDefault)); }
        }
        private ICommand _clearallCommand;
        public ICommand ClearAllCommand
        {
            get { return _clearallCommand ?? (_clearallCommand = DelegateCommandFactory.Create(OnClearAll)); }
        }
        #endregion

        #endregion

        #region Inner Parameters
        string regName;
        string regAddress;
        string regBitPre;
        string regBitPost;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public QuamevikShowSettingViewModel(string id, int idx, IParameterGroup parmeterGroup, List<RegisterUnit> registerList)
        {
            // Idx must be a valid index into the group's parameters; the first item's field type
            // decides every mode flag.
            this.Id = id;
            this.Idx = idx;
            this.ParmeterGroup = parmeterGroup;
            this.RegisterList = registerList;
            this.Param1st = ParmeterGroup.Parameters[(int)Idx];

            this.param1st_BufferValueText = this.Param1st.BufferValueText;
            this.FieldType = this.Param1st.FieldType;

            // Order matters: the flags set here decide whether a third item is read, and the list
            // setup that follows needs the items in place.
            GetFieldTypeByParam();
            GetNextParameterItems();

            GetUITypeByFieldType();
        }
        ~QuamevikShowSettingViewModel()
        {
            Dispose();
        }
        public void Dispose()
        {
            // Afterwards the list properties return null and all four events lose their
            // subscribers; the finalizer runs this too.
            if (ParmeterGroup != null)
            {
                ParmeterGroup = null;
            }
            if (RegisterList != null)
            {
                RegisterList = null;
            }
            if (deviceNameList != null)
            {
                deviceNameList = null;
            }
            if (deviceNumberList != null)
            {
                deviceNumberList = null;
            }
            if (bitNumberList != null)
            {
                bitNumberList = null;
            }
            if (stateList != null)
            {
                stateList = null;
            }
            Confirmed = null;
            Canceled = null;
            SetDefault = null;
            ClearAll = null;
        }

        protected virtual void OnOK()
        {
            // For a module address range both texts must be whole numbers and the start may not
            // exceed the end: "10" and "5" is rejected, while "5" and "5" passes.
            if (FieldType == FieldType.ModuleAddressRange)
            {
                int startAddress;
                int endAddress;
                if (!int.TryParse(param1st_BufferValueText, out startAddress) || !int.TryParse(param2nd_BufferValueText, out endAddress))
                {
                    MessageBoxService.Show("The input value is invalid, please check it.", "Input Invalid", "", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                else if (startAddress > endAddress)
                {
                    MessageBoxService.Show("The End Address cannot be less than Start Address!", "Input Invalid", "", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }
            
            if (IsAnyInvalid)
            {
                MessageBoxService.Show("The input value is invalid, please check it.", "Input Invalid", "", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            RaiseOK();
        }

        protected virtual void OnCancel()
        {
            RaiseCanceled();
        }

        protected virtual void OnDefault()
        {
            RaiseDefault();
        }

        protected virtual void OnClearAll()
        {
            RaiseClearAll();
        }

        private void RaiseOK()
        {
            // In bit-address modes the first item is rebuilt from the combo selections: name "D",
            // number "12" and an enabled bit "3" give "D12.3", and with no bit chosen the result
            // is "D12".
            if (this.IsBitAddressCondition || this.IsBitAddressLength)
            {
                if (Param1st != null)
                {
                    Param1st.BufferValueText = this.selectedDeviceName + this.selectedDeviceNumber;

                    if (this.isEnableBitNumber && !string.IsNullOrEmpty(this.selectedBitNumber))
                    {
                        Param1st.BufferValueText = Param1st.BufferValueText + "." + this.selectedBitNumber;
                    }
                }

                if (Param2nd != null)
                {
                    // A length mode takes the typed second text; a condition mode takes the chosen
                    // state.
                    if (this.IsBitAddressLength)
                    {
                        Param2nd.BufferValueText = this.param2nd_BufferValueText;
                    }
                    else if (this.IsBitAddressCondition)
                    {
                        Param2nd.BufferValueText = this.selectedState;
                    }
                }
                if (Param3rd != null)
                {
                    Param3rd.BufferValueText = this.param3rd_BufferValueText;
                }
            }
            else
            {
                // Other modes copy each buffer back unchanged and skip absent items.
                if (Param1st != null)
                {
                    Param1st.BufferValueText = this.param1st_BufferValueText;
                }
                if (Param2nd != null)
                {
                    Param2nd.BufferValueText = this.param2nd_BufferValueText;
                }
                if (Param3rd != null)
                {
                    Param3rd.BufferValueText = this.param3rd_BufferValueText;
                }
            }

            // Confirmed fires only after every present item is written, so handlers see the new
            // texts.
            EventHandler handler = this.Confirmed;

            handler?.Invoke(this, EventArgs.Empty);
        }
        private void RaiseCanceled()
        {
            EventHandler handler = this.Canceled;

            handler?.Invoke(this, EventArgs.Empty);
        }
        private void RaiseDefault()
        {
            // Default fills only the buffers, through the properties so the view updates; nothing
            // reaches the items until OK, and a null default leaves a buffer as it was.
            if (Param1st != null)
            {
                Param1st_BufferValueText = Param1st.DefaultValueText;
            }
            if (Param2nd != null)
            {
                Param2nd_BufferValueText = Param2nd.DefaultValueText;
            }
            if (Param3rd != null)
            {
                Param3rd_BufferValueText = Param3rd.DefaultValueText;
            }

            EventHandler handler = this.SetDefault;

            handler?.Invoke(this, EventArgs.Empty);
        }
        private void RaiseClearAll()
        {
            // Clear All puts "0" in each present buffer and writes nothing to the items itself. In
            // bit-address modes OK ignores the first buffer, so there this has no effect on the
            // first item.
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

            EventHandler handler = this.ClearAll;

            handler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Get field type form Parameter
        /// </summary>
        protected void GetFieldTypeByParam()
        {
            // Range types use two items, and remote range and station types use three. Local and
            // remote device addresses use the combo editor with a state, and word register, time
            // and unit range use it with a length. Device address and any other type leave every
            // flag false, so the plain buffers are used.
            switch (FieldType)
            {
                case FieldType.LocalDeviceAddressRange:
                case FieldType.MotionAxisRange:
                case FieldType.ModuleAddressRange:
                    IsTwoParam = true;
                    return;

                case FieldType.RemoteDeviceAddressRange:
                case FieldType.StationRange:
                    IsThreeParam = true;
                    return;

                case FieldType.UserPassword:
                    IsUserPwdParam = true;
                    return;

                case FieldType.DeviceAddress:
                    return;

                case FieldType.LocalDeviceAddress:
                    IsBitAddress = true;
                    IsBitAddressCondition = true;
                    return;

                case FieldType.RemoteDeviceAddress:
                    IsBitAddress = true;
                    IsBitThreeParam = true;
                    IsBitAddressCondition = true;
                    return;

                case FieldType.WordRegister:
                case FieldType.TimeType:
                case FieldType.UnitRange:
                    IsBitAddress = true;
                    IsBitAddressLength = true;
                    return;

                default:
                    RaiseCanceled();
                    return;
            }
        }

        /// <summary>
        /// Get Next Parameter Items
        /// </summary>
        private void GetNextParameterItems()
        {
            int paramsIdx = this.Idx;
            try
            {
                // The second item is read whenever one follows Idx, in every mode; the third only
                // in three-item modes.
                if (ParmeterGroup.Parameters.Length > paramsIdx + 1)
                {
                    Param2nd = ParmeterGroup.Parameters[paramsIdx + 1];
                    param2nd_BufferValueText = Param2nd.BufferValueText;
                }

                if (IsThreeParam || IsBitThreeParam)
                {
                    if (ParmeterGroup.Parameters.Length > paramsIdx + 2)
                    {
                        Param3rd = ParmeterGroup.Parameters[paramsIdx + 2];
                        param3rd_BufferValueText = Param3rd.BufferValueText;
                    }
                }
            }
            catch
            {
                // Any failure here, such as a null group, reaches the caller as a
                // NullReferenceException without the original exception.
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Get UI Visibility by FieldType
        /// </summary>
        private void GetUITypeByFieldType()
        {
            if (this.IsBitAddressCondition || this.IsBitAddressLength)// for M1.M1, D1.0, D1.F, M1.ON/OFF
            {
                // Names come first because the number and bit setup index into that list.
                InitDeviceNameComboBox();                   // Mx
                InitDeviceNumberComboBox();                 // xMx
                InitBitNumberComboBox();
                if (this.IsBitAddressCondition)
                {
                    InitStateComboBox();                    // MxOn

                    return;
                }
            }

            return;
        }

        /// <summary>
        /// Init Device Name ComboBox
        /// </summary>
        private void InitDeviceNameComboBox()
        {
            // Device names are the keys of the first item's combo box entries, in their
            // enumeration order.
            foreach (KeyValuePair<string, object> item in Param1st.ComboboxItem) // Mx
            {
                deviceNameList.Add(item.Key);
            }
            // Splits the current text. "D12.3" gives name "D", address "12.3", bit prefix "12" and
            // bit suffix "3"; "D12." gives an empty suffix.
            if (Regex.IsMatch(Param1st.BufferValueText, @"^[a-zA-Z]{1,2}[0-9]+\.[0-9]*$"))
            {
                regName = Regex.Replace(Param1st.BufferValueText, @"[^a-zA-Z]", "");
                regAddress = Regex.Replace(Param1st.BufferValueText, @"[^0-9\.]", "");
                regBitPre = Regex.Replace(regAddress, @"\.[0-9]*$", "");
                regBitPost = Regex.Replace(regAddress, @"^[0-9]*\." ,"");
            }
            else if (Regex.IsMatch(Param1st.BufferValueText, @"^[a-zA-Z]{1,2}[0-9]+$"))
            {
                regName = Regex.Replace(Param1st.BufferValueText, @"[^a-zA-Z]", "");
                regAddress = Regex.Replace(Param1st.BufferValueText, @"[^0-9]", "");
            }
            else
            {
                // Any other text takes the letters of the default value and leaves the address
                // parts unset, so no number or bit is preselected.
                regName = Regex.Replace(Param1st.DefaultValueText, @"[^a-zA-Z]", "");
            }

            int idx = deviceNameList.IndexOf(regName);
            // An unknown name selects the first entry.
            if (idx != -1)
            {
                SelectedDeviceNameIndex = idx;
            }
            else
            {
                SelectedDeviceNameIndex = 0;
            }
        }

        /// <summary>
        /// Init Device Number ComboBox
        /// </summary>
        private void InitDeviceNumberComboBox()
        {
            // This is a fresh list each time the device name changes. The setter raises a change
            // notification.
            DeviceNumberList = new ObservableCollection<int>();

            // The list holds every number from DeviceStart to DeviceEnd inclusive, so 0 to 7 gives
            // eight entries; with no matching register it stays empty.
            RegisterUnit selectedUnit = GetSelectedRegisterInfo();

            if (selectedUnit != null)
            {
                for (ulong i = selectedUnit.DeviceStart; i <= selectedUnit.DeviceEnd; i++)
                {
                    DeviceNumberList.Add((int)i);
                }
            }

            // A dotted address selects by its prefix and a plain one by the whole address; a
            // number outside the range gives index -1. The parsed parts never change, so a later
            // name change tries the same number again.
            if(!string.IsNullOrEmpty(regAddress) && string.IsNullOrEmpty(regBitPre))
            {
                SelectedDeviceNumberIndex = DeviceNumberList.IndexOf(Convert.ToInt32(regAddress));
            }
            else if(!string.IsNullOrEmpty(regBitPre))
            {
                SelectedDeviceNumberIndex = DeviceNumberList.IndexOf(Convert.ToInt32(regBitPre));
            }
        }

        /// <summary>
        /// Init BitNumber ComboBox
        /// </summary>
        private void InitBitNumberComboBox()
        {
            RegisterUnit selectedUnit = GetSelectedRegisterInfo();

            // A register that allows a dot gets a fresh list: an empty first entry for no bit,
            // then each bit from the lower to the upper bound as text. Bounds 0 to 15 give 17
            // entries, with bit "3" at index 4. Otherwise the previous list, or null, is kept.
            if (selectedUnit != null && selectedUnit.CanDot)
            {
                base.SetProperty(ref bitNumberList, new ObservableCollection<string>(), () => this.BitNumberList);

                bitNumberList.Add(string.Empty);
                for (int i = selectedUnit.DotRange.LowerBound; i <= selectedUnit.DotRange.UpperBound; i++)
                {
                    bitNumberList.Add(i.ToString());
                }
            }

            if(!string.IsNullOrEmpty(regBitPost) && bitNumberList != null)
            {
                SelectedBitNumberIndex = bitNumberList.IndexOf(regBitPost);
            }
        }

        /// <summary>
        /// Init RegisterUnit
        /// </summary>
        private RegisterUnit GetSelectedRegisterInfo()
        {
            Type regType;

            // Local device address, time and the listed ladder type look in index registers, and
            // all other types look in local registers.
            if (this.FieldType == FieldType.LocalDeviceAddress ||
                this.FieldType == FieldType.TimeType ||
                this.FieldType == FieldType.LadderFourLatterValue)
            {
                regType = Type.IndexRegister;
            }
            else
            {
                regType = Type.LocalRegister;
            }

            // Returns null when no register matches both name and type. The name list must hold an
            // entry at SelectedDeviceNameIndex, otherwise the indexer throws.
            return RegisterList.Find(regUnt => regUnt.DeviceName.Equals(deviceNameList[this.SelectedDeviceNameIndex]) && regUnt.Type.Equals(regType));
        }

        /// <summary>
        /// Init State ComboBox
        /// </summary>
        private void InitStateComboBox()
        {
            // States are the second item's combo box keys, so Param2nd must be present here.
            foreach (KeyValuePair<string, object> item in Param2nd.ComboboxItem)
            {
                stateList.Add(item.Key);
            }

            // The current text picks the selection; a text not in the list gives -1.
            this.SelectedStateIndex = stateList.IndexOf(Param2nd.BufferValueText);
        }
    }
}
