/*
 * Backs a dialog that edits one device's MODBUS or CANopen network parameters and writes the
 * choices back into the device's parameter items. Those parameters are the baud or bit rate, comm
 * mode, data, parity and stop bits, comm protocol and, for some drives, the connector. The
 * constructor fills bindable header, item-list and selection properties from DeviceParameterInfo:
 * devices beside the main rack go through InitSCMUIData, and the rest through InitUIData, which
 * picks lists by product class, series and fieldbus. Selection setters cascade: a baud choice
 * opens or closes the custom-rate panel, a connector choice re-reads baud and protocol, and a comm
 * mode narrows the data bits. On OK, SetLatestNwParaValues snapshots the selections into
 * _latestNwParaValues, and DoUpdateNwParasToParameterSetting then converts that snapshot into each
 * item's BufferValueText, so the build must run before any write, including writes to other
 * devices through the internal overload.
 */
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Mvvm.Native;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Bound values live in the ViewModelBase property store reached through GetProperty and
    /// SetProperty. Plain fields hold only the device references, the fieldbus and line-interface
    /// choices, the port id, the commands and the snapshot built on OK. Computed properties such as
    /// IsValid and the visibility flags have no storage, so every setter that feeds them raises
    /// their change notice by hand.
    /// </summary>
    public class NetworkParaSettingViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Fields are assigned before any bound property because the SelectedMODBUSInterface setter
        /// already reads _devModel and _deviceParameterInfo. A null devModel takes the InitUIData
        /// path, whose catch logs any exception and leaves properties set before the throw in
        /// place.
        /// </summary>
        public NetworkParaSettingViewModel(NetworkNodeInfo devModel,
                                            DeviceParameterInfo deviceParameterInfo,
                                            FieldbusType fieldbusType,
                                            string portId,
                                            IParametersUnit parametersUnit,
                                            bool isOpenFromLineTable = false,
                                            InterfaceType? interfaceType = null)
        {
            _parametersUnit = parametersUnit;
            _devModel = devModel;
            _deviceParameterInfo = deviceParameterInfo;
            _portId = portId;
            _fieldbusType = fieldbusType;
            // A null interfaceType keeps the RJ45 default from the field initializer, which runs
            // before this constructor body.
            _curNwLineInterface = interfaceType ?? _curNwLineInterface;

            // Assigning the connector text runs OnSelectedMODBUSInterfaceUpdated at once, so the
            // baud and protocol selections may already be filled from the parameter buffers here.
            // The Init methods below run afterwards and overwrite whichever of them they set.
            SelectedMODBUSInterface = EnumHelper.GetDescription(_curNwLineInterface);

            // A line-table open turns apply-all on by default and hides the connector chooser
            // through the IsOpenFromLineTable setter. It must be set before InitUIData because
            // CheckIsASDB2B_MODBUS_RS485Case reads IsOpenFromLineTable.
            if (isOpenFromLineTable)
            {
                IsOpenFromLineTable = true;
                IsApplyAll = true;
                // The localized text receives the newline as its {0} argument, so the text itself
                // decides where the description breaks.
                ApplyAllDescription = string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_LineTable_ApplyAllDesc"), "\n");
            }

            // All three flags start true, so IsValid reports true until one of them is cleared;
            // nothing in this class clears them.
            BaudRate_IsValid = true;
            CustomBaudRate_IsValid = true;
            CommProtocol_IsValid = true;

            // Devices beside the main rack take the SCM path, which handles MODBUS only; a null
            // devModel falls through to InitUIData.
            if (devModel != null && devModel.IsModelRightLeftSideOfMainRack)
            {
                InitSCMUIData(devModel, portId, deviceParameterInfo, _fieldbusType);
            }
            else
            {
                InitUIData();
            }

        }

        public event EventHandler Confirmed;
        public event EventHandler Canceled;
        /// <summary>
        /// Handlers receive this view model, the device id and the fieldbus type. OnOK raises this
        /// event only after this device's write, so the snapshot is already built for any use of
        /// the internal SyncNewNwParasToParameterSetting overload.
        /// </summary>
        public event Action<NetworkParaSettingViewModel, string, FieldbusType> ApplyAllUpdateEvent;
        /// <summary>
        /// Raised first in OnOK, with the device id, before anything is written to the parameters.
        /// </summary>
        public event Action<NetworkParaSettingViewModel, string> UpdateSelectedMODBUSInterfaceEvent;

        private NetworkNodeInfo _devModel;
        private DeviceParameterInfo _deviceParameterInfo;
        private FieldbusType _fieldbusType = FieldbusType.NONE;
        private InterfaceType _curNwLineInterface = InterfaceType.RJ45;
        /// <summary>
        /// Snapshot built by SetLatestNwParaValues and read by every UpdateToParameterSetting
        /// method; it stays null until OK has run once.
        /// </summary>
        private LatestNwParameterValues _latestNwParaValues;
        /// <summary>
        /// Separator for the composite protocol text that ToCommProtocolString joins and
        /// TryFromCommProtocolString splits. For example, mode RTU with 8, N and 1 joins to
        /// RTU_8_N_1.
        /// </summary>
        private readonly char UNDERSCORE = Convert.ToChar(0x5F);
        /// <summary>
        /// In RTU mode, OnSelectedCommModeItemChanged keeps only the first data-bit key that
        /// contains this text.
        /// </summary>
        private readonly string MODBUS_RTU_DATA_BIT_ITEM_SOURCE = "8";

        private IParametersUnit _parametersUnit;

        private readonly string _portId;

        private ICommand _okCommand;
        private ICommand _cancelCommand;

        public string NwParaSettingHeader
        {
            get => GetProperty(() => NwParaSettingHeader);
            set => SetProperty(() => NwParaSettingHeader, value);
        }

        /// <summary>
        /// The three bit-row visibilities are computed from this flag, so the setter raises their
        /// notices itself.
        /// </summary>
        public bool IsPLCMODBUSCase
        {
            get => GetProperty(() => IsPLCMODBUSCase);
            set
            {
                SetProperty(() => IsPLCMODBUSCase, value);
                RaisePropertyChanged(() => DataBitVisibility);
                RaisePropertyChanged(() => ParityBitVisibility);
                RaisePropertyChanged(() => StopBitVisibility);
            }
        }

        /// <summary>
        /// In InitUIData this is true on MODBUS for classes other than PLC, GMC and TC, and it
        /// gates filling the comm-protocol list. The SCM path sets it whenever a Protocol item
        /// exists.
        /// </summary>
        public bool NonPLCMODBUSCase
        {
            get => GetProperty(() => NonPLCMODBUSCase);
            set => SetProperty(() => NonPLCMODBUSCase, value);
        }

        /// <summary>
        /// The setter refreshes the custom-rate fields on every assignment, even an unchanged one.
        /// As a result, re-selecting a rate reloads those fields from the parameter buffers.
        /// </summary>
        public bool CustomBaudRate_Visibility
        {
            get => GetProperty(() => CustomBaudRate_Visibility);
            set
            {
                SetProperty(() => CustomBaudRate_Visibility, value);
                UpdateCustomBaudRatePanel();
            }
        }

        /// <summary>
        /// Computed with no storage; the setters of ASDB2B_MODBUS_RS485Case, ASDA2_MODBUSCase and
        /// IsOpenFromLineTable raise its notice.
        /// </summary>
        public bool MODBUS_Interface_Visibility
        {
            get
            {
                return (ASDB2B_MODBUS_RS485Case || ASDA2_MODBUSCase) && !IsOpenFromLineTable;
            }
        }

        public string BaudRateHeader
        {
            get => GetProperty(() => BaudRateHeader);
            set => SetProperty(() => BaudRateHeader, value);
        }
        /// <summary>
        /// For the non-EL VFD list, the last entry is the localized custom label that
        /// SelectedBaudRateItem checks for; other lists come from combobox keys or fixed tables.
        /// </summary>
        public ObservableCollection<string> BaudRateItemSources
        {
            get => GetProperty(() => BaudRateItemSources);
            set => SetProperty(() => BaudRateItemSources, value);
        }
        /// <summary>
        /// Null assignments are ignored entirely, so neither the stored selection nor the custom
        /// panel changes.
        /// </summary>
        public string SelectedBaudRateItem
        {
            get => GetProperty(() => SelectedBaudRateItem);
            set
            {
                if (value != null) {
                    SetProperty(() => SelectedBaudRateItem, value);

                    var itemSource = BaudRateItemSources;
                    // With no item list yet, the index stays null and the custom panel stays
                    // closed; this is what happens when the constructor sets a rate before the
                    // list exists.
                    var selectedItemIndex = itemSource?.ToList().IndexOf(value);
                    var tmp = -1;
                    var isParseSuccess = int.TryParse(value, out tmp);
                    // The panel opens only for a non-numeric last item on MODBUS. With items 9600,
                    // 19200 and the custom label, picking the label fails the integer parse and
                    // sits at index 2 = 3 - 1, so the panel opens; picking 19200 parses and closes
                    // it.
                    CustomBaudRate_Visibility = !isParseSuccess &&
                                                selectedItemIndex.HasValue &&
                                                selectedItemIndex == (BaudRateItemSources.Count() - 1) &&
                                                _fieldbusType == FieldbusType.Modbus;

                }
            }
        }

        /// <summary>
        /// Text typed in the custom panel; the snapshot scales it ×100 for PLC, GMC and TC, and
        /// ×1000 for VFD other than F, before the write step undoes or converts it.
        /// </summary>
        public string CustomBaudRateValue
        {
            get => GetProperty(() => CustomBaudRateValue);
            set => SetProperty(() => CustomBaudRateValue, value);
        }
        /// <summary>
        /// Input mask set by UpdateCustomBaudRatePanel: up to four digits for PLC and GMC, or for
        /// VFD up to three digits, a point and up to three decimals.
        /// </summary>
        public string CustomBaudRateMask
        {
            get => GetProperty(() => CustomBaudRateMask);
            set => SetProperty(() => CustomBaudRateMask, value);
        }
        public string CustomBaudRateUnit
        {
            get => GetProperty(() => CustomBaudRateUnit);
            set => SetProperty(() => CustomBaudRateUnit, value);
        }

        public string DataBitHeader
        {
            get => GetProperty(() => DataBitHeader);
            set => SetProperty(() => DataBitHeader, value);
        }
        public IEnumerable<string> DataBitItemSources
        {
            get => GetProperty(() => DataBitItemSources);
            set => SetProperty(() => DataBitItemSources, value);
        }
        public string SelectedDataBitItem
        {
            get => GetProperty(() => SelectedDataBitItem);
            set => SetProperty(() => SelectedDataBitItem, value);
        }

        public string ParityBitHeader
        {
            get => GetProperty(() => ParityBitHeader);
            set => SetProperty(() => ParityBitHeader, value);
        }
        public IEnumerable<string> ParityBitItemSources
        {
            get => GetProperty(() => ParityBitItemSources);
            set => SetProperty(() => ParityBitItemSources, value);
        }
        public string SelectedParityBitItem
        {
            get => GetProperty(() => SelectedParityBitItem);
            set => SetProperty(() => SelectedParityBitItem, value);
        }

        public string StopBitHeader
        {
            get => GetProperty(() => StopBitHeader);
            set => SetProperty(() => StopBitHeader, value);
        }
        public IEnumerable<string> StopBitItemSources
        {
            get => GetProperty(() => StopBitItemSources);
            set => SetProperty(() => StopBitItemSources, value);
        }
        public string SelectedStopBitItem
        {
            get => GetProperty(() => SelectedStopBitItem);
            set => SetProperty(() => SelectedStopBitItem, value);
        }

        public string CommModeHeader
        {
            get => GetProperty(() => CommModeHeader);
            set => SetProperty(() => CommModeHeader, value);
        }
        public IEnumerable<string> CommModeItemSources
        {
            get => GetProperty(() => CommModeItemSources);
            set => SetProperty(() => CommModeItemSources, value);
        }
        /// <summary>
        /// OnSelectedCommModeItemChanged runs when the value changes, so setting the mode can
        /// replace DataBitItemSources and SelectedDataBitItem.
        /// </summary>
        public string SelectedCommModeItem
        {
            get => GetProperty(() => SelectedCommModeItem);
            set => SetProperty(() => SelectedCommModeItem, value, OnSelectedCommModeItemChanged);
        }

        public string CommProtocolHeader
        {
            get => GetProperty(() => CommProtocolHeader);
            set => SetProperty(() => CommProtocolHeader, value);
        }
        public IEnumerable<string> CommProtocolItemSources
        {
            get => GetProperty(() => CommProtocolItemSources);
            set => SetProperty(() => CommProtocolItemSources, value);
        }
        public string SelectedCommProtocolItem
        {
            get => GetProperty(() => SelectedCommProtocolItem);
            set => SetProperty(() => SelectedCommProtocolItem, value);
        }

        public string MODBUSInterfaceHeader
        {
            get => GetProperty(() => MODBUSInterfaceHeader);
            set => SetProperty(() => MODBUSInterfaceHeader, value);
        }
        public IEnumerable<string> MODBUSInterfaceItemSources
        {
            get => GetProperty(() => MODBUSInterfaceItemSources);
            set => SetProperty(() => MODBUSInterfaceItemSources, value);
        }
        /// <summary>
        /// The setter runs OnSelectedMODBUSInterfaceUpdated on every assignment. That call replaces
        /// any baud choice made before it and, when the mode digit parses, the protocol choice too.
        /// </summary>
        public string SelectedMODBUSInterface
        {
            get => GetProperty(() => SelectedMODBUSInterface);
            set
            {
                SetProperty(() => SelectedMODBUSInterface, value);
                OnSelectedMODBUSInterfaceUpdated();
            }
        }

        /// <summary>
        /// The connector chooser is hidden for line-table opens, so its visibility notice is raised
        /// here.
        /// </summary>
        public bool IsOpenFromLineTable
        {
            get => GetProperty(() => IsOpenFromLineTable);
            set
            {
                SetProperty(() => IsOpenFromLineTable, value);
                RaisePropertyChanged(() => MODBUS_Interface_Visibility);
            }
        }
        /// <summary>
        /// OnOK raises ApplyAllUpdateEvent only while this is true; it starts true for line-table
        /// opens.
        /// </summary>
        public bool IsApplyAll
        {
            get => GetProperty(() => IsApplyAll);
            set => SetProperty(() => IsApplyAll, value);
        }
        public string ApplyAllDescription
        {
            get => GetProperty(() => ApplyAllDescription);
            set => SetProperty(() => ApplyAllDescription, value);
        }


        /// <summary>
        /// Each of the three validity setters raises IsValid, which has no storage of its own.
        /// </summary>
        public bool BaudRate_IsValid
        {
            get => GetProperty(() => BaudRate_IsValid);
            set
            {
                SetProperty(() => BaudRate_IsValid, value);
                RaisePropertyChanged(() => IsValid);
            }
        }
        public bool CustomBaudRate_IsValid
        {
            get => GetProperty(() => CustomBaudRate_IsValid);
            set
            {
                SetProperty(() => CustomBaudRate_IsValid, value);
                RaisePropertyChanged(() => IsValid);
            }
        }
        public bool CommProtocol_IsValid
        {
            get => GetProperty(() => CommProtocol_IsValid);
            set
            {
                SetProperty(() => CommProtocol_IsValid, value);
                RaisePropertyChanged(() => IsValid);
            }
        }
        /// <summary>
        /// True only while all three validity flags are true.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return (BaudRate_IsValid &&
                        CustomBaudRate_IsValid &&
                        CommProtocol_IsValid);
            }
        }

        /// <summary>
        /// A null device counts as beside the main rack (null != false is true), so the row hides.
        /// The SCM path sets IsPLCMODBUSCase, yet these rows stay hidden there, so only main-rack
        /// PLC, GMC and TC on MODBUS show them.
        /// </summary>
        public bool DataBitVisibility
        {
            get
            {
                var isSideOfMainRack = _devModel?.IsModelRightLeftSideOfMainRack != false;
                return (IsPLCMODBUSCase && !isSideOfMainRack);
            }
        }

        /// <summary>
        /// Same rule as DataBitVisibility.
        /// </summary>
        public bool ParityBitVisibility
        {
            get
            {
                var isSideOfMainRack = _devModel?.IsModelRightLeftSideOfMainRack != false;
                return (IsPLCMODBUSCase && !isSideOfMainRack);
            }
        }

        /// <summary>
        /// Same rule as DataBitVisibility.
        /// </summary>
        public bool StopBitVisibility
        {
            get
            {
                var isSideOfMainRack = _devModel?.IsModelRightLeftSideOfMainRack != false;
                return (IsPLCMODBUSCase && !isSideOfMainRack);
            }
        }

        /// <summary>
        /// Created once on first read and reused afterward; CancelCommand follows the same pattern.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = DelegateCommandFactory.Create(OnOK, true));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = DelegateCommandFactory.Create(OnCancel, true));
            }
        }

        /// <summary>
        /// Runs the connector event, this device's build and write, the optional apply-all event
        /// and finally Confirmed, in that order.
        /// </summary>
        protected virtual void OnOK()
        {
            UpdateSelectedMODBUSInterfaceEvent?.Invoke(this, _devModel.DeviceId);

            //update device latest network parameter value
            SyncNewNwParasToParameterSetting();
            // network parameters: apply all device
            if (IsApplyAll)
            {
                ApplyAllUpdateEvent?.Invoke(this, _devModel.DeviceId, _fieldbusType);
            }

            RaiseOK();
        }

        /// <summary>
        /// Cancel writes nothing to the parameters; edits stay only in this view model.
        /// </summary>
        protected virtual void OnCancel()
        {
            RaiseCanceled();
        }

        private void RaiseOK()
        {
            Confirmed?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseCanceled()
        {
            Canceled?.Invoke(this, EventArgs.Empty);
        }

        private void InitUIData()
        {
            try
            {
                // The header is the fieldbus description followed by the localized
                // network-parameter caption.
                NwParaSettingHeader = $"{EnumHelper.GetDescription(_fieldbusType)} {UIFrameworkManager.LanguageManager.GetString("NWC_NetworkPara")}";



                // PLC, GMC and TC on MODBUS edit data, parity and stop bits and comm mode
                // separately. Every other class on MODBUS can get a combined comm protocol
                // instead. On CANopen both flags are false.
                IsPLCMODBUSCase = (_devModel.ProductClass == ProductClassCode.Plc || 
                                   _devModel.ProductClass == ProductClassCode.Gmc ||
                                   _devModel.ProductClass == ProductClassCode.Tc) &&
                                    _fieldbusType == FieldbusType.Modbus;

                NonPLCMODBUSCase = (_devModel.ProductClass != ProductClassCode.Plc && 
                                    _devModel.ProductClass != ProductClassCode.Gmc &&
                                    _devModel.ProductClass != ProductClassCode.Tc) &&
                                    _fieldbusType == FieldbusType.Modbus;

#region Get Solradex Project Info

                // Computed before the lists so that MODBUS_Interface_Visibility, read further
                // down, already sees them.
                ASDB2B_MODBUS_RS485Case = CheckIsASDB2B_MODBUS_RS485Case(_devModel, _deviceParameterInfo);
                ASDA2_MODBUSCase = CheckIsASDA2_MODBUSCase(_devModel, _fieldbusType);
#endregion

#region Get UI Data
                if (_fieldbusType == FieldbusType.Modbus)
                {
                    // For MODBUS, the baud list comes from the descriptor's own combobox when it
                    // has items, then from fixed tables for SOLRADEX, then from the VFD lists. Other
                    // classes get no list.
                    if (_deviceParameterInfo != null && _deviceParameterInfo.BaudRate != null)
                    {
                        BaudRateHeader = _deviceParameterInfo.BaudRate.Description;
                        // A descriptor-defined combobox wins over the fixed tables below. The raw
                        // buffer text becomes the selection and is expected to equal one of the
                        // keys.
                        if (_deviceParameterInfo.BaudRate.FieldType == FieldType.ComboboxText && _deviceParameterInfo.BaudRate.ComboboxItem.IsAny())
                        {
                            BaudRateItemSources = new ObservableCollection<string>(_deviceParameterInfo.BaudRate.ComboboxItem.Keys);
                            SelectedBaudRateItem = _deviceParameterInfo.BaudRate.BufferValueText;
                        }
                        else if (_devModel.ProductClass == ProductClassCode.Solradex)
                        {
                            BaudRateItemSources = new ObservableCollection<string>(NetworkDataAPI.Dict_A2B2_MODBUS_BitRate.Values);
                            // A B2 drive on busbar reads its rate through the RS485 table; the
                            // offered list is the same for all SOLRADEX drives.
                            if (_devModel.DeviceDescription.Product.ProdSeries == EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_B2))
                            {
                                if (_curNwLineInterface == InterfaceType.BUSBar)
                                {
                                    SelectedBaudRateItem =
                                        NetworkDataAPI.GetB2_MODBUS_RS485_BitRate(_deviceParameterInfo
                                            .BaudRate.BufferValueText);
                                }
                                else
                                {
                                    SelectedBaudRateItem =
                                        NetworkDataAPI.GetA2B2_MODBUS_BitRate(
                                            _deviceParameterInfo.BaudRate.BufferValueText);
                                }
                            }
                            else
                            {
                                SelectedBaudRateItem =
                                    NetworkDataAPI.GetA2B2_MODBUS_BitRate(
                                        _deviceParameterInfo.BaudRate.BufferValueText);
                            }

                        }
                        else if (_devModel.ProductClass == ProductClassCode.Vfd)
                        {
                            // VFD_EL leaves the rate unselected when the buffer is flagged as
                            // badly formatted or out of range.
                            if (_devModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.VFD_EL))
                            {
                                BaudRateItemSources = new ObservableCollection<string>(NetworkDataAPI.Dict_VFDEL_MODBUS_BitRate.Values);
                                if (_deviceParameterInfo.BaudRate.IsBufferValueTextFormatErrorOrOutOfRange == false)
                                {
                                    SelectedBaudRateItem = NetworkDataAPI.GetVFDEL_MODBUS_BitRate(_deviceParameterInfo.BaudRate.BufferValueText);
                                }
                            }
                            else
                            {
                                // Other VFDs get the range-filtered table, with the custom label
                                // as the last item.
                                BaudRateItemSources = GetVFD_MODBUS_BaudRate_ItemSource();

                                var parseBaudRateValueSucc = double.TryParse(_deviceParameterInfo.BaudRate.BufferValueText, out double curValueDouble);

                                if (_deviceParameterInfo.BaudRate.IsBufferValueTextFormatErrorOrOutOfRange == false
                                && parseBaudRateValueSucc)
                                {
                                    // The buffer is in thousands, so a buffer of 19 gives the text
                                    // 19000. When the list has no such entry, the last item, the
                                    // custom label, is chosen, and its setter opens the custom
                                    // panel.
                                    string curValueStr = (curValueDouble * 1000).ToString();
                                    if (BaudRateItemSources.Any(item => item == curValueStr))
                                    {
                                        SelectedBaudRateItem = curValueStr;
                                    }
                                    else
                                    {
                                        SelectedBaudRateItem = BaudRateItemSources.LastOrDefault();
                                    }
                                }
                                else
                                {
                                    // An unparseable or flagged buffer also lands on the custom
                                    // entry.
                                    SelectedBaudRateItem = BaudRateItemSources.LastOrDefault();
                                }
                            }
                        }
                    }
                }
                else if (_fieldbusType == FieldbusType.CANopen)
                {
                    // For CANopen, PLC and VFD read BitRate while SOLRADEX reads BaudRate. TC and GMC
                    // get no rate list.
                    if (_devModel.ProductClass == ProductClassCode.Plc && _deviceParameterInfo != null && _deviceParameterInfo.BitRate != null)
                    {
                        BaudRateHeader = _deviceParameterInfo.BitRate.Description;
                        // PLC's BitRate list comes straight from its combobox keys, with the
                        // buffer text as the selection.
                        BaudRateItemSources = new ObservableCollection<string>(_deviceParameterInfo.BitRate.ComboboxItem.Keys);
                        SelectedBaudRateItem = _deviceParameterInfo.BitRate.BufferValueText;
                    }
                    else if (_devModel.ProductClass == ProductClassCode.Solradex && _deviceParameterInfo.BaudRate != null)
                    {
                        BaudRateHeader = _deviceParameterInfo.BaudRate.Description;
                        BaudRateItemSources = new ObservableCollection<string>(NetworkDataAPI.Dict_A2B2_CANopen_BitRate.Values);
                        SelectedBaudRateItem = NetworkDataAPI.GetA2B2_CANopen_BitRate(_deviceParameterInfo.BaudRate.BufferValueText);
                    }
                    else if (_devModel.ProductClass == ProductClassCode.Vfd && _deviceParameterInfo.BitRate != null)
                    {
                        BaudRateHeader = _deviceParameterInfo.BitRate.Description;
                        if (_deviceParameterInfo.BitRate.FieldType == FieldType.ComboboxText && _deviceParameterInfo.BitRate.ComboboxItem.IsAny())
                        {
                            BaudRateItemSources = new ObservableCollection<string>(_deviceParameterInfo.BitRate.ComboboxItem.Keys);
                            SelectedBaudRateItem = _deviceParameterInfo.BitRate.BufferValueText;
                        }
                        else
                        {
                            // Without a descriptor combobox, VFD uses the fixed CANopen table in
                            // reverse order of its values, and the converter maps the buffer to a
                            // display item.
                            BaudRateItemSources = new ObservableCollection<string>(NetworkDataAPI.Dict_VFD_CANopen_BitRate.Values.Reverse());
                            SelectedBaudRateItem = NetworkDataAPI.GetVFD_CANopen_BitRate(_deviceParameterInfo.BitRate.BufferValueText);
                        }
                    }
                }
                // Each missing item leaves its header, list and selection null.
                if (IsPLCMODBUSCase && _deviceParameterInfo != null)
                {
                    DataBitHeader = _deviceParameterInfo.DataBit?.Description;
                    DataBitItemSources = _deviceParameterInfo.DataBit?.ComboboxItem.Keys;
                    SelectedDataBitItem = _deviceParameterInfo.DataBit?.BufferValueText;

                    ParityBitHeader = _deviceParameterInfo.ParityBit?.Description;
                    ParityBitItemSources = _deviceParameterInfo.ParityBit?.ComboboxItem.Keys;
                    SelectedParityBitItem = _deviceParameterInfo.ParityBit?.BufferValueText;

                    StopBitHeader = _deviceParameterInfo.StopBit?.Description;
                    StopBitItemSources = _deviceParameterInfo.StopBit?.ComboboxItem.Keys;
                    SelectedStopBitItem = _deviceParameterInfo.StopBit?.BufferValueText;

                    // Comm mode is filled last because its setter may narrow DataBitItemSources
                    // and reselect the data bit. Setting it earlier would let the data-bit lines
                    // above undo that narrowing.
                    CommModeHeader = _deviceParameterInfo.CommMode?.Description;
                    CommModeItemSources = _deviceParameterInfo.CommMode?.ComboboxItem.Keys;
                    SelectedCommModeItem = _deviceParameterInfo.CommMode?.BufferValueText;
                }
                if (NonPLCMODBUSCase &&
                    _deviceParameterInfo.Protocol != null)
                {
                    CommProtocolHeader = _deviceParameterInfo.Protocol.Description;
                    // As with the baud rate, a descriptor combobox takes precedence over the
                    // enum-based lists below.
                    if (_deviceParameterInfo.Protocol.FieldType == FieldType.ComboboxText && _deviceParameterInfo.Protocol.ComboboxItem.IsAny())
                    {
                        CommProtocolItemSources = new ObservableCollection<string>(_deviceParameterInfo.Protocol.ComboboxItem.Keys);
                        SelectedCommProtocolItem = _deviceParameterInfo.Protocol.BufferValueText;
                    }
                    else if (_devModel.ProductClass == ProductClassCode.Solradex)
                    {
                        // The list holds the localized description of each ASDACommunication value
                        // except UseCNMaster, in enum order.
                        var knownList =
                            (ASDACommunication[]) Enum.GetValues(typeof(ASDACommunication));
                        List<string> commModelList = new List<string>();
                        foreach (var solradexItem in knownList)
                        {
                            if (solradexItem == ASDACommunication.UseCNMaster)//SOLRADEX-A2/B2 reserve (CNMaster) for network setting APP
                            {
                                continue;
                            }
                            string description = EnumHelper.GetLanguageDescription(solradexItem);
                            commModelList.Add(description);
                        }

                        CommProtocolItemSources = commModelList;
                        // With a flagged buffer the list is still offered, but nothing is
                        // selected.
                        if (_deviceParameterInfo.Protocol.IsBufferValueTextFormatErrorOrOutOfRange == false)
                        {
                            string commProtocolValue = _deviceParameterInfo.Protocol.BufferValueText;
                            // The mode digit is one character near the end of the buffer. It is
                            // the last for A3, A2 and ADC, the second to last for other series on
                            // a busbar line, and the last otherwise. A four-character buffer gives
                            // index 3, or 2 on a busbar.
                            int commModelPos = 0;
                            if (_devModel.DeviceDescription.Product.ProdSeries ==
                                EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_A3) ||
                                _devModel.DeviceDescription.Product.ProdSeries ==
                                EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_A2) ||
                                _devModel.DeviceDescription.Product.ProdSeries ==
                                EnumHelper.GetDescription(ASDASeriesName.ADC))
                            {
                                commModelPos = _deviceParameterInfo.Protocol.BufferValueText.Length - 1;
                            }
                            else if (_curNwLineInterface == InterfaceType.BUSBar)
                            {
                                commModelPos = _deviceParameterInfo.Protocol.BufferValueText.Length - 2;
                            }
                            else
                            {
                                commModelPos = _deviceParameterInfo.Protocol.BufferValueText.Length - 1;
                            }

                            // Enum.TryParse accepts any integer text, so IsDefined screens out
                            // digits with no matching value. An empty buffer makes Substring
                            // throw, which the catch at the end of this method logs.
                            var paseSuccess =
                                Enum.TryParse(_deviceParameterInfo.Protocol.BufferValueText.Substring(commModelPos, 1),
                                    out ASDACommunication selectedMode);

                            if (paseSuccess &&
                                Enum.IsDefined(typeof(ASDACommunication), selectedMode) == true &&
                                selectedMode != ASDACommunication.UseCNMaster)//SOLRADEX-A2/B2 reserve (CNMaster) for network setting APP
                            {
                                this.SelectedCommProtocolItem = EnumHelper.GetLanguageDescription(selectedMode);
                            }
                        }

                        // The connector choice is offered only to SOLRADEX drives that pass
                        // MODBUS_Interface_Visibility.
                        if (MODBUS_Interface_Visibility)
                        {
                            // The header is the MODBUS description followed by the localized
                            // connector caption; the two choices are offered in the order RJ45,
                            // BUSBar.
                            this.MODBUSInterfaceHeader = $"{EnumHelper.GetDescription(FieldbusType.Modbus)} {UIFrameworkManager.LanguageManager.GetString("COM_SETUP_SOLRADEX_CONNECTOR")}";

                            this.MODBUSInterfaceItemSources = new List<string>()
                            {
                                EnumHelper.GetDescription(InterfaceType.RJ45),
                                EnumHelper.GetDescription(InterfaceType.BUSBar)
                            };
                        }
                    }
                    else if (_devModel.ProductClass == ProductClassCode.Vfd)
                    {
                        var commProtocolValues = new List<string>();
                        if (_devModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.VFD_EL))
                        {
                            var knownList = (VFDELCommunication[])Enum.GetValues(typeof(VFDELCommunication));
                            foreach (var vfdItem in knownList)
                            {
                                string description = EnumHelper.GetLanguageDescription(vfdItem);
                                commProtocolValues.Add(description);
                            }

                            CommProtocolItemSources = commProtocolValues;

                            // The whole buffer text is parsed as an enum name or number, so a
                            // buffer of 2 selects the value numbered 2 when it is defined.
                            var paseSuccess = Enum.TryParse(_deviceParameterInfo.Protocol.BufferValueText, out VFDELCommunication selectedMode);
                            if (paseSuccess && Enum.IsDefined(typeof(VFDELCommunication), selectedMode) == true)
                            {
                                this.SelectedCommProtocolItem = EnumHelper.GetLanguageDescription(selectedMode);
                            }

                        }
                        else
                        {
                            // Unknown is left out of both the list and the selection.
                            var knownList = (VFDCom1Communication[])Enum.GetValues(typeof(VFDCom1Communication));
                            foreach (var vfdItem in knownList)
                            {
                                if (vfdItem == VFDCom1Communication.Unknown)
                                {
                                    continue;
                                }
                                string description = EnumHelper.GetLanguageDescription(vfdItem);
                                commProtocolValues.Add(description);
                            }

                            CommProtocolItemSources = commProtocolValues;

                            var paseSuccess = Enum.TryParse(_deviceParameterInfo.Protocol.BufferValueText, out VFDCom1Communication selectedMode);
                            if (paseSuccess && Enum.IsDefined(typeof(VFDCom1Communication), selectedMode) == true && selectedMode != VFDCom1Communication.Unknown)
                            {
                                this.SelectedCommProtocolItem = EnumHelper.GetLanguageDescription(selectedMode);
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception stops initialization; properties set before it keep their values
                // and the rest stay at their defaults.
                NWMessageLog.WriteErrorLogMessage(true, true, string.Empty, ex);
            }
        }

        /// <summary>
        /// Builds the VFD MODBUS rate list. Bounds from the BaudRate item are in thousands, so 4.8
        /// and 115.2 become about 4800 and 115200, and each A2B2 MODBUS table value inside them is
        /// kept in table order. If either bound fails to parse, neither is scaled and the upper
        /// bound ends at 0, so no positive table rate passes and only the custom label remains.
        /// </summary>
        private ObservableCollection<string> GetVFD_MODBUS_BaudRate_ItemSource()
        {
            var tmpItemSource = new ObservableCollection<string>();
            var minimumText = 0.0;
            var maximumText = 0.0;
            if (double.TryParse(_deviceParameterInfo.BaudRate.MinimumText, out minimumText) &&
                double.TryParse(_deviceParameterInfo.BaudRate.MaximumText, out maximumText))
            {
                minimumText *= 1000;
                maximumText *= 1000;
            }

            foreach (string itemValue in NetworkDataAPI.Dict_A2B2_MODBUS_BitRate.Values)
            {
                double curBaudRateValue = 0;
                var parseSucc = double.TryParse(itemValue, out curBaudRateValue);

                if (parseSucc && curBaudRateValue >= minimumText && curBaudRateValue <= maximumText)
                {
                    tmpItemSource.Add(itemValue);
                }
            }
            // The custom label must stay last, because the SelectedBaudRateItem setter opens the
            // custom panel only for a non-numeric last item.
            tmpItemSource.Add(UIFrameworkManager.LanguageManager.GetString("NWC_BaudRate_Custom"));
            return tmpItemSource;
        }

        /// <summary>
        /// Fills the custom-rate fields while the panel is visible and clears all three when it is
        /// hidden. PLC and GMC read the separate CustomBaudRate item, while VFD edits the BaudRate
        /// item itself. Other classes leave the fields as they were.
        /// </summary>
        private void UpdateCustomBaudRatePanel()
        {
            if (CustomBaudRate_Visibility == true)
            {
                if (_devModel.ProductClass == ProductClassCode.Plc ||
                    _devModel.ProductClass == ProductClassCode.Gmc)
                {
                    // PLC and GMC repeat the last-item check against the descriptor's own
                    // combobox, so the fields load only when the selection is that combobox's
                    // non-numeric last key.
                    var selectedItemIndex = _deviceParameterInfo.BaudRate.ComboboxItem.IndexOf(pair => pair.Key == SelectedBaudRateItem);
                    var tmp = -1;
                    if (Int32.TryParse(SelectedBaudRateItem, out tmp) == false &&
                        selectedItemIndex == _deviceParameterInfo.BaudRate.ComboboxItem.Count - 1)
                    {

                        var tmpInt = 0;
                        if (_deviceParameterInfo.CustomBaudRate != null &&
                            Int32.TryParse(_deviceParameterInfo.CustomBaudRate.BufferValueText, out tmpInt))
                        {
                            // Round-tripping through Int32 normalizes the text, so 0096 becomes
                            // 96; text that does not parse is shown as stored.
                            CustomBaudRateValue = (tmpInt).ToString();
                        }
                        else
                        {
                            CustomBaudRateValue = _deviceParameterInfo.CustomBaudRate.BufferValueText;
                        }
                        CustomBaudRateMask = @"\d{1,4}";
                        CustomBaudRateUnit = _deviceParameterInfo.CustomBaudRate.Unit;
                    }
                }
                else if (_devModel.ProductClass == ProductClassCode.Vfd)
                {
                    double valueDoubleTryParseResult = 0.0;
                    if (_deviceParameterInfo.BaudRate.IsBufferValueTextFormatErrorOrOutOfRange == false &&
                        double.TryParse(_deviceParameterInfo.BaudRate.BufferValueText, out valueDoubleTryParseResult))
                    {
                        // Shown with one decimal place: 9.6 stays 9.6 and 19 becomes 19.0. Flagged
                        // or unparseable buffers are shown raw.
                        CustomBaudRateValue = valueDoubleTryParseResult.ToString("#0.0");
                    }
                    else
                    {
                        CustomBaudRateValue = _deviceParameterInfo.BaudRate.BufferValueText;
                    }                    
                    CustomBaudRateMask = @"\d{1,3}\.\d{0,3}";
                    CustomBaudRateUnit = _deviceParameterInfo.BaudRate.Unit;
                }                
            }
            else
            {
                // Clearing all three fields means a later snapshot carries a null custom rate,
                // which every write step skips because it fails to parse.
                CustomBaudRateValue = null;
                CustomBaudRateMask = null;
                CustomBaudRateUnit = null;
            }
        }

        /// <summary>
        /// Validates text typed into the custom field by handing it to the target item's
        /// BufferValueTextPreCheck and returning that message. PLC and GMC check against
        /// CustomBaudRate and VFD against BaudRate. With the panel hidden, another class, or no
        /// CustomBaudRate item, the result is an empty string.
        /// </summary>
        internal string CheckAndUpdateCustomBaudRateFormParameter(string currentValue)
        {
            string errorMessage = String.Empty;
            if (CustomBaudRate_Visibility == true)
            {
                if ((_devModel.ProductClass == ProductClassCode.Plc ||
                     _devModel.ProductClass == ProductClassCode.Gmc) &&
                     _deviceParameterInfo.CustomBaudRate != null )
                {
                    _deviceParameterInfo.CustomBaudRate.BufferValueTextPreCheck(currentValue, out errorMessage);
                }
                else if (_devModel.ProductClass == ProductClassCode.Vfd)
                {
                    _deviceParameterInfo.BaudRate.BufferValueTextPreCheck(currentValue, out errorMessage);
                }
            }

            return errorMessage;
        }

        /// <summary>
        /// The build must precede the write, because every UpdateToParameterSetting method reads
        /// _latestNwParaValues.
        /// </summary>
        private void SyncNewNwParasToParameterSetting()
        {
            SetLatestNwParaValues();
            DoUpdateNwParasToParameterSetting();
        }

        /// <summary>
        /// This fills _latestNwParaValues from the current selections, shaped for this device's
        /// class. The write step reads it afterwards. SOLRADEX and other classes use
        /// GenerateLatestNwParameterValues unchanged.
        /// </summary>
        private void SetLatestNwParaValues()
        {
            // Placement beside the main rack is checked before product class, so such devices
            // always take the SCM shaping, matching the same check in the write dispatch.
            if (_devModel.IsModelRightLeftSideOfMainRack)
            {
                _latestNwParaValues = GetLatestNwParameterValues_SCM();
                return;
            }
            if (this._devModel.ProductClass == ProductClassCode.Plc)
            {
                _latestNwParaValues = GetLatestNwParameterValues_PLC();
            }
            else if (_devModel.ProductClass == ProductClassCode.Tc)
            {
                _latestNwParaValues = GetLatestNwParameterValues_TC();
            }
            else if (_devModel.ProductClass == ProductClassCode.Vfd)
            {
                _latestNwParaValues = GetLatestNwParameterValues_VFD();
            }
            else if (_devModel.ProductClass == ProductClassCode.Gmc)
            {
                _latestNwParaValues = GetLatestNwParameterValues_GMC();
            }
            else
            {
                _latestNwParaValues = GenerateLatestNwParameterValues();
            }
        }


        /// <summary>
        /// Writes _latestNwParaValues into a device's parameter items, by default this dialog's
        /// device. The class methods still read this instance's fieldbus type, snapshot,
        /// custom-panel state and connector choice, even for another device. Devices without a
        /// DeviceDescription, and classes with no branch, get nothing written. Any exception,
        /// including one from a snapshot not yet built, is logged and ends the write.
        /// </summary>
        private void DoUpdateNwParasToParameterSetting(NetworkNodeInfo devModel = null, DeviceParameterInfo deviceParameterInfo = null)
        {
            try
            {
                devModel = devModel ?? _devModel;
                deviceParameterInfo = deviceParameterInfo ?? _deviceParameterInfo;
                if (devModel.DeviceDescription == null)
                {
                    return;
                }

                if (devModel.IsModelRightLeftSideOfMainRack)
                {
                    UpdateToParameterSetting_SCM(deviceParameterInfo);
                }
                else if (devModel.ProductClass == ProductClassCode.Plc)
                {
                    UpdateToParameterSetting_PLC(deviceParameterInfo);
                }
                else if (devModel.ProductClass == ProductClassCode.Tc)
                {
                    UpdateToParameterSetting_TC(deviceParameterInfo);
                }
                else if (devModel.ProductClass == ProductClassCode.Solradex)
                {
                    UpdateToParameterSetting_SOLRADEX(devModel, deviceParameterInfo);
                }
                else if (devModel.ProductClass == ProductClassCode.Vfd)
                {
                    UpdateToParameterSetting_VFD(devModel, deviceParameterInfo);
                }
                else if (devModel.ProductClass == ProductClassCode.Gmc)
                {
                    UpdateToParameterSetting_GMC(deviceParameterInfo);
                }
            }
            catch (Exception ex)
            {
                NWMessageLog.WriteErrorLogMessage(true, true, string.Empty, ex);
            }
        }


        private void UpdateToParameterSetting_PLC(DeviceParameterInfo deviceParameterInfo)
        {
            if (_fieldbusType == FieldbusType.Modbus)
            {
                // Without a baud combobox nothing is written, not even the mode and bit values
                // below.
                if (deviceParameterInfo.BaudRate.ComboboxItem == null)
                {
                    return;
                }
                // A rate text that is not a key, such as the custom label, leaves the stored rate
                // untouched.
                if (deviceParameterInfo.BaudRate.ComboboxItem.ContainsKey(_latestNwParaValues.BaudRateValue))
                {
                    UpdateNewNwParameter(deviceParameterInfo.BaudRate, _latestNwParaValues.BaudRateValue);
                }

                var itemValueDoubleParse = 0.0;
                if (CustomBaudRate_Visibility && double.TryParse(_latestNwParaValues.CustomBaudRateValue, out itemValueDoubleParse))
                {
                    // Undoes the ×100 from GetLatestNwParameterValues_PLC: typed 96 becomes 9600
                    // in the snapshot and is written as 96 here.
                    UpdateNewNwParameter(deviceParameterInfo.CustomBaudRate, (itemValueDoubleParse / 100).ToString());
                }

                // Written as selected. UpdateNewNwParameter skips null or blank values, so an
                // absent selection keeps the stored one.
                UpdateNewNwParameter(deviceParameterInfo.CommMode, _latestNwParaValues.CommModeValue);
                UpdateNewNwParameter(deviceParameterInfo.DataBit, _latestNwParaValues.DataBitValue);
                UpdateNewNwParameter(deviceParameterInfo.ParityBit, _latestNwParaValues.ParityBitValue);
                UpdateNewNwParameter(deviceParameterInfo.StopBit, _latestNwParaValues.StopBitValue);
            }
            else if (_fieldbusType == FieldbusType.CANopen)
            {
                // The converter receives the combobox, the selected text and the current buffer,
                // and its result is written as returned.
                var itemValue = NetworkDataAPI.GetPLC_CANopen_BitRate_ParaValue(deviceParameterInfo.BitRate.ComboboxItem, _latestNwParaValues.BaudRateValue, deviceParameterInfo.BitRate.BufferValueText);
                UpdateNewNwParameter(deviceParameterInfo.BitRate, itemValue);
            }
        }

        private void UpdateToParameterSetting_TC(DeviceParameterInfo deviceParameterInfo)
        {
            if (_fieldbusType == FieldbusType.Modbus)
            {
                if (deviceParameterInfo.BaudRate.ComboboxItem == null)
                {
                    return;
                }
                if (deviceParameterInfo.BaudRate.ComboboxItem.ContainsKey(_latestNwParaValues.BaudRateValue))
                {
                    UpdateNewNwParameter(deviceParameterInfo.BaudRate, _latestNwParaValues.BaudRateValue);
                }

                var itemValueDoubleParse = 0.0;
                if (CustomBaudRate_Visibility && double.TryParse(_latestNwParaValues.CustomBaudRateValue, out itemValueDoubleParse))
                {
                    UpdateNewNwParameter(deviceParameterInfo.CustomBaudRate, (itemValueDoubleParse / 100).ToString());
                }                
                // TC items hold descriptor text while the snapshot holds network-table display
                // text. Each bit value is therefore converted back using the TC master addresses
                // before it is written.
                var dataBitItemValue = NetworkParameterItemHelper.ConvertNetworkTableDisplayTextToDtcDdfParameterText(deviceParameterInfo.DataBit, NwRelatedParasAddress.TCMODBUSMaster_DataBit, _latestNwParaValues.DataBitValue);
                var parityBitItemValue = NetworkParameterItemHelper.ConvertNetworkTableDisplayTextToDtcDdfParameterText(deviceParameterInfo.ParityBit, NwRelatedParasAddress.TCMODBUSMaster_ParityBit, _latestNwParaValues.ParityBitValue);
                var stopBitItemValue = NetworkParameterItemHelper.ConvertNetworkTableDisplayTextToDtcDdfParameterText(deviceParameterInfo.StopBit, NwRelatedParasAddress.TCMODBUSMaster_StopBit, _latestNwParaValues.StopBitValue);
                UpdateNewNwParameter(deviceParameterInfo.CommMode, _latestNwParaValues.CommModeValue);
                UpdateNewNwParameter(deviceParameterInfo.DataBit, dataBitItemValue);
                UpdateNewNwParameter(deviceParameterInfo.ParityBit, parityBitItemValue);
                UpdateNewNwParameter(deviceParameterInfo.StopBit, stopBitItemValue);
            }
            else if (_fieldbusType == FieldbusType.CANopen)
            {
                var itemValue = NetworkDataAPI.GetPLC_CANopen_BitRate_ParaValue(deviceParameterInfo.BitRate.ComboboxItem, _latestNwParaValues.BaudRateValue, deviceParameterInfo.BitRate.BufferValueText);
                UpdateNewNwParameter(deviceParameterInfo.BitRate, itemValue);
            }
        }

        /// <summary>
        /// Writes VFD values. On MODBUS the rate depends on the subseries: VFD_EL goes through a
        /// converter, F needs the text to be a combobox key, and the rest are stored in thousands
        /// with one decimal. The protocol is then matched to a combobox key, or a localized enum
        /// description is mapped to its number. On CANopen the rate text is reshaped per subseries
        /// before conversion.
        /// </summary>
        private void UpdateToParameterSetting_VFD(NetworkNodeInfo networkNodeInfo, DeviceParameterInfo deviceParameterInfo)
        {
            if (_fieldbusType == FieldbusType.Modbus)
            {
                if (string.Equals(networkNodeInfo.DeviceDescription.Product.ProdSubseries, EnumHelper.GetDescription(VFDSeriesName.VFD_EL)))
                {
                    if (CustomBaudRate_Visibility == true)
                    {
                        // A blank converter result means no match, and nothing is written.
                        var itemValue = NetworkDataAPI.GetVFDEL_MODBUS_BitRate_ParaValue(_latestNwParaValues.CustomBaudRateValue);
                        if (string.IsNullOrWhiteSpace(itemValue) == false)
                        {
                            UpdateNewNwParameter(deviceParameterInfo.BaudRate, itemValue);
                        }
                    }
                    else
                    {
                        var itemValue = NetworkDataAPI.GetVFDEL_MODBUS_BitRate_ParaValue(_latestNwParaValues.BaudRateValue);
                        if (string.IsNullOrWhiteSpace(itemValue) == false)
                        {
                            UpdateNewNwParameter(deviceParameterInfo.BaudRate, itemValue);
                        }
                    }
                }
                else
                {
                    if (string.Equals(networkNodeInfo.DeviceDescription.Product.ProdSubseries, EnumHelper.GetDescription(VFDSeriesName.F)))
                    {
                        if (CustomBaudRate_Visibility == true)
                        {                            
                            var parseSuccess = Double.TryParse(_latestNwParaValues.CustomBaudRateValue, out double curValue);
                            if (parseSuccess == true &&
                                deviceParameterInfo.BaudRate.ComboboxItem.ContainsKey(_latestNwParaValues.CustomBaudRateValue))
                            {
                                // For F, GetLatestNwParameterValues_VFD leaves the custom text
                                // unscaled, so that text must itself be a combobox key.
                                UpdateNewNwParameter(deviceParameterInfo.BaudRate, _latestNwParaValues.CustomBaudRateValue);
                            }
                        }
                        else
                        {
                            var parseSuccess = Double.TryParse(_latestNwParaValues.BaudRateValue, out double curValue);
                            if (parseSuccess == true && 
                                deviceParameterInfo.BaudRate.ComboboxItem.ContainsKey(_latestNwParaValues.BaudRateValue))
                            {
                                UpdateNewNwParameter(deviceParameterInfo.BaudRate, _latestNwParaValues.BaudRateValue);
                            }
                        }
                    }
                    else
                    {
                        
                        if (CustomBaudRate_Visibility == true)
                        {
                            var parseSuccess = Double.TryParse(_latestNwParaValues.CustomBaudRateValue, out double curValue);
                            if (parseSuccess == true)
                            {
                                // The snapshot holds the custom rate ×1000, so typed 19 became
                                // 19000 and is stored here as 19.0; a list rate of 19200 is stored
                                // as 19.2.
                                UpdateNewNwParameter(deviceParameterInfo.BaudRate, (curValue/1000).ToString("#0.0"));
                            }
                        }
                        else
                        {
                            var parseSuccess = Double.TryParse(_latestNwParaValues.BaudRateValue, out double curValue);
                            if (parseSuccess == true)
                            {
                                UpdateNewNwParameter(deviceParameterInfo.BaudRate, (curValue / 1000).ToString("#0.0"));
                            }
                        }
                    }
                }

                // Writes the first key that equals the snapshot text, or whose parsed bits and
                // mode recompose to it. Parsing the keys lets F and FD600F match, because
                // GetLatestNwParameterValues_VFD recomposed their snapshot text the same way.
                if (deviceParameterInfo.Protocol.FieldType == FieldType.ComboboxText && deviceParameterInfo.Protocol.ComboboxItem.IsAny())
                {
                    foreach (string itemKey in deviceParameterInfo.Protocol.ComboboxItem.Keys)
                    {
                        if (string.Equals(_latestNwParaValues.CommProtocolValue, itemKey))
                        {
                            UpdateNewNwParameter(deviceParameterInfo.Protocol, itemKey);
                            break;
                        }
                        var tryParseSucc = TryFromVFDCommProtocolString(itemKey,
                                        out string mode, out string dataBit,
                                        out string party, out string stopBit);
                        if (tryParseSucc)
                        {
                            var comProtocolValueString = ToCommProtocolString(mode, dataBit, party, stopBit);

                            if (string.Equals(_latestNwParaValues.CommProtocolValue, comProtocolValueString))
                            {
                                UpdateNewNwParameter(deviceParameterInfo.Protocol, itemKey);
                                break;
                            }
                        }
                    }
                }
                else if (string.Equals(networkNodeInfo.DeviceDescription.Product.ProdSubseries, EnumHelper.GetDescription(VFDSeriesName.VFD_EL)))
                {
                    // The localized description is mapped back to the enum and its number is
                    // written, so the value numbered 2 is stored as 2.
                    if (IsContainInEnum<VFDELCommunication>(_latestNwParaValues.CommProtocolValue))
                    {
                        var commProtocolValue = EnumHelper.GetEnumFromLanguage<VFDELCommunication>(_latestNwParaValues.CommProtocolValue);
                        if (Enum.IsDefined(typeof(VFDELCommunication), commProtocolValue) == true)
                        {
                            UpdateNewNwParameter(deviceParameterInfo.Protocol,((int) commProtocolValue).ToString());
                        }
                    }
                }
                else
                {
                    if (IsContainInEnum<VFDCom1Communication>(_latestNwParaValues.CommProtocolValue))
                    {
                        var commProtocolValue = EnumHelper.GetEnumFromLanguage<VFDCom1Communication>(_latestNwParaValues.CommProtocolValue);
                        if (Enum.IsDefined(typeof(VFDCom1Communication), commProtocolValue) == true && 
                            commProtocolValue != VFDCom1Communication.Unknown)
                        {
                            UpdateNewNwParameter(deviceParameterInfo.Protocol, ((int)commProtocolValue).ToString());
                        }
                    }
                }
            }
            else if (_fieldbusType == FieldbusType.CANopen)
            {

                if (string.Equals(networkNodeInfo.DeviceDescription.Product.ProdSubseries, EnumHelper.GetDescription(VFDSeriesName.F)))
                {
                    // F expects plain numbers, so the snapshot's 500k becomes 500000.
                    var bitRateParaValue = _latestNwParaValues.BaudRateValue.Replace("k", "000");
                    var itemValue = NetworkDataAPI.GetPLC_CANopen_BitRate_ParaValue(deviceParameterInfo.BitRate.ComboboxItem, bitRateParaValue, deviceParameterInfo.BitRate.BufferValueText);
                    UpdateNewNwParameter(deviceParameterInfo.BitRate, itemValue);
                }
                else if (string.Equals(networkNodeInfo.DeviceDescription.Product.ProdSubseries, EnumHelper.GetDescription(VFDSeriesName.FD600)))
                {
                    // FD600 expects megabit text. A snapshot of 1000k, which is how 1M comes back
                    // from GetLatestNwParameterValues_VFD, becomes 1M.
                    var bitRateParaValue = _latestNwParaValues.BaudRateValue.Replace("000k", "M");
                    var itemValue = NetworkDataAPI.GetPLC_CANopen_BitRate_ParaValue(deviceParameterInfo.BitRate.ComboboxItem, bitRateParaValue, deviceParameterInfo.BitRate.BufferValueText);
                    UpdateNewNwParameter(deviceParameterInfo.BitRate, itemValue);
                }
                else
                {
                    // Other subseries use the VFD CANopen converter with the current buffer.
                    UpdateNewNwParameter(deviceParameterInfo.BitRate, NetworkDataAPI.GetVFD_CANopen_BitRate_ParaValue(_latestNwParaValues.BaudRateValue, deviceParameterInfo.BitRate.BufferValueText));
                }
            }
        }

        /// <summary>
        /// The same MODBUS write as PLC; GMC has no CANopen branch, so nothing is written for it on
        /// CANopen.
        /// </summary>
        private void UpdateToParameterSetting_GMC(DeviceParameterInfo deviceParameterInfo)
        {
            if (_fieldbusType == FieldbusType.Modbus)
            {
                if (deviceParameterInfo.BaudRate.ComboboxItem == null)
                {
                    return;
                }
                if (deviceParameterInfo.BaudRate.ComboboxItem.ContainsKey(_latestNwParaValues.BaudRateValue))
                {
                    UpdateNewNwParameter(deviceParameterInfo.BaudRate, _latestNwParaValues.BaudRateValue);
                }

                var itemValueDoubleParse = 0.0;
                if (CustomBaudRate_Visibility == true && double.TryParse(_latestNwParaValues.CustomBaudRateValue, out itemValueDoubleParse))
                {
                    UpdateNewNwParameter(deviceParameterInfo.CustomBaudRate, (itemValueDoubleParse / 100).ToString());
                }

                UpdateNewNwParameter(deviceParameterInfo.CommMode, _latestNwParaValues.CommModeValue);
                UpdateNewNwParameter(deviceParameterInfo.DataBit, _latestNwParaValues.DataBitValue);
                UpdateNewNwParameter(deviceParameterInfo.ParityBit, _latestNwParaValues.ParityBitValue);
                UpdateNewNwParameter(deviceParameterInfo.StopBit, _latestNwParaValues.StopBitValue);
            }
        }

        /// <summary>
        /// Matches against the localized description of every value of T, including values the
        /// lists leave out, such as UseCNMaster or Unknown. The comparison is exact and
        /// case-sensitive, and blank input gives false.
        /// </summary>
        private bool IsContainInEnum<T>(string commProtocolValue)
        {
            if (string.IsNullOrWhiteSpace(commProtocolValue))
            {
                return false;
            }

            var knownList = Enum.GetValues(typeof(T));
            var knownNameList = new List<string>();
            foreach (var knownItem in knownList)
            {
                knownNameList.Add(EnumHelper.GetLanguageDescription((Enum)knownItem));
            }

            return knownNameList.Any(str => str == commProtocolValue);
        }

        /// <summary>
        /// The single write point for every parameter. A null item or blank value is logged and
        /// skipped, so empty selections never erase stored values. When the value equals the stored
        /// one, the buffer is set to empty and back, so the item receives two assignments that each
        /// differ from its current text.
        /// </summary>
        private void UpdateNewNwParameter(IParameterItem paraItem, string newValue)
        {
            if (paraItem == null)
            {
                NWMessageLog.WriteToFileLog("UpdateNewNwParameter: ParameterItem is null!");
                return;
            }
            if (string.IsNullOrWhiteSpace(newValue))
            {
                NWMessageLog.WriteToFileLog($"UpdateNewNwParameter: New Value of {paraItem.Description} is Empty !");
                return;
            }


            if (string.Equals(paraItem.BufferValueText, newValue))
            {
                paraItem.BufferValueText = string.Empty;
                paraItem.BufferValueText = newValue;
            }
            else
            {
                paraItem.BufferValueText = newValue;
            }
        }

        /// <summary>
        /// Writes this dialog's snapshot into another device, reusing this instance's fieldbus type
        /// and selections. The snapshot must already be built, which OnOK does before raising
        /// ApplyAllUpdateEvent.
        /// </summary>
        internal void SyncNewNwParasToParameterSetting(NetworkNodeInfo devModel, DeviceParameterInfo deviceParameterInfo)
        {
            DoUpdateNwParasToParameterSetting(devModel, deviceParameterInfo);
        }

        /// <summary>
        /// Re-reads the baud selection and the protocol mode digit from the buffers whenever the
        /// connector text is assigned, including during construction. Only a SOLRADEX B2 with
        /// BUSBar chosen uses the RS485 rate table and the second-to-last character; every other
        /// case uses the A2B2 table and the last character.
        /// </summary>
        private void OnSelectedMODBUSInterfaceUpdated()
        {
            //Update Baurtare
            if (_deviceParameterInfo != null &&
                _deviceParameterInfo.Protocol != null &&
                _deviceParameterInfo.Protocol.IsBufferValueTextFormatErrorOrOutOfRange == false)
            {
                var commModelPos = 0;
                if (_devModel != null &&
                    _devModel.DeviceDescription != null &&
                    _devModel.DeviceDescription.Product.ProdSeries == EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_B2))
                {
                    if (SelectedMODBUSInterface == EnumHelper.GetDescription(InterfaceType.BUSBar))
                    {
                        commModelPos = _deviceParameterInfo.Protocol.BufferValueText.Length - 2;
                        SelectedBaudRateItem = NetworkDataAPI.GetB2_MODBUS_RS485_BitRate(_deviceParameterInfo.BaudRate.BufferValueText);
                    }
                    else
                    {
                        commModelPos = _deviceParameterInfo.Protocol.BufferValueText.Length - 1;
                        SelectedBaudRateItem = NetworkDataAPI.GetA2B2_MODBUS_BitRate(_deviceParameterInfo.BaudRate.BufferValueText);
                    }
                }
                else
                {
                    commModelPos = _deviceParameterInfo.Protocol.BufferValueText.Length - 1;
                    SelectedBaudRateItem = NetworkDataAPI.GetA2B2_MODBUS_BitRate(_deviceParameterInfo.BaudRate.BufferValueText);
                }

                // Skips parsing when the index is 0 or below; a one-character buffer, or a
                // two-character buffer on BUSBar, both give 0.
                if (commModelPos >= 1)
                {
                    var paseSuccess = Enum.TryParse(_deviceParameterInfo.Protocol.BufferValueText.Substring(commModelPos, 1), out ASDACommunication selectedMode);

                    if (paseSuccess &&
                        Enum.IsDefined(typeof(ASDACommunication), selectedMode) == true &&
                        selectedMode != ASDACommunication.UseCNMaster)//SOLRADEX-A2/B2 reserve (CNMaster) for network setting APP
                    {
                        SelectedCommProtocolItem = new EnumToMultiLanguage<ASDACommunication>(selectedMode).Description;
                    }
                }

            }
        }

        /// <summary>
        /// Parses the fieldbus name, an underscore and the mode text as a ProtocolType, so Modbus
        /// with RTU gives Modbus_RTU. Parse failures and other protocol values leave the data bits
        /// unchanged.
        /// </summary>
        private void OnSelectedCommModeItemChanged()
        {
            var paseSuccess = Enum.TryParse(this._fieldbusType.ToString() + "_" + SelectedCommModeItem,
                                                out ProtocolType selectedMode);

            if (paseSuccess)
            {
                switch (selectedMode)
                {
                    case ProtocolType.Modbus_RTU:

                        //internal logical by description file define
                        List<string> defaultDataBit = new List<string>();
                        // RTU allows one entry: the first data-bit key containing 8, or null when
                        // none matches or the DataBit item is missing.
                        defaultDataBit.Add(_deviceParameterInfo.DataBit?.ComboboxItem.Keys
                                                                    .FirstOrDefault(s =>
                                                                                        s.Contains(
                                                                                            MODBUS_RTU_DATA_BIT_ITEM_SOURCE)));
                        DataBitItemSources = defaultDataBit;
                        SelectedDataBitItem = DataBitItemSources.FirstOrDefault();
                        break;
                    case ProtocolType.Modbus_ASCII:

                        //internal logical by description file define
                        DataBitItemSources = _deviceParameterInfo.DataBit?.ComboboxItem.Keys;

                        // ASCII has just restored every data-bit key; the first one that contains
                        // the current buffer text is selected.
                        SelectedDataBitItem = DataBitItemSources.FirstOrDefault(s =>
                            s.Contains(_deviceParameterInfo.DataBit.BufferValueText));
                        break;
                }
            }
        }

        /// <summary>
        /// Snapshots the bound selections. On MODBUS, a protocol text with at least four underscore
        /// parts overrides mode and bits, so RTU_8_N_1 yields RTU, 8, N and 1; text with fewer
        /// parts keeps the selections. With no protocol text, one is composed from the parts.
        /// string.Join treats nulls as empty, so all-null parts give three underscores, never null.
        /// </summary>
        private LatestNwParameterValues GenerateLatestNwParameterValues()
        {
            var latestNwParaValues = new LatestNwParameterValues
            {
                BaudRateValue = this.SelectedBaudRateItem,
                CustomBaudRateValue = this.CustomBaudRateValue,
                DataBitValue = this.SelectedDataBitItem,
                ParityBitValue = this.SelectedParityBitItem,
                StopBitValue = this.SelectedStopBitItem,
                CommModeValue = this.SelectedCommModeItem,
                CommProtocolValue = this.SelectedCommProtocolItem
            };

            if (_fieldbusType == FieldbusType.Modbus)
            {
                if (latestNwParaValues.CommProtocolValue != null)
                {
                    if (TryFromCommProtocolString(latestNwParaValues.CommProtocolValue,
                                                out string mode, out string dataBit,
                                                out string parityBit, out string stopBit))
                    {
                        latestNwParaValues.CommModeValue = mode;
                        latestNwParaValues.DataBitValue = dataBit;
                        latestNwParaValues.ParityBitValue = parityBit;
                        latestNwParaValues.StopBitValue = stopBit;
                    }
                }
                else
                {
                    latestNwParaValues.CommProtocolValue = ToCommProtocolString
                                                            (latestNwParaValues.CommModeValue,
                                                            latestNwParaValues.DataBitValue,
                                                            latestNwParaValues.ParityBitValue,
                                                            latestNwParaValues.StopBitValue);
                }
            }
            return latestNwParaValues;
        }

        private LatestNwParameterValues GetLatestNwParameterValues_PLC()
        {
            var latestNwParaValues = GenerateLatestNwParameterValues();

            var latestCustomRateValueDouble = 0.0;
            if (_fieldbusType == FieldbusType.Modbus && double.TryParse(latestNwParaValues.CustomBaudRateValue, out latestCustomRateValueDouble))
            {
                // The custom rate is scaled ×100 here and divided by 100 in
                // UpdateToParameterSetting_PLC, so 96 goes in as 9600 and is written as 96.
                latestNwParaValues.CustomBaudRateValue = (latestCustomRateValueDouble * 100).ToString();
            }

            return latestNwParaValues;
        }

        private LatestNwParameterValues GetLatestNwParameterValues_GMC()
        {
            // Same shaping as GetLatestNwParameterValues_PLC, undone by the /100 in
            // UpdateToParameterSetting_GMC.
            var latestNwParaValues = GenerateLatestNwParameterValues();

            var latestCustomRateValueDouble = 0.0;
            if (_fieldbusType == FieldbusType.Modbus && double.TryParse(latestNwParaValues.CustomBaudRateValue, out latestCustomRateValueDouble))
            {
                latestNwParaValues.CustomBaudRateValue = (latestCustomRateValueDouble * 100).ToString();
            }

            return latestNwParaValues;
        }

        /// <summary>
        /// Besides the ×100 scaling, TC bits are converted from descriptor text to network-table
        /// display text. The protocol text is then always recomposed from mode and converted bits,
        /// replacing whatever GenerateLatestNwParameterValues produced.
        /// </summary>
        private LatestNwParameterValues GetLatestNwParameterValues_TC()
        {
            var latestNwParaValues = GenerateLatestNwParameterValues();

            if (_fieldbusType == FieldbusType.Modbus)
            {
                var latestCustomRateValueDouble = 0.0;
                if (double.TryParse(latestNwParaValues.CustomBaudRateValue, out latestCustomRateValueDouble))
                {
                    latestNwParaValues.CustomBaudRateValue = (latestCustomRateValueDouble * 100).ToString();
                }

                latestNwParaValues.DataBitValue = NetworkParameterItemHelper.ConvertDtcDdfParameterTextToNetworkTableDisplayText
                                                (_deviceParameterInfo.DataBit, NwRelatedParasAddress.TCMODBUSMaster_DataBit, latestNwParaValues.DataBitValue);
                latestNwParaValues.ParityBitValue = NetworkParameterItemHelper.ConvertDtcDdfParameterTextToNetworkTableDisplayText
                                                (_deviceParameterInfo.ParityBit, NwRelatedParasAddress.TCMODBUSMaster_ParityBit, latestNwParaValues.ParityBitValue);
                latestNwParaValues.StopBitValue = NetworkParameterItemHelper.ConvertDtcDdfParameterTextToNetworkTableDisplayText
                                                (_deviceParameterInfo.StopBit, NwRelatedParasAddress.TCMODBUSMaster_StopBit, latestNwParaValues.StopBitValue);

                latestNwParaValues.CommProtocolValue = ToCommProtocolString(latestNwParaValues.CommModeValue
                                                                        , latestNwParaValues.DataBitValue
                                                                        , latestNwParaValues.ParityBitValue
                                                                        , latestNwParaValues.StopBitValue);
            }

            return latestNwParaValues;
        }

        /// <summary>
        /// Reshapes the snapshot for VFD. On MODBUS, F and FD600F parse the protocol text with
        /// TryFromVFDCommProtocolString into mode and bits and recompose it with underscores.
        /// FD600F and other subseries also scale the custom rate ×1000, so 19 becomes 19000, while
        /// F keeps it raw. On CANopen the rate is restated in kilobits: 1M gives 1000k and 500k
        /// stays 500k.
        /// </summary>
        private LatestNwParameterValues GetLatestNwParameterValues_VFD()
        {
            var latestNwParaValues = GenerateLatestNwParameterValues();

            if (_fieldbusType == FieldbusType.Modbus)
            {
                if (_devModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.F))
                {
                    var tryParseSucc = TryFromVFDCommProtocolString(latestNwParaValues.CommProtocolValue,
                                                                out string mode, out string dataBit,
                                                                out string parityBit, out string stopBit);
                    if (tryParseSucc)
                    {
                        latestNwParaValues.DataBitValue = dataBit;
                        latestNwParaValues.ParityBitValue = parityBit;
                        latestNwParaValues.StopBitValue = stopBit;
                        latestNwParaValues.CommModeValue = mode;

                        latestNwParaValues.CommProtocolValue = ToCommProtocolString(mode, dataBit, parityBit, stopBit);
                    }
                }
                else if (_devModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.FD600F))
                {
                    var test_A = 0.0;
                    if (double.TryParse(latestNwParaValues.CustomBaudRateValue, out test_A))
                    {
                        latestNwParaValues.CustomBaudRateValue = (test_A * 1000).ToString();
                    }

                    var tryParseSucc = TryFromVFDCommProtocolString(latestNwParaValues.CommProtocolValue,
                                                                out string mode, out string dataBit,
                                                                out string parityBit, out string stopBit);
                    if (tryParseSucc)
                    {
                        latestNwParaValues.DataBitValue = dataBit;
                        latestNwParaValues.ParityBitValue = parityBit;
                        latestNwParaValues.StopBitValue = stopBit;
                        latestNwParaValues.CommModeValue = mode;

                        latestNwParaValues.CommProtocolValue = ToCommProtocolString(mode, dataBit, parityBit, stopBit);    
                    }
                }
                else
                {
                    var test_A = 0.0;
                    if (double.TryParse(latestNwParaValues.CustomBaudRateValue, out test_A))
                    {
                        latestNwParaValues.CustomBaudRateValue = (test_A * 1000).ToString();
                    }
                }
            }
            else if (_fieldbusType == FieldbusType.CANopen)
            {
                var tmp_A = 0.0;
                // Text without a k or m suffix, such as 500000, or with a decimal point, such as
                // 12.5k, fails the parse and is kept unchanged.
                if (TryFromVFDCommBaudRateString(latestNwParaValues.BaudRateValue, out tmp_A))
                {
                    latestNwParaValues.BaudRateValue = string.Format("{0}k", tmp_A / 1000);
                }
            }

            return latestNwParaValues;
        }

        /// <summary>
        /// No checks are made; null parts become empty, so a null mode with 8, N and 1 gives
        /// _8_N_1.
        /// </summary>
        private string ToCommProtocolString(string mode, string dataBit, string parityBit, string stopBit)
        {
            return string.Join(UNDERSCORE.ToString(), mode, dataBit, parityBit, stopBit);
        }

        /// <summary>
        /// Fewer than four parts returns false with all outputs empty; parts past the fourth are
        /// ignored.
        /// </summary>
        private bool TryFromCommProtocolString(string commProtocolValue, out string mode, out string dataBit, out string parityBit, out string stopBit)
        {
            mode = dataBit = parityBit = stopBit = String.Empty;
            if (string.IsNullOrWhiteSpace(commProtocolValue))
            {
                return false;
            }

            var commProtocolElem = commProtocolValue.Split(new[] { UNDERSCORE });
            if (commProtocolElem.Length < 4)
            {
                return false;
            }
            mode = commProtocolElem[0];
            dataBit = commProtocolElem[1];
            parityBit = commProtocolElem[2];
            stopBit = commProtocolElem[3];

            return true;
        }

        /// <summary>
        /// The pattern wants a data-bit digit, an optional separator, a parity character, an
        /// optional separator, a stop-bit digit, then three to five word characters for the mode.
        /// So 8,N,1 RTU gives 8, N, 1 and RTU, while RTU 8N1 fails because the bits must come
        /// first. The match may start anywhere in the text, and the parity letter is replaced by
        /// its localized word.
        /// </summary>
        private bool TryFromVFDCommProtocolString(string commProtocolValue, out string mode, out string dataBit, out string parityBit, out string stopBit)
        {
            mode = dataBit = parityBit = stopBit = String.Empty;
            if (string.IsNullOrWhiteSpace(commProtocolValue))
            {
                return false;
            }

            string pat = @"(?<dataBit>\d)\W?(?<parityBit>\w)\W?(?<stopBit>\d)[^\w]*(?<mode>[^\W]{3,5})";
            var mt = System.Text.RegularExpressions.Regex.Match(commProtocolValue, pat);
            if (mt.Success)
            {
                dataBit = mt.Groups["dataBit"].Value;
                parityBit = mt.Groups["parityBit"].Value;
                stopBit = mt.Groups["stopBit"].Value;
                mode = mt.Groups["mode"].Value;
                parityBit = TranslateParityBitLanguage(parityBit);
            }

            return mt.Success;
        }

        /// <summary>
        /// Returns the rate in bits per second for digits followed by k or m in either case, so
        /// 500k gives 500000 and 1M gives 1000000. Without a suffix it returns false, yet the
        /// parsed digits are left in the output.
        /// </summary>
        private bool TryFromVFDCommBaudRateString(string commBaudRateValue, out double baudRate)
        {
            baudRate = 0.0;
            if (string.IsNullOrWhiteSpace(commBaudRateValue))
            {
                return false;
            }

            string pat = @"(\d+)([a-zA-Z]?)";

            var mt = System.Text.RegularExpressions.Regex.Match(commBaudRateValue, pat);
            if (mt.Success == false)
            {
                return false;
            }

            baudRate = Double.Parse(mt.Groups[1].Value);
            switch(mt.Groups[2].Value.ToLower())
            {
                case "m":
                    baudRate = baudRate * 1000 * 1000;
                    break;
                case "k":
                    baudRate = baudRate * 1000;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Only the first character counts, case-insensitively. N, n or None give the localized
        /// none word, and E and O give even and odd. Anything else is returned unchanged, and blank
        /// input gives empty.
        /// </summary>
        private string TranslateParityBitLanguage(string parityBit)
        {
            if(string.IsNullOrWhiteSpace(parityBit))
            {
                return string.Empty;
            }
            switch (Char.ToUpper(parityBit[0]))
            {
                case 'N':
                    return UIFrameworkManager.LanguageManager.GetString("NWC_MODBUS_NONE");
                case 'E':
                    return UIFrameworkManager.LanguageManager.GetString("NWC_MODBUS_EVEN");
                case 'O':
                    return UIFrameworkManager.LanguageManager.GetString("NWC_MODBUS_ODD");
                default:
                    return parityBit;
            }

        }

        #region IDisposable Support

        /// <summary>
        /// Clears the device references and bound properties once; the disposedValue flag turns
        /// later calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                this._devModel = null;
                this._deviceParameterInfo = null;
                
                this.NwParaSettingHeader = null;

                this.BaudRateHeader = null;
                this.BaudRateItemSources = null;
                this.SelectedBaudRateItem = null;

                this.DataBitHeader = null;
                this.DataBitItemSources = null;
                this.SelectedDataBitItem = null;

                this.ParityBitHeader = null;
                this.ParityBitItemSources = null;
                this.SelectedParityBitItem = null;

                this.StopBitHeader = null;
                this.StopBitItemSources = null;
                this.SelectedStopBitItem = null;

                this.CommModeHeader = null;
                this.CommModeItemSources = null;
                this.SelectedCommModeItem = null;

                this.CommProtocolHeader = null;
                this.CommProtocolItemSources = null;
                this.SelectedCommProtocolItem = null;


                disposedValue = true;

            }
        }

        public void Dispose()
        {
            // Dispose does its clearing only when called, through this explicit path.
            Dispose(true);
        }

        private bool disposedValue = false; // 偵測多餘的呼叫方法

        #endregion


        /// <summary>
        /// Set once by InitUIData. Outside the line table, UpdateToParameterSetting_SOLRADEX also
        /// requires the BUSBar connector choice before it uses the RS485 rate table and mode
        /// position.
        /// </summary>
        public bool ASDB2B_MODBUS_RS485Case
        {
            get => GetProperty(() => ASDB2B_MODBUS_RS485Case);
            set
            {
                SetProperty(() => ASDB2B_MODBUS_RS485Case, value);
                RaisePropertyChanged(() => MODBUS_Interface_Visibility);
            }
        }

        public bool ASDA2_MODBUSCase
        {
            get => GetProperty(() => ASDA2_MODBUSCase);
            set
            {
                SetProperty(() => ASDA2_MODBUSCase, value);
                RaisePropertyChanged(() => MODBUS_Interface_Visibility);
            }
        }

        /// <summary>
        /// True only for subseries B2B on MODBUS with a valid MODBUSInterface item. From the line
        /// table, the line's own interface must be BUSBar. Otherwise the item's buffer is read as
        /// hexadecimal and must be zero, so 0000 qualifies and 0001 does not. Non-hex text makes
        /// Convert.ToInt32 throw into the caller's catch.
        /// </summary>
        private bool CheckIsASDB2B_MODBUS_RS485Case(NetworkNodeInfo devModel_arg, DeviceParameterInfo deviceParameterInfo_arg)
        {
            var rtnVal = false;

            if (deviceParameterInfo_arg != null &&
                deviceParameterInfo_arg.MODBUSInterface != null &&
                deviceParameterInfo_arg.MODBUSInterface.IsBufferValueTextFormatErrorOrOutOfRange == false)
            {
                if (IsOpenFromLineTable == true)
                {
                    rtnVal = devModel_arg.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(ASDASeriesName.B2B) &&
                             _fieldbusType == FieldbusType.Modbus &&
                             _curNwLineInterface == InterfaceType.BUSBar;
                }
                else
                {
                    int pNull = Convert.ToInt32(deviceParameterInfo_arg.MODBUSInterface.BufferValueText, 16);
                    rtnVal = devModel_arg.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(ASDASeriesName.B2B) &&
                             _fieldbusType == FieldbusType.Modbus &&
                             pNull == 0;
                }
            }

            return rtnVal;
        }

        /// <summary>
        /// False for a null device; otherwise true only for series SOLRADEX_A2 on MODBUS.
        /// </summary>
        private bool CheckIsASDA2_MODBUSCase(NetworkNodeInfo devModel_arg, FieldbusType fieldbusType)
        {
            var rtnVal = false;

            if (devModel_arg != null)
            {
                rtnVal = devModel_arg.DeviceDescription.Product.ProdSeries == EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_A2) &&
                         fieldbusType == FieldbusType.Modbus;
            }

            return rtnVal;
        }

        /// <summary>
        /// Writes SOLRADEX values. On MODBUS the rate goes through the A2B2 converter, or through
        /// the B2 RS485 converter when the B2B RS485 case holds. The protocol mode digit is
        /// replaced in place, and A2 drives also get the connector written. On CANopen only the
        /// rate is written.
        /// </summary>
        private void UpdateToParameterSetting_SOLRADEX(NetworkNodeInfo networkNodeInfo, DeviceParameterInfo deviceParameterInfo)
        {
            if (_fieldbusType == FieldbusType.Modbus)
            {
                // From the line table the case is recomputed from the line interface; otherwise it
                // needs the stored RS485 case plus the BUSBar choice in this dialog.
                bool isASDB2B_MODBUS_RS485Case = IsOpenFromLineTable ? 
                                                CheckIsASDB2B_MODBUS_RS485Case(networkNodeInfo, deviceParameterInfo) : 
                                                ASDB2B_MODBUS_RS485Case && SelectedMODBUSInterface == EnumHelper.GetDescription(InterfaceType.BUSBar);

                // With the custom panel open, the typed rate must parse as a number, and a blank
                // converter result writes nothing.
                if (CustomBaudRate_Visibility == true)
                {
                    if (double.TryParse(_latestNwParaValues.CustomBaudRateValue, out double curValue))
                    {
                        var itemValue = NetworkDataAPI.GetA2B2_MODBUS_BitRate_ParaValue(_latestNwParaValues.CustomBaudRateValue, deviceParameterInfo.BaudRate.BufferValueText);
                        if (string.IsNullOrWhiteSpace(itemValue) == false)
                        {
                            UpdateNewNwParameter(deviceParameterInfo.BaudRate, itemValue);
                        }
                    }
                }
                else
                {
                    // A non-numeric rate text writes nothing.
                    if (double.TryParse(_latestNwParaValues.BaudRateValue, out double curValue))
                    {
                        var itemValue = string.Empty;
                        if (string.Equals(networkNodeInfo.DeviceDescription.Product.ProdSeries, EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_B2)))
                        {
                            if (isASDB2B_MODBUS_RS485Case == true)
                            {
                                itemValue = NetworkDataAPI.GetB2_MODBUS_RS485_BitRate_ParaValue(_latestNwParaValues.BaudRateValue, deviceParameterInfo.BaudRate.BufferValueText);
                            }
                            else
                            {
                                itemValue = NetworkDataAPI.GetA2B2_MODBUS_BitRate_ParaValue(_latestNwParaValues.BaudRateValue, deviceParameterInfo.BaudRate.BufferValueText);
                            }

                        }
                        else
                        {
                            itemValue = NetworkDataAPI.GetA2B2_MODBUS_BitRate_ParaValue(_latestNwParaValues.BaudRateValue, deviceParameterInfo.BaudRate.BufferValueText);
                        }

                        if (string.IsNullOrWhiteSpace(itemValue) == false)
                        {
                            UpdateNewNwParameter(deviceParameterInfo.BaudRate, itemValue);
                        }
                    }
                }

                // The protocol is written only when the snapshot text is one of the
                // ASDACommunication descriptions and not UseCNMaster.
                if (IsContainInEnum<ASDACommunication>(_latestNwParaValues.CommProtocolValue))
                {
                    var commProtocolValue = EnumHelper.GetEnumFromLanguage<ASDACommunication>
                                                                            (_latestNwParaValues.CommProtocolValue);

                    if (commProtocolValue != ASDACommunication.UseCNMaster)//SOLRADEX-A2/B2 reserve (CNMaster) for network setting APP
                    {
                        // One character is replaced by the enum number. For buffer ab12 and value
                        // 3, the RS485 case gives ab32 (second to last) and the other case gives
                        // ab13 (last).
                        if (isASDB2B_MODBUS_RS485Case == true)
                        {
                            int commModelPos = deviceParameterInfo.Protocol.BufferValueText.Length - 2;

                            var updateCommProtocol = deviceParameterInfo.Protocol.BufferValueText.Remove(commModelPos, 1).Insert(commModelPos,((int) commProtocolValue).ToString());
                            UpdateNewNwParameter(deviceParameterInfo.Protocol, updateCommProtocol);
                        }
                        else
                        {
                            int commModelPos = deviceParameterInfo.Protocol.BufferValueText.Length - 1;

                            var updateCommProtocol =
                                deviceParameterInfo.Protocol.BufferValueText
                                                            .Substring(0, commModelPos) + ((int)commProtocolValue).ToString();

                            UpdateNewNwParameter(deviceParameterInfo.Protocol, updateCommProtocol);
                        }
                    }
                }

                // Only A2 drives store the connector choice.
                if (string.Equals(networkNodeInfo.DeviceDescription.Product.ProdSeries, EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_A2)))
                {
                    UpdateASDA2ModbusInterfaceToParameterSetting(SelectedMODBUSInterface, networkNodeInfo, deviceParameterInfo);
                }
            }
            else if (_fieldbusType == FieldbusType.CANopen)
            {
                // The converter receives the selected text and the current buffer, and its result
                // is written unless it is blank.
                var itemValue = NetworkDataAPI.GetA2B2_CANopen_BitRate_ParaValue(_latestNwParaValues.BaudRateValue, deviceParameterInfo.BaudRate.BufferValueText);
                UpdateNewNwParameter(deviceParameterInfo.BaudRate, itemValue);
            }
        }

        /// <summary>
        /// Replaces the last character of the MODBUSInterface buffer with 1 for BUSBar or 0 for
        /// RJ45, writing only if that changes it, so 10 with BUSBar becomes 11. It returns false
        /// when an input is missing or blank; an unrecognized connector text writes nothing but
        /// still returns true.
        /// </summary>
        private bool UpdateASDA2ModbusInterfaceToParameterSetting(string selectedModbusInterface, NetworkNodeInfo devModel, DeviceParameterInfo deviceParameterInfo)
        {
            var status = false;
            if (!string.IsNullOrEmpty(selectedModbusInterface) &&
                devModel != null &&
                deviceParameterInfo != null &&
                deviceParameterInfo.MODBUSInterface != null &&
                !string.IsNullOrEmpty(deviceParameterInfo.MODBUSInterface.BufferValueText))
            {

                string modebusInterface = null;

                if(selectedModbusInterface == EnumHelper.GetDescription(InterfaceType.BUSBar))
                {
                    modebusInterface = "1";
                }
                else if (selectedModbusInterface == EnumHelper.GetDescription(InterfaceType.RJ45))
                {
                    modebusInterface = "0";
                }

                if (modebusInterface != null)
                {
                    var updateModebusInterface = deviceParameterInfo.MODBUSInterface.BufferValueText.Remove(deviceParameterInfo.MODBUSInterface.BufferValueText.Length - 1);
                    updateModebusInterface = updateModebusInterface + modebusInterface;

                    if (!string.Equals(updateModebusInterface, deviceParameterInfo.MODBUSInterface.BufferValueText))
                    {
                        UpdateNewNwParameter(deviceParameterInfo.MODBUSInterface, updateModebusInterface);
                    }
                }

                status = true;
            }
            else
            {
                status = false;
            }

            return status;
        }


        #region SCM do not support CANopen here !
        /// <summary>
        /// Fills the SCM dialog on MODBUS only; on CANopen just the header is set. The comm-mode
        /// list uses non-localized SCMModbusProtocol descriptions, and the baud and protocol lists
        /// come from combobox keys.
        /// </summary>
        private bool InitSCMUIData(NetworkNodeInfo devModel,
                                    string portId,
                                    DeviceParameterInfo deviceParameterInfo,
                                    FieldbusType fieldbusType)
        {
            var isSuccess = false;
            if (devModel != null &&
                deviceParameterInfo != null)
            {
                NwParaSettingHeader = $"{EnumHelper.GetDescription(fieldbusType)} {UIFrameworkManager.LanguageManager.GetString("NWC_NetworkPara")}";

                if (_fieldbusType == FieldbusType.Modbus)
                {
                    if (deviceParameterInfo.CommMode != null)
                    {
                        // On this path the flag only drives the bit-row visibilities, and those
                        // stay hidden beside the main rack, so no bit rows show here.
                        IsPLCMODBUSCase = true;
                        this.CommModeHeader = deviceParameterInfo.CommMode.Description;

                        var knownCommModelList =
                            Enum.GetValues(typeof(SCMModbusProtocol)).Cast<SCMModbusProtocol>();

                        var commModelNameList = new List<string>();
                        foreach (var knownItem in knownCommModelList)
                        {
                            var commModelName = EnumHelper.GetDescription(knownItem);
                            commModelNameList.Add(commModelName);
                        }

                        this.CommModeItemSources = commModelNameList;
                        // The buffer text becomes the selection and also passes through
                        // OnSelectedCommModeItemChanged.
                        this.SelectedCommModeItem = deviceParameterInfo.CommMode.BufferValueText;
                    }
                    else
                    {
                        isSuccess = false;
                    }
                    
                    if (deviceParameterInfo.BaudRate != null)
                    {
                        this.BaudRateHeader = deviceParameterInfo.BaudRate.Description;
                        // A null combobox gives an empty list rather than a null one.
                        this.BaudRateItemSources = new ObservableCollection<string>(deviceParameterInfo.BaudRate.ComboboxItem?.Keys ?? Enumerable.Empty<string>());
                        this.SelectedBaudRateItem = deviceParameterInfo.BaudRate.BufferValueText;
                    }
                    else
                    {
                        isSuccess = false;
                    }

                    if (deviceParameterInfo.Protocol != null)
                    {
                        NonPLCMODBUSCase = true;
                        this.CommProtocolHeader = deviceParameterInfo.Protocol.Description;
                        this.CommProtocolItemSources = new ObservableCollection<string>
                                                        (deviceParameterInfo.Protocol.ComboboxItem?.Keys ?? Enumerable.Empty<string>());
                        this.SelectedCommProtocolItem = deviceParameterInfo.Protocol.BufferValueText;
                    }
                    else
                    {
                        isSuccess = false;
                    }
                    
                    
                }
            }
            else
            {
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// Reshapes the SCM snapshot on MODBUS. The mode is the second space-separated word of the
        /// comm-mode text, so Modbus RTU gives RTU. The bits are the first three characters of the
        /// protocol key, so 8N1 gives 8, the localized none word and 1. Parts that fail to parse
        /// keep their earlier values, and the protocol text is then recomposed with underscores.
        /// </summary>
        private LatestNwParameterValues GetLatestNwParameterValues_SCM()
        {
            var latestNwParaValues = GenerateLatestNwParameterValues();
            if (_fieldbusType == FieldbusType.Modbus)
            {
                if (TryFromScmCommModeString(latestNwParaValues.CommModeValue,
                                            out string mode))
                {
                    latestNwParaValues.CommModeValue = mode;
                }
                if (TryFromScmCommProtocolString(latestNwParaValues.CommProtocolValue,
                    out string dataBit, out string parityBit, out string stopBit))
                {
                    latestNwParaValues.DataBitValue = dataBit;
                    latestNwParaValues.ParityBitValue = parityBit;
                    latestNwParaValues.StopBitValue = stopBit;
                }

                latestNwParaValues.CommProtocolValue = ToCommProtocolString(latestNwParaValues.CommModeValue,
                                                    latestNwParaValues.DataBitValue,
                                                    latestNwParaValues.ParityBitValue,
                                                    latestNwParaValues.StopBitValue);

            }
            return latestNwParaValues;
        }

        /// <summary>
        /// The baud text is written as selected, before the combobox check, so it is stored even
        /// when the protocol has no combobox. The comm mode is written as the description of the
        /// first SCMModbusProtocol whose name contains the snapshot mode.
        /// </summary>
        private void UpdateToParameterSetting_SCM(DeviceParameterInfo deviceParameterInfo)
        {
            if (_fieldbusType == FieldbusType.Modbus)
            {
                UpdateNewNwParameter(deviceParameterInfo.BaudRate, _latestNwParaValues.BaudRateValue);

                if (deviceParameterInfo.Protocol.ComboboxItem == null)
                {
                    return;
                }
                var scmComModelItem = EnumHelper.GetDescription(Enum.GetValues(typeof(SCMModbusProtocol))
                                                            .Cast<SCMModbusProtocol>()
                                                            .FirstOrDefault(s => s.ToString()
                                                            .Contains(_latestNwParaValues.CommModeValue)));
                if (!string.IsNullOrEmpty(scmComModelItem))
                {
                    UpdateNewNwParameter(deviceParameterInfo.CommMode, scmComModelItem);
                }

                // Each protocol key is split the same way as in GetLatestNwParameterValues_SCM,
                // with parity localized on both sides. The first key whose three parts all match
                // is written; with no match the protocol is left alone.
                foreach (string itemKey in deviceParameterInfo.Protocol.ComboboxItem.Keys)
                {
                    var tryParseSucc = TryFromScmCommProtocolString
                                        (itemKey,
                                        out string dataBit,
                                        out string parityBit, out string stopBit);
                    if (tryParseSucc &&
                        string.Equals(_latestNwParaValues.DataBitValue, dataBit) &&
                        string.Equals(_latestNwParaValues.ParityBitValue, parityBit) &&
                        string.Equals(_latestNwParaValues.StopBitValue, stopBit))
                    {
                        UpdateNewNwParameter(deviceParameterInfo.Protocol, itemKey);
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Splits on single spaces and returns the second word; a single word returns false, and
        /// words past the second are ignored.
        /// </summary>
        private bool TryFromScmCommModeString(string commModeValue, out string mode)
        {
            mode = string.Empty;
            if (string.IsNullOrWhiteSpace(commModeValue))
            {
                return false;
            }

            var commProtocolElem = commModeValue.Split(new[] { ' ' });
            if (commProtocolElem.Length < 2)
            {
                return false;
            }
            mode = commProtocolElem[1];

            return true;
        }

        /// <summary>
        /// Works by position, not by separators: 8N1 gives 8, N and 1, while 8-N-1 would give 8, -
        /// and N. Fewer than three characters returns false.
        /// </summary>
        private bool TryFromScmCommProtocolString(string commProtocolValue, out string dataBit, out string parityBit, out string stopBit)
        {
            dataBit = parityBit = stopBit = string.Empty;

            if (string.IsNullOrWhiteSpace(commProtocolValue))
            {
                return false;
            }

            var commProtocolElem = commProtocolValue.ToArray();
            if (commProtocolElem.Length < 3)
            {
                return false;
            }
            dataBit = commProtocolElem[0].ToString();
            parityBit = commProtocolElem[1].ToString();
            stopBit = commProtocolElem[2].ToString();
            parityBit = TranslateParityBitLanguage(parityBit);

            return true;
        }


        #endregion
    }

}
