/*
 * View model for the dialog that moves a C global-variable worksheet's data-exchange block, a
 * fixed run of addresses, to a new start number. The constructor fills the start-number list from
 * the first range of the first address location and preselects the worksheet's current start.
 * Confirming refuses the move when a worksheet variable in the exchange location would fall
 * outside the new block; otherwise it writes the new bounds to the first allocation unit, raises
 * Confirmed, updates the worksheet and shows the new range. Several steps cast the worksheet to
 * CGlobalVarWorkSheet and need it to be one.
 */
#region using directive

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Compilation.Function.Allocation;
using PelreLin.DranoVel.Programming.Project.Function.Allocation;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
#endregion using directive

namespace PelreLin.DIAStudio.Programming.Compilation.ViewModel
{
    public class CGlobalVarDataExchangeViewModel : ViewModelBase
    {
        private AddressManager addressManager;
        private AllocationResourceManager allocationResourceManager;
        private AllocationUnit currentAllocationUnit;

        public event Action<AllocationUnit> Confirmed;

        public event EventHandler Cancel;

        private ICommand confirmCommand;

        public ICommand ConfirmCommand
        {
            get
            {
                // Commands are created on first read and cached, so bindings always get the same
                // instance.
                return confirmCommand ?? (confirmCommand = DelegateCommandFactory.Create(OnConfirm));
            }
        }

