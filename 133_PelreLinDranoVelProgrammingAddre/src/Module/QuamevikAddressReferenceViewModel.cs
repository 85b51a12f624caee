/*
 * Backs an address picker in which the user chooses a location, a length and, where the location
 * allows it, a decimal place. DeviceResult joins these into address text, which OnConfirm passes
 * to the Confirmed event. The list of locations depends on the selected data type and on the kind
 * of worksheet. The constructors validate an existing address with AddressManager and select the
 * matching indexes. With a CGlobalVarWorkSheet, the address info comes from the worksheet, and a
 * change to its CDataExchangeAddressInfo runs that initialization again. Setting SelectedLocation
 * rebuilds the length and decimal lists.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Input;

using SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class QuamevikAddressReferenceViewModel : ViewModelBase
    {
        #region [ Methods ]

        /// <summary>
        /// The fields are stored before InitAddress because AddressLocationList and
        /// GetSelectedAddressInfo read the worksheet and the data type. The handler is attached
        /// only after that first initialization.
        /// </summary>
        public QuamevikAddressReferenceViewModel(AddressManager addressManager, BaseType selectedDataType, VarWorkSheet varWorkSheet, string currentAddress, bool isRetain)
        {
            this.addressManager = addressManager;
            this.selectedDataType = selectedDataType;
            this.varWorkSheet = varWorkSheet;
            this.currentAddress = currentAddress;
            this.isRetain = isRetain;

            InitAddress(currentAddress);

            var globalVarWorkSheet = varWorkSheet as CGlobalVarWorkSheet;
            if (globalVarWorkSheet != null)
            {
                globalVarWorkSheet.PropertyChanged += this.CGlobalVarWorkSheet_PropertyChanged;
            }
        }

        /// <summary>
        /// With no worksheet, varWorkSheet stays null, so address info always comes from
        /// AddressManager and the EIP location list is never offered.
        /// </summary>
        public QuamevikAddressReferenceViewModel(AddressManager addressManager, BaseType selectedDataType, string currentAddress, bool isRetain)
        {
            this.addressManager = addressManager;
            this.selectedDataType = selectedDataType;
            this.isRetain = isRetain;

            InitAddress(currentAddress);
        }

        /// <summary>
        /// Call after confirm the selected value.
        /// </summary>
        public event Action<string> Confirmed;

        /// <summary>
        /// Call after cancel.
        /// </summary>
        public event EventHandler Cancel;

        public bool IsValid
        {
            get => this.GetProperty(() => this.IsValid);
            set => this.SetProperty(() => this.IsValid, value);
        }

        /// <summary>
        /// DUT locations are offered for derived types and for arrays of them. Otherwise an
        /// EipGlobalVarWorkSheet selects the EIP list. Arrays of non-derived types always get the
        /// plain list, even on an EIP worksheet.
        /// </summary>
        public ObservableCollection<string> AddressLocationList
        {
            get
            {
                if (this.selectedDataType is DerivedType)
                {
                    return this.addressManager.DutAddressLocationList;
                }
                else if (this.selectedDataType is ArrayType)
                {
                    var temp = (this.selectedDataType as ArrayType).BaseType;
                    if (temp is DerivedType)
                    {
                        return this.addressManager.DutAddressLocationList;
                    }
                    else
                    {
                        return this.addressManager.AddressLocationList;
                    }
                }
                else
                {
                    if (this.varWorkSheet is EipGlobalVarWorkSheet)
                    {
                        return this.addressManager.EipAddressLocationList;
                    }
                    else
                    {
                        return this.addressManager.AddressLocationList;
                    }
                }
            }
        }

        public ObservableCollection<int> AddressLengthList
        {
            get => addressLengthList;
            private set => SetProperty(ref this.addressLengthList, value, () => AddressLengthList);
        }

        public ObservableCollection<string> AddressDecimalList
        {
            get => this.addressDecimalList;
        }

        /// <summary>
        /// Plain properties with no change notification; the init methods set them, and they are
        /// read when the view binds.
        /// </summary>
        public int SelectedLocationIndex { get; set; } = 0;

        public int SelectedLengthIndex { get; set; } = 0;

        public int SelectedDecimalIndex { get; set; } = 0;

        public string SelectedLocation
        {
            get => this.selectedLocation;
            // The address info is found through SelectedLocationIndex, not through this value, so
            // that index must already point at the same location. The decimal box is enabled only
            // when the info allows dots.
            set
            {
                this.selectedLocation = value;
                InitLengthComboBox();
                InitDecimalComboBox();
                this.EnableDecimalPlace = GetSelectedAddressInfo()?.CanDot == true;
            }
        }

        public object SelectedLength { get; set; }

        public object SelectedDecimal { get; set; }

        public bool EnableDecimalPlace
        {
            get => this.enableDecimalPlace;
            set => SetProperty(ref this.enableDecimalPlace, value, () => EnableDecimalPlace);
        }

        /// <summary>
        /// The decimal part is added only when the decimal box is enabled and the selected decimal
        /// is a non-empty string. Example: location "M", length 10, decimal "3" gives "%M10.3", and
        /// with dots disabled "%M10". The "%" is always added, whatever IsPercentVisible returns.
        /// </summary>
        public string DeviceResult
        {
            get
            {
                if (EnableDecimalPlace && !string.IsNullOrEmpty(SelectedDecimal as string))
                {
                    return "%" + SelectedLocation + SelectedLength?.ToString() + "." + SelectedDecimal?.ToString();
                }
                else
                {
                    return "%" + SelectedLocation + SelectedLength?.ToString();
                }
            }
        }

        public ICommand ConfirmCommand
        {
            // Each command is created on first read and then reused.
            get => this.confirmCommand ?? (this.confirmCommand = DelegateCommandFactory.Create(this.OnConfirm));
        }

        public ICommand CancelCommand
        {
            get => this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel, true));
        }

        public bool IsPercentVisible
        {
            get => this.addressManager.IsIecAddress;
        }

        public int AddressCount { get; set; } = 1;

        public bool ShowCountTextBox { get; set; }

        /// <summary>
        /// Raises Confirmed without checking IsValid; only the Return key path in OnKeyDown checks
        /// it first.
        /// </summary>
        public void OnConfirm()
        {
            Confirmed?.Invoke(this.DeviceResult);
        }

        public void OnCancel()
        {
            Cancel?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Escape always cancels, Return confirms only when IsValid is true, and every other key is
        /// ignored.
        /// </summary>
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.OnCancel();
            }
            else if (e.Key == Key.Return && IsValid)
            {
                this.OnConfirm();
            }
        }

        /// <summary>
        /// A new list is set through SetProperty and then filled with every number of each range
        /// whose IsAllocatable is false, in range order. When there is no address info the list
        /// stays empty. Example: ranges 0..3 (not allocatable) and 4..7 (allocatable) give 0, 1, 2,
        /// 3.
        /// </summary>
        private void InitLengthComboBox()
        {
            AddressLengthList = new ObservableCollection<int>();
            var allowedRanges = GetSelectedAddressInfo()?.GetRangeCollection ?? new System.Collections.Generic.List<Range>();
            foreach (var item in allowedRanges)
            {
                if (item.IsAllocatable == false)
                {
                    for (int i = item.LowerBound; i <= item.UpperBound; i++)
                    {
                        AddressLengthList.Add(i);
                    }
                }
            }
        }

        /// <summary>
        /// Only the first dot range is used. A location without dots, or without address info, gets
        /// the single choice "0".
        /// </summary>
        private void InitDecimalComboBox()
        {
            AddressInfo addressInfo = GetSelectedAddressInfo();
            if (addressInfo?.CanDot == true)
            {
                // A new collection is set through SetProperty on every call, so bindings switch to
                // it before it is filled.
                SetProperty(ref this.addressDecimalList, new ObservableCollection<string>(), () => AddressDecimalList);

                for (int i = addressInfo.DotRangeCollection[0].LowerBound; i <= addressInfo.DotRangeCollection[0].UpperBound; i++)
                {
                    addressDecimalList.Add(i.ToString());
                }
            }
            else
            {
                SetProperty(ref this.addressDecimalList, new ObservableCollection<string>(), () => AddressDecimalList);
                addressDecimalList.Add("0");
            }
        }

        /// <summary>
        /// For a CGlobalVarWorkSheet the chosen location is ignored and the worksheet's
        /// CDataExchangeAddressInfo is returned. Otherwise AddressManager is asked for the info of
        /// the location at SelectedLocationIndex, and null is returned when the location list is
        /// empty.
        /// </summary>
        private AddressInfo GetSelectedAddressInfo()
        {
            AddressInfo addressInfo = null;

            CGlobalVarWorkSheet globalVarWorkSheet = varWorkSheet as CGlobalVarWorkSheet;
            if (globalVarWorkSheet != null)
            {
                addressInfo = globalVarWorkSheet.CDataExchangeAddressInfo;
            }
            else
            {
                if (AddressLocationList.Count > 0)
                {
                    this.addressManager.TryGetAddressInfo(this.AddressLocationList[this.SelectedLocationIndex], out addressInfo);
                }
            }

            return addressInfo;
        }

        /// <summary>
        /// A null or empty address leaves every index as it was, and an address that fails
        /// validation resets all three to 0. The location is set first because the length and
        /// decimal lists are built from the info at that index.
        /// </summary>
        private void InitAddress(string currentAddress)
        {
            if (!string.IsNullOrEmpty(currentAddress))
            {
                Addressing addressing;
                if (this.addressManager.ValidateAddressFormat(currentAddress, out addressing))
                {
                    InitAddressLocation(addressing);
                    InitAddressLength(addressing);
                    InitAddressDecimalPlace(addressing);
                }
                else
                {
                    SelectedLocationIndex = 0;
                    SelectedLengthIndex = 0;
                    SelectedDecimalIndex = 0;
                }
            }
        }

        private void InitAddressLocation(Addressing addressing)
        {
            // An unknown location falls back to the first entry.
            if (AddressLocationList.IndexOf(addressing.Location) != -1)
            {
                this.SelectedLocationIndex = this.AddressLocationList.IndexOf(addressing.Location);
            }
            else
            {
                SelectedLocationIndex = 0;
            }
        }

        private void InitAddressLength(Addressing addressing)
        {
            // The list is built for the chosen location before it is searched, and Length is
            // converted to int to match the list entries.
            InitLengthComboBox();
            if (AddressLengthList.IndexOf(Convert.ToInt32(addressing.Length)) != -1)
            {
                this.SelectedLengthIndex = AddressLengthList.IndexOf(Convert.ToInt32(addressing.Length));
            }
            else
            {
                SelectedLengthIndex = 0;
            }
        }

        private void InitAddressDecimalPlace(Addressing addressing)
        {
            // The decimal place is enabled only for locations that allow dots when the address is
            // at bit size (SizeUnit.X). Otherwise the decimal list is not rebuilt here and
            // SelectedDecimalIndex keeps its value.
            this.EnableDecimalPlace = GetSelectedAddressInfo()?.CanDot == true && addressing.SizeUnit == SizeUnit.X;
            if (this.EnableDecimalPlace)
            {
                InitDecimalComboBox();
                if (this.AddressDecimalList.IndexOf(addressing.DecimalPlaceValue) != -1)
                {
                    SelectedDecimalIndex = AddressDecimalList.IndexOf(addressing.DecimalPlaceValue);
                }
                else
                {
                    SelectedDecimalIndex = 0;
                }
            }
        }

        /// <summary>
        /// Runs the initialization again with the address given to the constructor, because the
        /// location, length and decimal choices all depend on the worksheet's address info.
        /// </summary>
        private void CGlobalVarWorkSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(CGlobalVarWorkSheet.CDataExchangeAddressInfo)))
            {
                InitAddress(this.currentAddress);
            }
        }

        #endregion [ Methods ]

        #region [ Fields ]

        private string selectedLocation;

        private bool enableDecimalPlace;

        private AddressManager addressManager;

        private BaseType selectedDataType;

        private VarWorkSheet varWorkSheet;

        private ObservableCollection<int> addressLengthList;

        private ObservableCollection<string> addressDecimalList;

        private ICommand confirmCommand;

        private ICommand cancelCommand;

        private bool isRetain;

        /// <summary>
        /// Kept only so the address can be re-initialized after the worksheet's address info
        /// changes.
        /// </summary>
        private string currentAddress;

        #endregion [ Fields ]
    }
}
