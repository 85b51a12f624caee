/*
 * Builds the master and slave device trees for a quick-connection dialog, filtered by a chosen
 * fieldbus, and passes the user's checked devices to whoever handles ConnectDevicesEvent. Picking
 * a text from AllFieldbus sets CurrentFieldbus, which rebuilds both lists through GetDeviceList
 * and DoGetDeviceList. Devices come from ProjectDevices when IsOpenedFromBasic is set, otherwise
 * from NetworkDevices, so the matching source must be assigned before either list is first read.
 * Whether a port can be selected depends on matching the fieldbus text and on the
 * CanBeSelectedByCheckModelsEvent handler. OnConnectNetwork parses the fieldbus text, collects
 * checked ports through GetSelectedDevice, runs the RS-232, rack-side and function-card checks,
 * then raises an event and Closed.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DescriptionFileLocationType = PelreLin.DranoVel.Product.DescriptionFile.LocationType;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// view model 快速連接
    /// </summary>
    public class QuickConnectionViewModel : UIViewModelBase
    {
        #region Fileds

        /// <summary>
        /// The separator characters SPACE, LEFT_PARENTHESES, RIGHT_PARENTHESES, OR and SLASH are
        /// used to split and rebuild the fieldbus display texts that GetAllFieldbus produces, and
        /// to build port and device names.
        /// </summary>
        private readonly char SPACE = Convert.ToChar(32);
        private readonly char LEFT_PARENTHESES = Convert.ToChar(40);
        private readonly char RIGHT_PARENTHESES = Convert.ToChar(41);
        private readonly char OR = '|';
        private readonly char SLASH = Convert.ToChar(47);
        private ICommand _connectCommand;

        /// <summary>
        /// Both device lists are created once here and then reused. Rebuilds clear and refill the
        /// same instances, so views bound to them see item changes.
        /// </summary>
        private ObservableCollection<QuickConnectionNetworkDevice> masterDeviceList = new ObservableCollection<QuickConnectionNetworkDevice>();
        private ObservableCollection<string> _allFieldbus;
        private ObservableCollection<QuickConnectionNetworkDevice> slaveDeviceList = new ObservableCollection<QuickConnectionNetworkDevice>();
        /// <summary>
        /// The constructor replaces these nulls with empty lists. GetSelectedDevice later clears
        /// and refills those same list objects, so anyone holding SelectedMasterItems sees the new
        /// contents.
        /// </summary>
        private List<QuickConnectionNetworkDevice> selectedMasterItems = null;
        private List<QuickConnectionNetworkDevice> selectedSlaveItems = null;
        /// <summary>
        /// Null means no fieldbus has been chosen yet. The list getters and OnConnectNetwork both
        /// branch on that null.
        /// </summary>
        private string currentFieldbus = null;
        private ICommand __openBasicAddDeviceCommand;
        #endregion Fields

        #region Properties

        public ObservableCollection<QuickConnectionNetworkDevice> MasterDeviceList
        {
            // This is a lazy load. While no fieldbus is chosen, an empty list is filled with the
            // unfiltered device set. Once a fieldbus is set, an empty result stays empty and is
            // not reloaded here.
            get
            {
                // The load passes string.Empty as the fieldbus, so IsSameFieldbusType returns
                // false and every port in this initial list has CanSelect false.
                if (masterDeviceList.Count <= 0 && CurrentFieldbus == null)
                    GetDeviceList(true, string.Empty, ref masterDeviceList);
                return masterDeviceList;
            }
            set
            {
                SetProperty(ref masterDeviceList, value, () => MasterDeviceList);
            }
        }

        public ObservableCollection<QuickConnectionNetworkDevice> SlaveDeviceList
        {
            get
            {
                // This mirrors the MasterDeviceList getter. It loads unfiltered slave-side devices
                // only when the list is empty and no fieldbus is chosen.
                if (slaveDeviceList.Count <= 0 && CurrentFieldbus == null)
                    GetDeviceList(false, string.Empty, ref slaveDeviceList);
                return slaveDeviceList;
            }
            set
            {
                SetProperty(ref slaveDeviceList, value, () => SlaveDeviceList);
            }
        }

        /// <summary>所有的 Fieldbus</summary>
        public ObservableCollection<string> AllFieldbus
        {
            // The list is built on first access and cached in _allFieldbus.
            get { return GetAllFieldbus(); }
        }

        /// <summary>
        /// 設備列表
        /// </summary>
        public IEnumerable<Product.Device.IDevice> ProjectDevices { get; set; }

        /// <summary>
        /// 驗證網路模型的網路設備列表
        /// </summary>
        public ObservableCollection<NetworkNodeInfo> NetworkDevices { get; set; }

        public string CurrentFieldbus
        {
            get
            {
                return currentFieldbus;
            }
            set
            {
                // The field is assigned before the rebuild because CanBeSelectedByCheckModels
                // reads currentFieldbus while the port entries are being created.
                currentFieldbus = value;
                // Both lists are rebuilt before the change notification is raised. Listeners
                // reacting to CurrentFieldbus therefore already see the filtered device lists.
                UpdateMasterAndSlaveDevices(value);
                RaisePropertyChanged("CurrentFieldbus");
            }
        }

        /// <summary> 圖型介面開啟 </summary>
        public bool IsOpenedFromBasic { get; set; }

        public bool ConnectNWEnabled
        {
            get
            {
                // Reading both properties can trigger the lazy load in their getters. The flag is
                // true when either side has at least one device, even if none of its ports can be
                // selected.
                return (MasterDeviceList.Count > 0 || SlaveDeviceList.Count > 0);
            }
        }

        internal List<QuickConnectionNetworkDevice> SelectedMasterItems
        {
            get
            {
                return selectedMasterItems;
            }
            set
            {
                SetProperty(ref selectedMasterItems, value, () => SelectedMasterItems);
            }
        }

        internal List<QuickConnectionNetworkDevice> SelectedSlaveItems
        {
            get
            {
                return selectedSlaveItems;
            }
            set
            {
                SetProperty(ref selectedSlaveItems, value, () => SelectedSlaveItems);
            }
        }
        #endregion Properties

        #region Constructor

        /// <summary>
        /// Only the selection lists are prepared here. The device lists load on demand once
        /// ProjectDevices or NetworkDevices has been assigned.
        /// </summary>
        public QuickConnectionViewModel()
        {
            DisplayName = UIFrameworkManager.LanguageManager.GetString("NWC_QuickConnection");
            selectedMasterItems = new List<QuickConnectionNetworkDevice>();
            selectedSlaveItems = new List<QuickConnectionNetworkDevice>();
        }
        #endregion Constructor

        #region Events

        /// <summary>
        /// This is raised only from OnConnectNetwork, on the path where IsOpenedFromBasic is not
        /// set. It receives the current fieldbus text, the selected master and slave devices, an
        /// empty string and null, in that order.
        /// </summary>
        public event Action<string, List<QuickConnectionNetworkDevice>, List<QuickConnectionNetworkDevice>, string, bool?> ConnectDevicesEvent;

        /// <summary>
        /// 洽換到設備列表
        /// </summary>
        public event Action GoToDisplayNetworkEvent;

        /// <summary>
        /// This is raised by OpenBasicAddDeviceCommand.
        /// </summary>
        public event Action GoToAddDeviceEvent;

        /// <summary>
        /// 是否有被使用過(檢查模型規則的method)
        /// </summary>
        public event Func<string, string, int, bool> CanBeSelectedByCheckModelsEvent;

        /// <summary>
        /// 檢查是否符合模型規則(檢查模型規則的method)
        /// </summary>
        public event Func<FieldbusType, List<QuickConnectionNetworkDevice>, string> CheckIsValidConnectEvent;

        /// <summary>
        /// This is raised through RaiseClosed after a successful connect or when Escape is pressed
        /// in the popup window.
        /// </summary>
        public event EventHandler Closed;
        #endregion Events

        #region ICommand

        public ICommand ConnectCommand
        {
            // The command is created on first access and cached, so every binding shares one
            // command instance.
            get { return _connectCommand ?? (_connectCommand = DelegateCommandFactory.Create(OnConnectNetwork)); }
        }

        public ICommand OpenBasicAddDeviceCommand
        {
            get { return __openBasicAddDeviceCommand ?? (__openBasicAddDeviceCommand = DelegateCommandFactory.Create(OnOpenBasicAddDevice)); }
        }
        #endregion ICommand

        #region method
        /// <summary>
        /// The cache holds six entries. EtherNetIP appears three times, once per interface Port1 to
        /// Port3, in the form "&lt;fieldbus description&gt; (&lt;interface description&gt;)".
        /// ModbusTcp, CANopen and DeviceNet appear as the bare description. The parenthesised form
        /// is what IsSameFieldbusType and OnConnectNetwork detect in order to read an interface.
        /// </summary>
        private ObservableCollection<string> GetAllFieldbus()
        {
            if (_allFieldbus == null)
            {
                _allFieldbus = new ObservableCollection<string>();
                _allFieldbus.Add((EnumHelper.GetDescription(FieldbusType.EtherNetIP) + " (" + EnumHelper.GetDescription(InterfaceType.Port1) + ")"));
                _allFieldbus.Add((EnumHelper.GetDescription(FieldbusType.EtherNetIP) + " (" + EnumHelper.GetDescription(InterfaceType.Port2) + ")"));
                _allFieldbus.Add((EnumHelper.GetDescription(FieldbusType.EtherNetIP) + " (" + EnumHelper.GetDescription(InterfaceType.Port3) + ")"));
                _allFieldbus.Add((EnumHelper.GetDescription(FieldbusType.ModbusTcp)));
                _allFieldbus.Add((EnumHelper.GetDescription(FieldbusType.CANopen)));
                _allFieldbus.Add((EnumHelper.GetDescription(FieldbusType.DeviceNet)));
            }
            return _allFieldbus;
        }

        /// <summary>
        /// The method appends to deviceList and never clears it, so callers clear it first. The
        /// same instance is also returned, which is why UpdateMasterAndSlaveDevices can assign the
        /// result back to the property. An empty selectedFieldbus disables filtering by fieldbus.
        /// </summary>
        private ObservableCollection<QuickConnectionNetworkDevice> GetDeviceList(bool isMaster, string selectedFieldbus, ref ObservableCollection<QuickConnectionNetworkDevice> deviceList)
        {
            if (IsOpenedFromBasic)
            {
                // In this mode each project device is classified by its description file's
                // location type, Master or Slave. A device whose description is both would appear
                // in both lists.
                foreach (var deviceItem in ProjectDevices)
                {
                    var deviceDesc = deviceItem.DeviceDescription as Product.DDF.DeviceDescription;
                    var nwInfoManager = new CommonModel.NetworkInfoManager(deviceDesc, null);
                    bool isDeviceDescTypeMatched = isMaster ?
                        deviceDesc.Product.IsLocationType(DescriptionFileLocationType.Master) :
                        deviceDesc.Product.IsLocationType(DescriptionFileLocationType.Slave);

                    // The NetworkInfoManager built from the description supplies the per-port
                    // network info dictionary that the fieldbus filter and DoGetDeviceList both
                    // read.
                    if (isDeviceDescTypeMatched && IsSupportSelectedFieldbus(nwInfoManager.NetworkInfoCollectionDict, selectedFieldbus))
                    {
                        // Each underscore in the name is doubled, so "IO_1" becomes "IO__1".
                        QuickConnectionNetworkDevice addedDevice = new QuickConnectionNetworkDevice()
                        {
                            ID = deviceItem.ID.ToString(),
                            Name = deviceItem.Name.Replace("_", "__"),
                            Ports = new List<QuickConnectionNetworkPort>()
                        };
                        DoGetDeviceList(selectedFieldbus, ref deviceList, nwInfoManager.NetworkInfoCollectionDict, addedDevice);
                    }
                }
            }
            else
            {
                // In this mode the role is decided by whichever description is present. The
                // description-file location type is checked first, then the EDS CIP device type,
                // where a scanner counts as master and anything else as slave, and then the
                // CANopen product type. A device with none of these is in neither list.
                foreach (var devModel in NetworkDevices)
                {
                    var device = devModel.DeviceDescription as Product.DDF.DeviceDescription;
                    bool isDeviceType = false;
                    if (device != null)
                    {
                        isDeviceType = isMaster ?
                            device.Product.IsLocationType(DescriptionFileLocationType.Master) :
                            device.Product.IsLocationType(DescriptionFileLocationType.Slave);
                    }
                    else if (devModel.EDSNetworkNodeInfo != null)
                    {
                        // Devices whose EDS name NetworkDataAPI reports as a fieldbus SCM are left
                        // out of both the master and the slave lists.
                        if (NetworkDataAPI.CheckIsFieldbusSCM(devModel?.EDSNetworkNodeInfo?.EdsName) == true)
                        {
                            isDeviceType = false;
                        }
                        else
                        {
                            isDeviceType = isMaster ?
                                (devModel.EDSNetworkNodeInfo.CIPDeviceType == CIPDeviceType.EtherNetIP_Scanner) :
                                (devModel.EDSNetworkNodeInfo.CIPDeviceType != CIPDeviceType.EtherNetIP_Scanner);
                        }
                    }
                    else if (devModel.EDSNetworkNodeCANopenInfo != null)
                    {
                        isDeviceType = isMaster ?
                            (devModel.EDSNetworkNodeCANopenInfo.DeviceProductType == DeviceProduct.Master) :
                            (devModel.EDSNetworkNodeCANopenInfo.DeviceProductType != DeviceProduct.Master);
                    }

                    if ((isDeviceType) && IsSupportSelectedFieldbus(devModel.NetworkInfoCollectionDict, selectedFieldbus))
                    {
                        QuickConnectionNetworkDevice addedDevice = new QuickConnectionNetworkDevice()
                        {
                            ID = devModel.DeviceId,
                            Name = devModel.DeviceName.Replace("_", "__"),
                            Ports = new List<QuickConnectionNetworkPort>()
                        };

                        // A model beside the main rack whose master module is also in
                        // NetworkDevices gets that master's name appended between LEFT_PARENTHESES
                        // and RIGHT_PARENTHESES. This lets two identical modules on different
                        // racks be told apart.
                        if (devModel != null && devModel.IsModelRightLeftSideOfMainRack &&
                            NetworkDevices.Where(s => s.DeviceId == devModel.MasterIdOfModule).Any())
                        {
                            addedDevice.Name += LEFT_PARENTHESES + NetworkDevices.Where(s => s.DeviceId == devModel.MasterIdOfModule).FirstOrDefault().DeviceName + RIGHT_PARENTHESES;
                        }
                        DoGetDeviceList(selectedFieldbus, ref deviceList, devModel.NetworkInfoCollectionDict, addedDevice);
                    }
                }
            }

            // The walk covers every device in the list, including ones added by earlier calls.
            // Each port gets TreeViewItemHelper.ParentProperty set to its owning device so the
            // tree view can relate port nodes to their device node.
            foreach (QuickConnectionNetworkDevice networkDeviceItem in deviceList)
            {
                foreach (QuickConnectionNetworkPort portItem in networkDeviceItem.Ports)
                {
                    portItem.SetValue(TreeViewItemHelper.ParentProperty, networkDeviceItem);
                }
            }

            return deviceList;
        }
        
        /// <summary>
        /// Any text up to the first SPACE is compared with the fieldbus description of the first
        /// NetworkInfo in each port's collection. Only that first entry of each port is examined.
        /// </summary>
        private bool IsSupportSelectedFieldbus(Dictionary<int, NetworkInfoCollection> networkInfoCollectionDict,
                                               string selectedFieldbus)
        {
            // An empty selection is used for the initial unfiltered lists, so every device passes.
            if (selectedFieldbus == string.Empty)
            {
                return true;
            }

            selectedFieldbus = selectedFieldbus.IndexOf(SPACE) > 0 ? selectedFieldbus.Split(SPACE)[0] : selectedFieldbus;

            return networkInfoCollectionDict
                .FirstOrDefault(nwInfo => (EnumHelper.GetDescription(nwInfo.Value.FirstOrDefault().FieldbusType)) == selectedFieldbus).Key >= 0;
        }

        /// <summary>
        /// The method turns each entry of the network info dictionary into one port node, taken in
        /// ascending port key order. It then adds nwDevice to deviceList even when the device ends
        /// up with no ports.
        /// </summary>
        private void DoGetDeviceList(string selectedFieldbus, ref ObservableCollection<QuickConnectionNetworkDevice> deviceList, Dictionary<int, NetworkInfoCollection> networkInfoCollectionDict, QuickConnectionNetworkDevice nwDevice)
        {
            foreach (var nwInfoCollectionDictPair in networkInfoCollectionDict.OrderBy(x => x.Key))
            {
                QuickConnectionNetworkPort networkPort = new QuickConnectionNetworkPort();
                networkPort.ID = nwInfoCollectionDictPair.Key;

                // Any entry with FieldbusType.NONE marks the port as slave-side, and such a port
                // is not added to the device. cnt counts only the entries that carry a real
                // fieldbus.
                bool isSlave = false;
                int cnt = 0;
                foreach (var portItem in nwInfoCollectionDictPair.Value)
                {
                    if (portItem.FieldbusType == FieldbusType.NONE)
                    {
                        isSlave = true;
                    }
                    else
                    {
                        // The first real fieldbus gives "Port {key} : {description}". Each further
                        // one appends " | {description}", so port 2 carrying ModbusTcp and CANopen
                        // reads "Port 2 : <ModbusTcp desc> | <CANopen desc>".
                        if (cnt > 0)
                        {
                            networkPort.Name += string.Format(" " + OR + " " + EnumHelper.GetDescription(portItem.FieldbusType));
                        }
                        else
                        {
                            networkPort.Name = string.Format("Port {0} : {1}",
                                                              nwInfoCollectionDictPair.Key.ToString(),
                                                              EnumHelper.GetDescription(portItem.FieldbusType));
                        }

                        // For EtherNetIP entries the interface description is appended in
                        // parentheses, after that entry's fieldbus description.
                        if (portItem.FieldbusType == FieldbusType.EtherNetIP)
                        {
                            networkPort.Name += string.Format(" ({0})", EnumHelper.GetDescription(portItem.InterfaceType));
                        }

                        bool canBeSelectedByCheckModels = CanBeSelectedByCheckModels((string)nwDevice.ID, (int)networkPort.ID);

                        // This is reassigned for every entry, so after the loop it reflects the
                        // last real entry unless the multi-fieldbus branch below recomputes it.
                        // The non-short-circuit & means both conditions are always evaluated.
                        networkPort.CanSelect = IsSameFieldbusType(selectedFieldbus, portItem) & canBeSelectedByCheckModels;

                        // The "has been used" suffix is added to a port with a single entry, or
                        // when the running counter equals the entry count minus one. This keeps a
                        // multi-entry port from being tagged once per entry.
                        if (!canBeSelectedByCheckModels)
                        {
                            if (nwInfoCollectionDictPair.Value.Count() > 1 &&
                                cnt == nwInfoCollectionDictPair.Value.Count() - 1)
                            {
                                networkPort.Name += string.Format(" ({0})", UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_HAS_BEEN_USED"));
                            }
                            else if (nwInfoCollectionDictPair.Value.Count() == 1)
                            {
                                networkPort.Name += string.Format(" ({0})", UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_HAS_BEEN_USED"));
                            }
                        }

                        cnt++;
                    }
                }

                if (!isSlave)
                {
                    // A port carrying more than one fieldbus becomes selectable when any one of
                    // its entries matches the chosen fieldbus and the check-models handler allows
                    // it. This replaces the result left by the last entry.
                    if (cnt > 1)
                    {
                        bool canBeSelectedByCheckModels = CanBeSelectedByCheckModels((string)nwDevice.ID, (int)networkPort.ID);

                        networkPort.CanSelect = IsSameFieldbusType(selectedFieldbus, nwInfoCollectionDictPair) & canBeSelectedByCheckModels;

                        if (!canBeSelectedByCheckModels)
                        {
                            if (nwInfoCollectionDictPair.Value.Count() > 1 &&
                                cnt == nwInfoCollectionDictPair.Value.Count() - 1)
                            {
                                networkPort.Name += string.Format(" ({0})", UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_HAS_BEEN_USED"));
                            }
                            else if (nwInfoCollectionDictPair.Value.Count() == 1)
                            {
                                networkPort.Name += string.Format(" ({0})", UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_HAS_BEEN_USED"));
                            }
                        }
                    }
                    // Group is set to the device ID, so all ports of one device share a group.
                    networkPort.Group = nwDevice.ID;
                    nwDevice.Ports.Add(networkPort);
                }
            }

            // A device is selectable only when all of its ports are. A device with no ports
            // compares 0 to 0 and so counts as selectable.
            nwDevice.CanSelect = nwDevice.Ports.FindAll(port => port.CanSelect).Count == nwDevice.Ports.Count;
            deviceList.Add(nwDevice);
        }

        /// <summary>
        /// With no fieldbus chosen this returns false. For "A (B)" the part before the first SPACE
        /// must equal the fieldbus description, and "B", trimmed of the parentheses characters,
        /// must equal the interface description. Without parentheses only the fieldbus description
        /// is compared. Both comparisons ignore case.
        /// </summary>
        private bool IsSameFieldbusType(string selectedFieldbus, NetworkInfo nwInfo)
        {
            if (selectedFieldbus == string.Empty)
            {
                return false;
            }

            bool isSameFieldbusType = string.Equals(selectedFieldbus.IndexOf(LEFT_PARENTHESES) > 0 ? selectedFieldbus.Split(SPACE)[0] : selectedFieldbus,
                                                    EnumHelper.GetDescription(nwInfo.FieldbusType),
                                                    StringComparison.OrdinalIgnoreCase);

            if (selectedFieldbus.IndexOf(LEFT_PARENTHESES) > 0)
            {
                string nwInfoInterfaceType = selectedFieldbus.Split(SPACE)[1].Trim(LEFT_PARENTHESES, RIGHT_PARENTHESES);
                return isSameFieldbusType &&
                       string.Equals(EnumHelper.GetDescription(nwInfo.InterfaceType).ToString(),
                                              nwInfoInterfaceType,
                                              StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                return isSameFieldbusType;
            }
        }

        /// <summary>
        /// The result is true when at least one NetworkInfo on the port matches. The loop stops at
        /// the first match, and an empty collection gives false.
        /// </summary>
        private bool IsSameFieldbusType(string selectedFieldbus, KeyValuePair<int, NetworkInfoCollection> portFieldTypePair)
        {
            bool isSameFieldType = false;
            foreach (NetworkInfo networkInfo in portFieldTypePair.Value)
            {
                if (IsSameFieldbusType(selectedFieldbus, networkInfo))
                {
                    isSameFieldType = true;
                    break;
                }
            }
            return isSameFieldType;
        }

        /// <summary>
        /// Null or whitespace becomes an empty string. A text with LEFT_PARENTHESES after its first
        /// character is cut at the first space, so only the fieldbus part goes to
        /// CanBeSelectedByCheckModelsEvent. Any other text is returned unchanged.
        /// </summary>
        private string ConvertFieldbusTypeUiTextToFieldbusTypeText(string fieldbusTypeDisplayText)
        {
            if (string.IsNullOrWhiteSpace(fieldbusTypeDisplayText))
            {
                return string.Empty;
            }

            if (fieldbusTypeDisplayText.IndexOf(LEFT_PARENTHESES) <= 0)
            {
                return fieldbusTypeDisplayText;
            }
            else
            {
                // 因為型態中的 Interface Type 不做為判斷條件 (型態相同就會需要),
                // 因此這裡直接取出括號前面的字串做使用
                return fieldbusTypeDisplayText.Split(' ')[0];
            }
        }

        /// <summary>
        /// Only Escape raised from a PopupWindowView closes the dialog. Other keys and senders are
        /// ignored.
        /// </summary>
        internal void QuickConnectionViewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is PopupWindowView && e.Key == System.Windows.Input.Key.Escape)
                RaiseClosed();
        }

        /// <summary>
        /// This reads the field rather than the property, so during the rebuild in the
        /// CurrentFieldbus setter it already sees the new value.
        /// </summary>
        private bool CanBeSelectedByCheckModels(string deviceId, int portId)
        {
            string fieldbusType = ConvertFieldbusTypeUiTextToFieldbusTypeText(currentFieldbus);

            return CanBeSelectedByCheckModelsEvent?.Invoke(fieldbusType, deviceId, portId) ?? false;
        }

        /// <summary>
        /// The checks run in order, and each one can clear fgConnect and show its own message, so
        /// one click may show several messages. No event is raised unless every check passes.
        /// </summary>
        private void OnConnectNetwork()
        {
            if (currentFieldbus == null)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_NETWORK_SELECT_PROTOCOL"),
                                                     UIFrameworkManager.LanguageManager.GetString("EPT_INFO"),
                                                     MessageBoxImage.Information);
                return;
            }

            FieldbusType fieldbusType = FieldbusType.NONE;

            InterfaceType interfaceType = InterfaceType.Port1;
            // For "A (B)" the text before LEFT_PARENTHESES, trimmed, is looked up as a
            // FieldbusType description. Otherwise the whole text is looked up.
            if (currentFieldbus.IndexOf(LEFT_PARENTHESES) > 0)
            {
                fieldbusType = EnumHelper.GetEnumFromDescription<FieldbusType>(currentFieldbus.Split(LEFT_PARENTHESES)[0].Trim().Split(RIGHT_PARENTHESES)[0].Trim());
            }
            else
            {
                fieldbusType = EnumHelper.GetEnumFromDescription<FieldbusType>(currentFieldbus);
            }

            // The interface defaults to Port1. Parenthesised text takes the interface from between
            // the parentheses. A SLASH text whose first part contains the CIP description,
            // ignoring case, maps to CIP. Any other text containing SPACE maps to CIP. A text
            // equal to the DeviceNet enum name maps to Attribute.
            if (currentFieldbus.IndexOf(LEFT_PARENTHESES) > 0)
            {
                interfaceType = EnumHelper.GetEnumFromDescription<InterfaceType>(currentFieldbus.Split(LEFT_PARENTHESES)[1].Trim().Split(RIGHT_PARENTHESES)[0].Trim());
            }
            else if (currentFieldbus.IndexOf(SLASH) > 0)
            {
                string[] tempFieldbus = currentFieldbus.Split(SLASH);
                if ((tempFieldbus.Count() > 0) &&
                    (tempFieldbus[0].ToUpper().Contains(EnumHelper.GetDescription(InterfaceType.CIP).ToUpper())))
                {
                    interfaceType = InterfaceType.CIP;
                }
            }
            else if (currentFieldbus.IndexOf(SPACE) > 0)
            {
                interfaceType = InterfaceType.CIP;
            }
            else if (currentFieldbus == FieldbusType.DeviceNet.ToString())
            {
                interfaceType = InterfaceType.Attribute;
            }

            bool fgConnect = true;
            string errorMessageKey = string.Empty;

            // This refreshes SelectedMasterItems and SelectedSlaveItems from the tree check states
            // before any check reads them.
            GetSelectedDevice();

            // 檢查不同主站同時連在不同 RS232 Port 的限制
            if (interfaceType == InterfaceType.Port1 && currentFieldbus.IndexOf(LEFT_PARENTHESES) > 0)
            {
                // The RS-232 limit applies only to a parenthesised text whose interface resolved
                // to Port1. A message is shown whenever an error key comes back.
                fgConnect &= CheckRs232Connection(SelectedMasterItems, SelectedSlaveItems, out errorMessageKey);

                if (!string.IsNullOrEmpty(errorMessageKey))
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(errorMessageKey),
                                                 UIFrameworkManager.LanguageManager.GetString("EPT_INFO"),
                                                 MessageBoxImage.Information);
                }
            }

            //檢查：(1)最多只能連接1個主站以及(2)如果有主站，則必須和連接為診斷SCM(DeviceNet)，否則就無法連接。
            if (NetworkDevices != null)
            {
                // The external rule check runs only when the network contains a rack-side model. A
                // missing handler yields null and lets the connection proceed.
                if (NetworkDevices.Where(s => s.IsModelRightLeftSideOfMainRack).Count() > 0)
                {
                    var selectItems = SelectedMasterItems.Concat(SelectedSlaveItems).ToList();
                    errorMessageKey = CheckIsValidConnectEvent?.Invoke(fieldbusType, selectItems);
                    
                    if (!string.IsNullOrEmpty(errorMessageKey))
                    {
                        fgConnect = false;
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(errorMessageKey),
                                                             UIFrameworkManager.LanguageManager.GetString("EPT_INFO"),
                                                             MessageBoxImage.Information);
                    }
                }
            }

            // 需求：MTCP主站則不能連接FOPC
            if (currentFieldbus.Contains(EnumHelper.GetDescription(FieldbusType.ModbusTcp)))
            {
                // For ModbusTcp, every selected master found in NetworkDevices as a fieldbus
                // coupler has its ports checked for an AS-FOPC02 function card. The break leaves
                // only the current device's port loop, so several masters can each produce a
                // warning.
                foreach (QuickConnectionNetworkDevice item in SelectedMasterItems)
                {
                    if (item != null)
                    {
                        NetworkNodeInfo masterDevice = NetworkDevices?.FirstOrDefault(s => s.DeviceId == item.ID);
                        if (masterDevice == null || masterDevice.ProductClass == ProductClassCode.FieldbusCoupler)
                        {
                            foreach (QuickConnectionNetworkPort port in item.Ports)
                            {
                                if (port != null && masterDevice != null)
                                {
                                    NetworkFunctionCardInfo networkFunctionCardInfo = masterDevice.NetworkFunctionCardInfoList.FirstOrDefault(s => s.PortId == port.ID);
                                    if (networkFunctionCardInfo?.FunctionCardName == "AS-FOPC02")
                                    {
                                        MessageBoxService.Show(masterDevice.DeviceName + SPACE + UIFrameworkManager.LanguageManager.GetString("NWC_PORTID") + port.ID + SPACE + UIFrameworkManager.LanguageManager.GetString("NW_FUNCTION_CARD_FOPC02_CONNECT_WARNING_MESSAGE"),
                                                         UIFrameworkManager.LanguageManager.GetString("EPT_INFO"),
                                                         MessageBoxImage.Information);
                                        fgConnect = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (fgConnect)
            {
                // When opened from the graphical page, a passing check only raises
                // GoToDisplayNetworkEvent. ConnectDevicesEvent and Closed are not raised here.
                if (IsOpenedFromBasic) //圖型介面開啟
                {
                    GoToDisplayNetworkEvent?.Invoke();
                }
                else
                {
                    GetSelectedDevice();

                    bool isChecked = true;

                    if (CurrentFieldbus == null)
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_NETWORK_SELECT_PROTOCOL"),
                                                             UIFrameworkManager.LanguageManager.GetString("EPT_INFO"),
                                                             MessageBoxImage.Information);
                        return;
                    }
                    // With devices on both sides, at least one device must be checked on either
                    // side. With one side only, an empty selection is rejected only if that side
                    // has a selectable port. With both lists empty, isChecked stays true and the
                    // event is raised with empty lists.
                    if (MasterDeviceList.Count > 0 && SlaveDeviceList.Count > 0)//Master、Slave 各有設備時
                    {
                        // Master、Slave 都沒有選中 Port
                        if ((SelectedMasterItems.Count <= 0) &&
                            (SelectedSlaveItems.Count <= 0))
                        {
                            isChecked = false;
                        }
                    }
                    else if (MasterDeviceList.Count > 0 && SlaveDeviceList.Count <= 0)//只有 Master 時
                    {
                        // Master 有可選的 Port 但沒有選中
                        if (SelectedMasterItems.Count <= 0 &&
                            MasterDeviceList.Any(dev => dev.Ports.Any(port => port.CanSelect)))
                        {
                            isChecked = false;
                        }
                    }
                    else if (MasterDeviceList.Count <= 0 && SlaveDeviceList.Count > 0)//只有 Slave 時
                    {
                        // Slave 有可選的 Port 但沒有選中
                        if (SelectedSlaveItems.Count <= 0 &&
                            SlaveDeviceList.Any(dev => dev.Ports.Any(port => port.CanSelect)))
                        {
                            isChecked = false;
                        }
                    }

                    if (isChecked)
                    {
                        ConnectDevicesEvent?.Invoke(CurrentFieldbus, SelectedMasterItems, SelectedSlaveItems, string.Empty, null);
                        // The dialog closes only after ConnectDevicesEvent has been handled.
                        RaiseClosed();
                    }
                    else
                    { MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_QC_SELECT_ONEPORT_WARN"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), MessageBoxImage.Information); }
                }
            }
        }

        /// <summary>
        /// 檢查不同主站同時連在不同 RS232 Port 的限制
        /// NWD-S1A014
        /// 網路上只允許有1個連線的主站，其連線端可以有使用多個 RS-232／RS-485 孔，但主站卡用了一個孔之後就不能再用其它孔連結不同的從站。
        /// </summary>
        /// <param name="selectedMasterItems">主站</param>
        /// <param name="selectedSlaveItems">從站</param>
        private bool CheckRs232Connection(List<QuickConnectionNetworkDevice> selectedMasterItems,
                                          List<QuickConnectionNetworkDevice> selectedSlaveItems,
                                          out string errorMessageKey)
        {
            // The limit counts selected devices, not ports, because GetSelectedDevice adds each
            // device once. For example, 1 master and 1 slave give 2 and pass, while 2 masters and
            // 1 slave give 3 and fail with the RS-232 limit key. If either list is null, the
            // problem is logged and the method returns false with an empty key.
            bool canConnect = false;

            errorMessageKey = string.Empty;

            if (selectedMasterItems != null &&
                selectedSlaveItems != null)
            {
                int rs232ConnectingCount = selectedMasterItems.Count + selectedSlaveItems.Count;
                if (rs232ConnectingCount >= 3)
                {
                    canConnect = false;

                    errorMessageKey = "NWC_WARNING_MESSAGE_RS232_CONNECT_LIMIT";
                }
                else
                {
                    canConnect = true;
                }
            }
            else
            {
                if (selectedMasterItems == null)
                {
                    NWMessageLog.WriteErrorLogMessage(true, true, "selectedMasterItems is null", null);
                }

                if (selectedSlaveItems == null)
                {
                    NWMessageLog.WriteErrorLogMessage(true, true, "selectedSlaveItems is null", null);
                }

                canConnect = false;
            }

            return canConnect;
        }

        private bool CheckSCMConnection(List<QuickConnectionNetworkDevice> selectedMasterItems,
                                        ObservableCollection<NetworkNodeInfo> networkDevices,
                                        string fieldbusType,
                                        out string errorMessageKey)
        {
            bool canConnect = false;
            bool isModelRightLeftSideOfMainRack = false;

            errorMessageKey = string.Empty;

            if (selectedMasterItems != null && networkDevices != null)
            {
                foreach (QuickConnectionNetworkDevice selectedMaster in selectedMasterItems)
                {
                    var nwDevice = networkDevices.FirstOrDefault(s => s.DeviceId == selectedMaster.ID);
                    if (nwDevice != null && nwDevice.IsModelRightLeftSideOfMainRack)
                    {
                        isModelRightLeftSideOfMainRack = true;
                        break;
                    }
                }
                if (isModelRightLeftSideOfMainRack && selectedMasterItems.Count >= 1)
                {
                    canConnect = false;

                    if (fieldbusType == FieldbusType.DeviceNet.ToString())
                    {
                        errorMessageKey = "NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT";
                    }
                    else
                    {
                        errorMessageKey = "NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT_MODBUS";
                    }
                }
                else
                {
                    canConnect = true;
                }
            }
            else
            {
                if (selectedMasterItems == null)
                {
                    NWMessageLog.WriteErrorLogMessage(true, true, "selectedMasterItems is null", null);
                }

                if (networkDevices == null)
                {
                    NWMessageLog.WriteErrorLogMessage(true, true, "networkDevices is null", null);
                }

                canConnect = false;
            }

            return canConnect;
        }

        /// <summary>
        /// 取得被選到的設備
        /// </summary>
        private void GetSelectedDevice()
        {
            // Each port's check state is read through TreeViewItemHelper.GetIsChecked, and only
            // true counts, so null or false leave the port out. Checked ports get IsSelected set
            // to true, which is never reset here. A device is added once however many of its ports
            // are checked.
            selectedMasterItems.Clear();
            foreach (QuickConnectionNetworkDevice dev in MasterDeviceList)
            {
                foreach (QuickConnectionNetworkPort item in dev.Ports)
                {
                    bool? isChecked = TreeViewItemHelper.GetIsChecked(item);
                    if (isChecked == true)
                    {
                        item.IsSelected = true;
                        if (!selectedMasterItems.Contains(dev))
                            selectedMasterItems.Add(dev);
                    }
                }
            }
            selectedSlaveItems.Clear();
            foreach (QuickConnectionNetworkDevice dev in SlaveDeviceList)
            {
                foreach (QuickConnectionNetworkPort item in dev.Ports)
                {
                    bool? isChecked = TreeViewItemHelper.GetIsChecked(item);
                    if (isChecked == true)
                    {
                        item.IsSelected = true;
                        if (!selectedSlaveItems.Contains(dev))
                            selectedSlaveItems.Add(dev);
                    }

                }
            }
        }
        
        private void OnOpenBasicAddDevice()
        {
            //開啟增加設備的Page
            GoToAddDeviceEvent?.Invoke();
        }

        /// <summary>
        /// The delegate is copied to a local first, so a handler removed between the null test and
        /// the call cannot cause a null invocation.
        /// </summary>
        private void RaiseClosed()
        {
            EventHandler eventHandler = Closed;
            if (eventHandler != null)
                eventHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// currentFieldbus is cleared through the field, so the setter's rebuild does not run. Once
        /// both lists are emptied, the next read of MasterDeviceList or SlaveDeviceList reloads the
        /// unfiltered devices through the lazy getters.
        /// </summary>
        public void UpdateMasterAndSlaveDevices()
        {
            // 清空設備清單，並會重Load該設備的清單
            currentFieldbus = null;
            RaisePropertyChanged("CurrentFieldbus");
            masterDeviceList.Clear();
            slaveDeviceList.Clear();
            RaisePropertyChanged("MasterDeviceList");
            RaisePropertyChanged("SlaveDeviceList");
        }

        /// <summary>
        /// Both lists are emptied before refilling because GetDeviceList only appends.
        /// ConnectNWEnabled is re-raised afterwards because it depends on both counts.
        /// </summary>
        private void UpdateMasterAndSlaveDevices(string selectedFieldbus)
        {
            masterDeviceList.Clear();
            slaveDeviceList.Clear();
            MasterDeviceList = GetDeviceList(true, selectedFieldbus, ref masterDeviceList);
            SlaveDeviceList = GetDeviceList(false, selectedFieldbus, ref slaveDeviceList);
            RaisePropertyChanged("ConnectNWEnabled");
        }
        #endregion method
        /// <summary>
        /// The device and selection lists are nulled here, so reading MasterDeviceList,
        /// SlaveDeviceList or calling GetSelectedDevice afterwards would dereference null. The
        /// instance must not be used after disposal. base.OnDispose runs last.
        /// </summary>
        protected override void OnDispose()
        {
            _allFieldbus?.Clear();
            _allFieldbus = null;
            masterDeviceList.Clear();
            masterDeviceList = null;
            slaveDeviceList.Clear();
            slaveDeviceList = null;
            selectedMasterItems.Clear();
            selectedMasterItems = null;
            selectedSlaveItems.Clear();
            selectedSlaveItems = null;
            currentFieldbus = null;
            AllFieldbus.Clear();
            ProjectDevices?.ToList().Clear();
            ProjectDevices = null;
            NetworkDevices?.ToList().Clear();
            NetworkDevices = null;
            base.OnDispose();
        }
    }
}
