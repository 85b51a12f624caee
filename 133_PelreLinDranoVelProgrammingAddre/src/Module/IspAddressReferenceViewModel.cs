/*
 * Backs a dialog where the user builds an address from a location, a length and an optional
 * decimal place, and hands the result back as a string. The constructors parse an existing address
 * and preselect the matching list indices. Which location list is offered depends first on the
 * worksheet type and then on the data type. Setting SelectedLocation rebuilds the length and
 * decimal lists and decides whether the decimal place is enabled, and OnConfirm sends DeviceResult
 * through the Confirmed event. For a CGlobalVarWorkSheet the address info comes from the sheet
 * itself, and a change to it re-runs the initial selection.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

using SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{

    public class IspAddressReferenceViewModel : ViewModelBase
    {
        private string selectedLocation;
        private bool enableDecimalPlace;
        /// <summary>
        /// Only the first constructor sets this; AddressLocationList needs it to decide whether an
        /// array of a derived type uses the general list.
        /// </summary>
        private ProgrammingProject project;
        private AddressManager addressManager;
        BaseType selectedDataType;
        VarWorkSheet varWorkSheet;
        private ObservableCollection<int> addressLengthList;
        private ObservableCollection<string> addressDecimalList;
        private ICommand confirmCommand;
        private ICommand cancelCommand;
        /// <summary>
        /// Kept so the worksheet change handler can re-run InitAddress with the same starting
        /// address.
        /// </summary>
        private string currentAddress;

        public int AddressCount { get; set; } = 1;

        /// <summary>
        /// Fields are assigned before InitAddress runs because it reads varWorkSheet and
        /// selectedDataType, and the sheet subscription is made afterwards so the handler cannot
        /// fire during the first initialisation.
        /// </summary>
        public IspAddressReferenceViewModel(ProgrammingProject project, AddressManager addressManager, BaseType selectedDataType, VarWorkSheet varWorkSheet, string currentAddress)
        {
            this.project = project;
            this.addressManager = addressManager;
            this.selectedDataType = selectedDataType;
            this.varWorkSheet = varWorkSheet;
            this.currentAddress = currentAddress;

            InitAddress(currentAddress);
            if (varWorkSheet is CGlobalVarWorkSheet)
            {
                (varWorkSheet as CGlobalVarWorkSheet).PropertyChanged += CGlobalVarWorkSheet_PropertyChanged;
            }
        }

        /// <summary>
        /// Without a project or worksheet, varWorkSheet stays null, so AddressLocationList goes
        /// straight to the data-type rules, and an array of a derived type always gets
        /// DutAddressLocationList because project is null.
        /// </summary>
        public IspAddressReferenceViewModel(AddressManager addressManager, BaseType selectedDataType, string currentAddress)
        {
            this.addressManager = addressManager;
            this.selectedDataType = selectedDataType;
            InitAddress(currentAddress);
        }
        public event Action<string> Confirmed;
        public event EventHandler Cancel;
        /// <summary>
        /// Stored by the base class; OnKeyDown only confirms on Return while this is true.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return GetProperty(() => IsValid);
            }
            set
            {
                SetProperty(() => IsValid, value);
            }
        }
        /// <summary>
        /// Worksheet type is checked before data type, so an EipGlobalVarWorkSheet holding an array
        /// of a derived type still gets EipAddressLocationList. Without a matching sheet, a derived
        /// type gets the Dut list, an array of a derived type gets the general list only when the
        /// project defines that name as a struct or union, and anything else gets the general list.
        /// </summary>
        public ObservableCollection<string> AddressLocationList
        {
            get
            {
                if (varWorkSheet is CGlobalVarWorkSheet)
                {
                    return addressManager.CAddressLocationList;
                }
                if (varWorkSheet is EipGlobalVarWorkSheet)
                {
                    return addressManager.EipAddressLocationList;
                }
                if (varWorkSheet is OpcuaGlobalVarWorkSheet)
                {
                    return addressManager.OpcuaAddressLocationList;
                }
                if (selectedDataType is DerivedType)
                {
                    return addressManager.DutAddressLocationList;
                }
                if (selectedDataType is ArrayType)
                {
                    ArrayType arrayType = selectedDataType as ArrayType;
                    if (arrayType.BaseType is DerivedType)
                    {
                        DerivedType derivedType = arrayType.BaseType as DerivedType;
                        if (project != null && (project.IsStructDefined(derivedType.Name) || project.IsUnionDefined(derivedType.Name)))
                        {
                            return addressManager.AddressLocationList;
                        }
                        else
                        {
                            return addressManager.DutAddressLocationList;
                        }

                    }
                    else
                    {
                        return addressManager.AddressLocationList;
                    }
                }
                else
                {
                    return addressManager.AddressLocationList;
                }
            }
        }

        /// <summary>
        /// Replaced as a whole by InitLengthComboBox, and the setter raises change notification so
        /// bound views pick up the new collection.
        /// </summary>
        public ObservableCollection<int> AddressLengthList
        {
            get
            {
                return this.addressLengthList;
            }
            private set
            {
                SetProperty(ref this.addressLengthList, value, () => AddressLengthList);
            }
        }
        /// <summary>
        /// Has no setter; InitDecimalComboBox replaces the backing field through SetProperty so the
        /// change is still announced.
        /// </summary>
        public ObservableCollection<string> AddressDecimalList
        {
            get
            {
                return this.addressDecimalList;
            }
        }
        public int SelectedLocationIndex { get; set; }
        public int SelectedLengthIndex { get; set; }
        public int SelectedDecimalIndex { get; set; }
        /// <summary>
        /// The length and decimal lists are derived from SelectedLocationIndex, not from the value
        /// assigned here, so the index must already point at the same entry when this is set.
        /// </summary>
        public string SelectedLocation
        {
            get
            {
                return selectedLocation;
            }

            set
            {
                selectedLocation = value;
                InitLengthComboBox();
                InitDecimalComboBox();
                // The decimal place is enabled only when the area allows a dot and
                // SelectedDataType accepts the variable's type.
                EnableDecimalPlace = GetSelectedAddressInfo()?.CanDot == true && SelectedDataType();
            }
        }
        public object SelectedLength { get; set; }
        public object SelectedDecimal { get; set; }
        public bool EnableDecimalPlace
        {
            get
            {
                return this.enableDecimalPlace;
            }
            set
            {
                SetProperty(ref this.enableDecimalPlace, value, () => EnableDecimalPlace);
            }
        }
        /// <summary>
        /// With location "D", length 100 and decimal "5" enabled, this yields "D100.5"; with
        /// decimals disabled or no decimal chosen it yields "D100".
        /// </summary>
        public string DeviceResult
        {
            get
            {
                // SelectedDecimal is read as a string, so a value of any other type counts as
                // empty and the dot part is dropped.
                if (EnableDecimalPlace && !string.IsNullOrEmpty(SelectedDecimal as string))
                {
                    return SelectedLocation + SelectedLength?.ToString() + "." + SelectedDecimal?.ToString();
                }
                else
                {
                    return SelectedLocation + SelectedLength?.ToString();
                }
            }
        }
        /// <summary>
        /// Each command is created on first access and cached, so repeated bindings share one
        /// instance.
        /// </summary>
        public ICommand ConfirmCommand
        {
            get
            {
                return this.confirmCommand ?? (this.confirmCommand = DelegateCommandFactory.Create(OnConfirm));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(OnCancel, true));
            }
        }
        public bool ShowCountTextBox
        {
            get; set;
        }
        public void OnConfirm()
        {
            // The listener receives the composed address text from DeviceResult.
            this.Confirmed?.Invoke(DeviceResult);
        }
        public void OnCancel()
        {
            this.Cancel?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Escape always cancels; Return confirms only while IsValid is true; any other key is
        /// ignored.
        /// </summary>
        public void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {

            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.OnCancel();
            }
            else if (e.Key == System.Windows.Input.Key.Return && this.IsValid)
            {
                this.OnConfirm();
            }
        }
        /// <summary>
        /// Every range is expanded into each integer it covers, in order; ranges 1..3 and 10..12
        /// give 1, 2, 3, 10, 11, 12. With no address info the list ends up empty.
        /// </summary>
        void InitLengthComboBox()
        {
            // A new collection is assigned through the property setter so the view is notified
            // before items are added.
            AddressLengthList = new ObservableCollection<int>();
            List<Range> rangeCollection = GetSelectedAddressInfo()?.GetRangeCollection ?? new List<Range>();
            foreach (Range range in rangeCollection)
            {
                for (int i = range.LowerBound; i <= range.UpperBound; i++)
                {
                    AddressLengthList.Add(i);
                }
            }
        }
        /// <summary>
        /// Only the first dot range is used; a range 0..15 gives the strings "0" to "15", which
        /// lets the parsed decimal place be looked up by text.
        /// </summary>
        void InitDecimalComboBox()
        {
            AddressInfo addressInfo = GetSelectedAddressInfo();
            if (addressInfo?.CanDot == true)
            {
                SetProperty(ref this.addressDecimalList, new ObservableCollection<string>(), () => AddressDecimalList);
                for (int i = addressInfo.DotRangeCollection[0].LowerBound; i <= addressInfo.DotRangeCollection[0].UpperBound; i++)
                {
                    this.addressDecimalList.Add(i.ToString());
                }
            }
            else
            {
                SetProperty(ref this.addressDecimalList, new ObservableCollection<string>(), () => AddressDecimalList);
                // Areas without a dot or without address info still get a single "0" entry, so the
                // list is never empty.
                this.addressDecimalList.Add("0");
            }
        }
        /// <summary>
        /// For a CGlobalVarWorkSheet the sheet's single exchange address info is returned whatever
        /// location is selected; otherwise the entry at SelectedLocationIndex is looked up, and an
        /// empty location list gives null.
        /// </summary>
        private AddressInfo GetSelectedAddressInfo()
        {
            AddressInfo addressInfo = null;
            if (varWorkSheet is CGlobalVarWorkSheet)
            {
                addressInfo = (varWorkSheet as CGlobalVarWorkSheet).CDataExchangeAddressInfo;
            }
            else if (AddressLocationList.Count > 0)
            {
                addressManager.TryGetAddressInfo(this.AddressLocationList[this.SelectedLocationIndex], out addressInfo);
            }

            return addressInfo;
        }


        /// <summary>
        /// Returns true only for BOOL or the eight listed wider types, either directly or as an
        /// array element type; any other type, such as INT, returns false.
        /// </summary>
        bool SelectedDataType()
        {
            if (selectedDataType is ElementaryType)
            {
                ElementaryType elementaryType = selectedDataType as ElementaryType;
                if (elementaryType.DataType == ElementaryDataType.BOOL)
                {
                    return CheckBoolSizeUnit(GetSelectedAddressInfo(), selectedDataType);
                }
                else if (elementaryType.DataType == ElementaryDataType.REAL ||
                       elementaryType.DataType == ElementaryDataType.LREAL ||
                       elementaryType.DataType == ElementaryDataType.DINT ||
                       elementaryType.DataType == ElementaryDataType.UDINT ||
                       elementaryType.DataType == ElementaryDataType.LWORD ||
                       elementaryType.DataType == ElementaryDataType.DWORD ||
                       elementaryType.DataType == ElementaryDataType.LINT ||
                       elementaryType.DataType == ElementaryDataType.ULINT)
                {
                    return CheckSizeUnit(GetSelectedAddressInfo());
                }
            }
            else if (selectedDataType is ArrayType)
            {
                ArrayType arrayType = selectedDataType as ArrayType;

                if (arrayType.BaseType is ElementaryType)
                {
                    ElementaryType elementaryType = arrayType.BaseType as ElementaryType;
                    if (elementaryType.DataType == ElementaryDataType.BOOL)
                    {
                        return CheckBoolSizeUnit(GetSelectedAddressInfo(), selectedDataType);
                    }
                    else if (elementaryType.DataType == ElementaryDataType.REAL ||
                           elementaryType.DataType == ElementaryDataType.LREAL ||
                           elementaryType.DataType == ElementaryDataType.DINT ||
                           elementaryType.DataType == ElementaryDataType.UDINT ||
                           elementaryType.DataType == ElementaryDataType.LWORD ||
                           elementaryType.DataType == ElementaryDataType.DWORD ||
                           elementaryType.DataType == ElementaryDataType.LINT ||
                           elementaryType.DataType == ElementaryDataType.ULINT)
                    {
                        return CheckSizeUnit(GetSelectedAddressInfo());
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// BOOL data is refused on Cpu_32Bit and Invalid areas and accepted on any other size unit.
        /// </summary>
        bool CheckBoolSizeUnit(AddressInfo addressInfo, BaseType dataType)
        {
            if (addressInfo.SizeUnit == SizeUnit.Cpu_32Bit || addressInfo.SizeUnit == SizeUnit.Invalid)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// The wider types are refused on X and Invalid areas and accepted on any other size unit.
        /// </summary>
        bool CheckSizeUnit(AddressInfo addressInfo)
        {
            if (addressInfo.SizeUnit == SizeUnit.X || addressInfo.SizeUnit == SizeUnit.Invalid)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// With an empty address only the EIP rule can move the location index and the other
        /// indices keep their values; this also holds when the sheet handler re-runs it.
        /// </summary>
        void InitAddress(string currentAddress)
        {
            if (!string.IsNullOrEmpty(currentAddress))
            {
                Addressing addressing;
                // A recognised format preselects the parsed location, length and decimal place; an
                // unrecognised one resets the indices to the first entries.
                if (this.addressManager.ValidateAddressFormat(currentAddress, out addressing))
                {

                    // EIP sheets preselect "D" when it is in the list, unless the type is an array
                    // of BOOL, and ignore the parsed location.
                    if (varWorkSheet is EipGlobalVarWorkSheet)
                    {
                        if (!IsArrOfBool(selectedDataType))
                        {
                            TrySetSelectedLocationIndex("D");
                        }
                    }
                    else
                    {
                        InitAddressLocation(addressing);
                    }
                    // Length and decimal come after the location because both read the address
                    // info at SelectedLocationIndex.
                    InitAddressLength(addressing);
                    InitAddressDecimalPlace(addressing);
                }
                else
                {
                    if (varWorkSheet is EipGlobalVarWorkSheet)
                    {
                        if (!IsArrOfBool(selectedDataType))
                        {
                            TrySetSelectedLocationIndex("D");
                        }
                    }
                    else
                    {
                        this.SelectedLocationIndex = 0;
                    }
                    this.SelectedLengthIndex = 0;
                    this.SelectedDecimalIndex = 0;
                }
            }
            else
            {
                if (varWorkSheet is EipGlobalVarWorkSheet)
                {
                    if (!IsArrOfBool(selectedDataType))
                    {
                        TrySetSelectedLocationIndex("D");
                    }
                }
                return;
            }
        }

        bool IsArrOfBool(BaseType baseType)
        {
            bool result = false;
            ArrayType arrayType = baseType as ArrayType;
            if (arrayType != null)
            {
                ElementaryType elementaryType = arrayType.BaseType as ElementaryType;
                if (elementaryType != null && elementaryType.DataType == ElementaryDataType.BOOL)
                {
                    result = true;
                }
            }

            return result;
        }


        /// <summary>
        /// When the location is not in the list the current index is left unchanged and false is
        /// returned.
        /// </summary>
        bool TrySetSelectedLocationIndex(string location)
        {
            int index = this.AddressLocationList.IndexOf(location);
            if (index != -1)
            {
                this.SelectedLocationIndex = index;
            }
            return index == -1 ? false : true;
        }

        /// <summary>
        /// A parsed location that is not offered falls back to the first entry.
        /// </summary>
        void InitAddressLocation(Addressing addressing)
        {
            if (AddressLocationList.IndexOf(addressing.Location) != -1)
            {
                this.SelectedLocationIndex = this.AddressLocationList.IndexOf(addressing.Location);
            }
            else
            {
                this.SelectedLocationIndex = 0;
            }
        }


        /// <summary>
        /// The list is rebuilt for the current location first, then the parsed length is converted
        /// to int and looked up; a length outside the allowed ranges selects the first entry.
        /// </summary>
        void InitAddressLength(Addressing addressing)
        {
            InitLengthComboBox();
            if (AddressLengthList.IndexOf(Convert.ToInt32(addressing.Length)) != -1)
            {
                this.SelectedLengthIndex = AddressLengthList.IndexOf(Convert.ToInt32(addressing.Length));
            }
            else
            {
                this.SelectedLengthIndex = 0;
            }

        }
        /// <summary>
        /// When the decimal place is disabled, the decimal list and index keep their previous
        /// values.
        /// </summary>
        void InitAddressDecimalPlace(Addressing addressing)
        {
            this.EnableDecimalPlace = GetSelectedAddressInfo()?.CanDot == true && SelectedDataType();
            if (this.EnableDecimalPlace)
            {
                InitDecimalComboBox();
                if (AddressDecimalList.IndexOf(addressing.DecimalPlaceValue) != -1)
                {
                    this.SelectedDecimalIndex = AddressDecimalList.IndexOf(addressing.DecimalPlaceValue);
                }
                else
                {
                    this.SelectedDecimalIndex = 0;
                }
            }
        }

        /// <summary>
        /// Only a change of CDataExchangeAddressInfo is handled; it restarts from the address given
        /// at construction rather than from the user's current selection.
        /// </summary>
        private void CGlobalVarWorkSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("CDataExchangeAddressInfo"))
            {
                InitAddress(currentAddress);
            }
        }
    }
}