        private ICommand cancelCommand;

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = DelegateCommandFactory.Create(OnCancel, true));
            }
        }

        /// <summary>
        /// Public, static and writable; the total-length and input-range hints use this value,
        /// while the length list, the confirm check and the bound update use CGlobalVarWorkSheet's
        /// constant.
        /// </summary>
        public static int GNU_C_DEVICE_EXCHANGE_SIZE = 1000;

        public ObservableCollection<string> AddressLocationList
        {
            get
            {
                return addressManager.CAddressLocationList;
            }
        }

        public int SelectedLocationIndex { get; set; }

        public string SelectedLocation { get; set; }

        public int SelectedLengthIndex { get; set; }

        public string SelectedLength { get; set; }

        public ObservableCollection<int> AddressLengthList { get; private set; }

        private VarWorkSheet currentWorkSheet;

        public string AddressRangeHint
        {
            get
            {
                return GetAddressRangeHint();
            }
        }

        public string InputRangeHint
        {
            get
            {
                return GetInputRangeHint();
            }
        }

        public string TotalLengthHint
        {
            get
            {
                return GetITotalLengthHint();
            }
        }

        public CGlobalVarDataExchangeViewModel(AddressManager addressManager, AllocationResourceManager allocationResourceManager, VarWorkSheet currentWorkSheet)
        {
            this.addressManager = addressManager;
            this.allocationResourceManager = allocationResourceManager;
            this.currentWorkSheet = currentWorkSheet;

            SelectedLocationIndex = 0;
            // Reads index 0 directly, so the location list must not be empty when the view model
            // is built.
            SelectedLocation = AddressLocationList[SelectedLocationIndex];

            InitCurrentAllocationUnit();
            InitLengthComboBox();
            InitAddressLength();
        }

        private void InitCurrentAllocationUnit()
        {
            if (allocationResourceManager?.AllocationUnitList != null)
            {
                currentAllocationUnit = allocationResourceManager.AllocationUnitList.FirstOrDefault();
            }
        }

        private void InitLengthComboBox()
        {
            AddressLengthList = new ObservableCollection<int>();
            var addressRangeList = GetSelectedAddressInfo().RangeCollection[0];

            if (!addressRangeList.IsAllocatable)
            {
                // Lists every start number whose whole block fits in the range: with bounds 0 and
                // 9999 and a size of 1000, starts run from 0 to 9000, since 9000 + 1000 - 1 =
                // 9999. An allocatable range leaves the list empty.
                for (int number = addressRangeList.LowerBound; number <= addressRangeList.UpperBound - CGlobalVarWorkSheet.GNU_C_DEVICE_EXCHANGE_SIZE + 1; number++)
                {
                    AddressLengthList.Add(number);
                }
            }
        }

        private AddressInfo GetSelectedAddressInfo()
        {
            AddressInfo addressInfo = null;
            if (AddressLocationList.Count > 0)
            {
                // Always looks up the first listed location, whatever SelectedLocationIndex holds;
                // a failed lookup leaves null.
                addressManager.TryGetAddressInfo(AddressLocationList[0], out addressInfo);
            }

            return addressInfo;
        }

        private void InitAddressLength()
        {
            var currentCDataExchangeLength = (currentWorkSheet as CGlobalVarWorkSheet).CDataExchangeAddressInfo.RangeCollection[0].LowerBound;
            // The current start is preselected when it is in the list; otherwise index 0 is
            // chosen, even when the list is empty.
            var index = AddressLengthList.IndexOf(currentCDataExchangeLength);
            if (index != -1)
            {
                SelectedLengthIndex = index;
            }
            else
            {
                SelectedLengthIndex = 0;
            }
        }

        public void OnConfirm()
        {
            // The check uses SelectedLength, the value about to be applied, so a move that would
            // leave an existing variable outside the new block is refused before anything changes.
            if (currentWorkSheet.VariableWorkSheet.Any(x => IsAddressOutOfCDataExchangeRange(x.Address)))
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_CDataExchange_DenyRange"),
                    UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), MessageBoxImage.Warning);
                return;
            }

            // Convert.ToInt32 turns a null SelectedLength into 0 and throws on text that is not a
            // number.
            UpdateCDataExchangeAddressInfo(Convert.ToInt32(SelectedLength));

            // The message reads the bounds just written to the allocation unit; start 2000 shows
            // 2000 and 2999 after the location name.
            var newCDataExchangeInfo =
                $"{UIFrameworkManager.LanguageManager.GetString("PRG_CDataExchange_NewRange")}" +
                $" : {currentAllocationUnit.Location}{currentAllocationUnit.CurrentLowerBound}" +
                $" ~ {currentAllocationUnit.Location}{currentAllocationUnit.CurrentUpperBound}";

            MessageBoxService.Show(newCDataExchangeInfo,
                UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"),
                MessageBoxImage.Information);
        }

        private void UpdateCDataExchangeAddressInfo(int cDataExchangeStartNumber)
        {
            if (currentWorkSheet is CGlobalVarWorkSheet)
            {
                //update CGlobalVarWorkSheet cDataExchange AddressInfo
                currentAllocationUnit.CurrentLowerBound = cDataExchangeStartNumber;
                currentAllocationUnit.CurrentUpperBound = cDataExchangeStartNumber + CGlobalVarWorkSheet.GNU_C_DEVICE_EXCHANGE_SIZE - 1;
                // Confirmed fires after the unit has its new bounds but before the worksheet's
                // exchange info is updated, so handlers still see the old worksheet range.
                Confirmed?.Invoke(currentAllocationUnit);
                (currentWorkSheet as CGlobalVarWorkSheet).UpdateCDataExchangeAddressInfo(cDataExchangeStartNumber);
                // Only the address hint is refreshed; it re-reads the worksheet's updated range.
                RaisePropertyChanged("AddressRangeHint");
            }
        }

        private bool IsAddressOutOfCDataExchangeRange(string address)
        {
            Addressing tryAddressing = null;

            // Addresses that fail to parse, and all addresses when no manager is set, count as in
            // range.
            if (addressManager?.ValidateAddressFormat(address, out tryAddressing) ?? false)
            {
                // Only addresses in the exchange block's location are checked; others never block
                // the move.
                if (tryAddressing.Location.Equals((currentWorkSheet as CGlobalVarWorkSheet)?.CDataExchangeAddressInfo?.Location))
                {
                    var num = Convert.ToInt32(tryAddressing.LengthNumber);
                    var cur = Convert.ToInt32(SelectedLength);
                    // Inclusive block end: start 2000 with size 1000 gives 2000 to 2999, so 1999
                    // and 3000 are out and 2999 is in.
                    var upper = cur + CGlobalVarWorkSheet.GNU_C_DEVICE_EXCHANGE_SIZE - 1;

                    if (num < cur || num > upper)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void OnCancel()
        {
            Cancel?.Invoke(this, new EventArgs());
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                OnCancel();
            }
            else if (e.Key == Key.Return)
            {
                // Enter confirms through the same range check as the OK command; other keys are
                // ignored.
                OnConfirm();
            }
        }

        private string GetAddressRangeHint()
        {
            if (currentWorkSheet is CGlobalVarWorkSheet)
            {
                var currentAddressInfo = (currentWorkSheet as CGlobalVarWorkSheet).CDataExchangeAddressInfo;
                var location = currentAddressInfo.Location;
                var lowerBound = currentAddressInfo.RangeCollection[0].LowerBound.ToString();
                var upperBound = currentAddressInfo.RangeCollection[0].UpperBound.ToString();
                // Formats the worksheet's current block; location "D" with bounds 2000 and 2999
                // gives "D2000~D2999".
                return location + lowerBound + "~" + location + upperBound;
            }

            return string.Empty;
        }

        private string GetITotalLengthHint()
        {
            if (currentWorkSheet is CGlobalVarWorkSheet)
            {
                // The localized text carries an "@n" marker that is replaced by the block size.
                return UIFrameworkManager.LanguageManager.GetString("PRG_CDataExchange_TotalLength")
                    .Replace("@n", GNU_C_DEVICE_EXCHANGE_SIZE.ToString());
            }

            return string.Empty;
        }

        private string GetInputRangeHint()
        {
            if (currentWorkSheet is CGlobalVarWorkSheet)
            {
                //get default AddressInfo
                var location = (currentWorkSheet as CGlobalVarWorkSheet).CDataExchangeAddressInfo.Location;
                AddressInfo addressInfo = null;
                if (addressManager?.TryGetAddressInfo(location, out addressInfo) ?? false)
                {
                    var lowerBound = addressInfo.RangeCollection[0].LowerBound.ToString();
                    // The last allowed start is UpperBound - size + 1, e.g. 9999 - 1000 + 1 = 9000
                    // for a range ending at 9999.
                    var upperBound = (addressInfo.RangeCollection[0].UpperBound - GNU_C_DEVICE_EXCHANGE_SIZE + 1).ToString();
                    return location + lowerBound + "~" + location + upperBound;
                }
            }

            return string.Empty;
        }
    }
}
