/*
 * Backs a device's communication-setup panel. It offers the connector interfaces that the
 * environment and device allow (COMMGR, serial port, Ethernet), keeps one child setup view model
 * for each offered interface, and drives connecting, verifying, disconnecting and auto-detection
 * through the injected IDeviceCommunication. The constructor builds the interface list and picks
 * the starting interface, and changing CurrentInterface writes to the shared setup object and
 * switches which configuration panel is visible. Connecting goes through Apply, which validates
 * the active child's data, copies it into the Modbus setup and saves it; a background thread then
 * connects and verifies, and its results are marshalled back to the UI dispatcher. The Allow and
 * Show flags are derived from IsConnected and IsAutoDetecting, so every state change re-raises
 * their notifications by hand.
 */
#region Using Directives

using Caliburn.Micro;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Connector;
using PelreLin.DranoVel.Communication.RoutingTree;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Communication.Setup.ModbusEthernet;
using PelreLin.DranoVel.Communication.UI.RoutingTree;
using PelreLin.DranoVel.Communication.UI.RoutingTree.Component;
using PelreLin.DranoVel.Communication.UI.Setup;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.Bar;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Remoting.Channels;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Margin = System.Windows.Thickness;
using ConnectorInterfaceType = PelreLin.DranoVel.ProjectFile.Latest.ConnectorInterfaceType;
using PelreLin.DranoVel.IO;
using MessageBox = System.Windows.MessageBox;
#endregion Using Directives

namespace PelreLin.DranoVel.Product.Function.Communication
{
    /// <summary>
    /// Implements ILoadStateInfo by raising LoadStateEvent around each verification, and
    /// IDisposable to detach from the device communication and dispose the child setup view models.
    /// </summary>
    public class DeviceCommunicationSetupViewModel : ViewModelBase, ILoadStateInfo, System.IDisposable
    {
        #region Structure
        /// <summary>
        /// Pairs an interface enum value with the description text shown for it; the constructor
        /// fills DisplayValue from EnumHelper.GetDescription.
        /// </summary>
        public struct ConnectorInterfaceItem
        {
            public ConnectorInterfaceType Value { get; set; }

            public string DisplayValue { get; set; }
        }
        #endregion Structure

        #region Fields

        /// <summary>
        /// Taken from deviceCommunication.Setup in the constructor, so both fields refer to the
        /// same device; the selected interface and the Modbus setup are held here.
        /// </summary>
        private readonly IDeviceCommunicationSetup deviceCommunicationSetup;
        private readonly IDeviceCommunication deviceCommunication;
        /// <summary>
        /// At most one verification runs through this field, because StartVerify aborts a thread
        /// that is still alive before starting a new one.
        /// </summary>
        private Thread verifyThread;
        private RecorderWindow recorderForm;


        private ICommand onViewLoadedCommand;
        private ICommand closeCommand;
        private ICommand recorderCommand;
        private ICommand connectCommand;
        private ICommand disconnectCommand;
        private ICommand routingSettingCommand;

        /// <summary>
        /// Backing fields for EnableAutoDetecting; both start true, and both must be true for
        /// auto-detection to be offered.
        /// </summary>
        private bool allowUserAutoDetect = true;
        private bool connectEnable = true;

        #endregion Fields

        #region Public Properties

        /// <summary>
        /// Reads and writes straight through to the shared setup object; each set also recomputes
        /// the four visibility flags, so the shown panel follows the selection, including the set
        /// made during construction.
        /// </summary>
        public ConnectorInterfaceType CurrentInterface
        {
            get { return deviceCommunicationSetup.ConnectorInterface; }
            set
            {
                deviceCommunicationSetup.ConnectorInterface = value;
                this.SetDisplayProperty(deviceCommunicationSetup.ConnectorInterface);
            }
        }

        /// <summary>
        /// Filled once in the constructor in the order COMMGR, serial port, Ethernet, with only the
        /// interfaces that passed their checks; the private setter keeps the collection fixed
        /// afterwards.
        /// </summary>
        public ObservableCollection<ConnectorInterfaceItem> SupportedInterface { get; private set; }
        
        


        /// <summary>
        /// The selector is only useful when there is a choice: with one item, no items, or before
        /// the constructor fills the list, it stays locked even while disconnected and idle.
        /// </summary>
        public bool AllowConnectorInterfaceModify
        {
            get
            {
                if (SupportedInterface == null)
                    return false;
                return AllowUserModify && SupportedInterface.Count > 1;
            }
        }

        /// <summary>
        /// Control supplied by the caller through the constructor; it is null when none is given.
        /// </summary>
        public UserControl CustomSetupView { get; private set; }

        /// <summary>
        /// These four visibility flags are plain auto-properties with no change notice of their
        /// own; SetDisplayProperty assigns them and then raises their notifications explicitly.
        /// </summary>
        public bool IsAutoDetectVisible { get; private set; }

        public bool IsEthernetConfigVisible { get; private set; }

        public bool IsSerialPortConfigVisible { get; private set; }

        public bool IsCommgrConfigVisible { get; private set; }

        /// <summary>
        /// Each child view model is created only when its interface is offered and is set to null
        /// in Dispose, so any of the three can be null.
        /// </summary>
        public EthernetSetupViewModel EthernetViewModel { get; private set; }

        public CommgrSetupViewModel CommgrViewModel { get; private set; }

        public SerialPortSetupViewModel SerialPortViewModel { get; private set; }

        /// <summary>
        /// Setting this starts or stops auto-detection through OnIsAutoDetectingChanged, and the
        /// value also feeds AllowUserModify.
        /// </summary>
        public bool IsAutoDetecting
        {
            get { return this.GetProperty(() => this.IsAutoDetecting); }
            set { this.SetProperty(() => this.IsAutoDetecting, value, this.OnIsAutoDetectingChanged); }
        }

        /// <summary>
        /// DisplayVerifyResult clears all three Show flags and then sets at most one of them, so no
        /// two are true at once.
        /// </summary>
        public bool ShowMatched
        {
            get { return this.GetProperty(() => this.ShowMatched); }
            private set { this.SetProperty(() => this.ShowMatched, value); }
        }

        public bool ShowNotFound
        {
            get { return this.GetProperty(() => this.ShowNotFound); }
            private set { this.SetProperty(() => this.ShowNotFound, value); }
        }

        public bool ShowNotMatched
        {
            get { return this.GetProperty(() => this.ShowNotMatched); }
            private set { this.SetProperty(() => this.ShowNotMatched, value); }
        }

        /// <summary>
        /// Up to four status lines. Apply fills them in order, putting each further warning into
        /// the first empty row, and ClearMessageRow resets all of them to the empty string.
        /// </summary>
        public string MessageRow1
        {
            get
            {
                return GetProperty(() => MessageRow1);
            }

            protected set
            {
                SetProperty(() => MessageRow1, value);
            }
        }

        public string MessageRow2
        {
            get
            {
                return GetProperty(() => MessageRow2);
            }

            protected set
            {
                SetProperty(() => MessageRow2, value);
            }
        }

        public string MessageRow3
        {
            get
            {
                return GetProperty(() => MessageRow3);
            }

            protected set
            {
                SetProperty(() => MessageRow3, value);
            }
        }

        public string MessageRow4
        {
            get
            {
                return GetProperty(() => MessageRow4);
            }

            protected set
            {
                SetProperty(() => MessageRow4, value);
            }
        }

        /// <summary>
        /// Read from the device communication on each get.
        /// </summary>
        public string DeviceModuleName
        {
            get { return deviceCommunication.DeviceModuleName; }
        }

        /// <summary>
        /// Bypass can only be offered when COMMGR is running, its child view model exists and a
        /// routing path has been chosen; OnRoutingSetting re-raises this property after it stores a
        /// new path.
        /// </summary>
        public bool CanEnableByPass
        {
            get
            {
                if (!deviceCommunicationSetup.IsCommgrRunning)
                {
                    return false;
                }

                if (CommgrViewModel == null)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(CommgrViewModel?.SetupData?.RoutingPath))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Mirrors the EnableBypass flag stored in the COMMGR setup data, and reads false when
        /// COMMGR is not offered.
        /// </summary>
        public bool IsByPass
        {
            get
            {
                if (CommgrViewModel == null)
                {
                    return false;
                }

                return CommgrViewModel.SetupData.EnableBypass;
            }

            // Turning bypass on only takes effect if the routing path can be turned into driver
            // settings; for example, a path whose last segment is not a number leaves EnableBypass
            // false. Turning it off just clears the flag. The setter expects CommgrViewModel to
            // exist.
            set
            {
                bool isEffective = false;
                if (value)
                {
                    isEffective = this.ApplyRoutingPathToDriver();
                }

                CommgrViewModel.SetupData.EnableBypass = value && isEffective;
                // AllowCommgrConfigModify depends on IsByPass, so it is refreshed after every
                // change.
                RaisePropertyChanged(() => AllowCommgrConfigModify);
            }
        }

        /// <summary>
        /// Not cached: each read asks the device, so bindings only update when IsConnected is
        /// raised by hand, as done after connect, disconnect and failure.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return deviceCommunication.IsConnected;
            }
        }

        public IErrorListManager ErrorListManager
        {
            get { return UIFrameworkManager.ErrorListManager; }
        }

        /// <summary>
        /// Editing is locked while a connection is open or auto-detection runs; the other Allow
        /// flags build on this one and are re-raised wherever either state changes.
        /// </summary>
        public bool AllowUserModify
        {
            get
            {
                if (IsConnected || IsAutoDetecting)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// With bypass on, the COMMGR settings come from the routing path, so they stay locked
        /// whatever the connection state.
        /// </summary>
        public bool AllowCommgrConfigModify
        {
            get
            {
                if (IsByPass)
                    return false;
                return AllowUserModify;
            }
        }

        /// <summary>
        /// Set by the child view models through SwithConnectEnable; it also raises
        /// EnableAutoDetecting because that value is derived from this flag.
        /// </summary>
        public bool ConnectEnable
        {
            get { return connectEnable; }
            set
            {
                if (connectEnable != value)
                {
                    connectEnable = value;
                    this.RaisePropertyChanged("ConnectEnable");
                    this.RaisePropertyChanged("EnableAutoDetecting");
                }
            }
        }

        public bool AllowUserAutoDetect
        {
            get { return allowUserAutoDetect; }
            set
            {
                if (value != allowUserAutoDetect)
                {
                    allowUserAutoDetect = value;
                    this.RaisePropertyChanged("EnableAutoDetecting");
                }
            }
        }

        /// <summary>
        /// Derived from both backing fields, which is why the setters of ConnectEnable and
        /// AllowUserAutoDetect raise its notification.
        /// </summary>
        public bool EnableAutoDetecting
        {
            get
            {
                return allowUserAutoDetect && connectEnable;
            }
        }

        #region Commands

        /// <summary>
        /// Each command is created on first read and cached in its field, so bindings always get
        /// the same instance.
        /// </summary>
        public ICommand OnViewLoadedCommand
        {
            get { return onViewLoadedCommand ?? (onViewLoadedCommand = DelegateCommandFactory.Create(this.OnViewLoaded)); }
        }

        /// <summary>
        /// Raised in OnAutoDetectStart after Apply and before the device starts detecting.
        /// </summary>
        public event Action OnStartAutoDetectEvent;

        public ICommand CloseCommand
        {
            get { return closeCommand ?? (closeCommand = DelegateCommandFactory.Create(this.OnClose)); }
        }

        public ICommand CloseButtonMouseRightButtonUpCommand
        {
            get { return recorderCommand ?? (recorderCommand = DelegateCommandFactory.Create(this.OnShowRecoreder)); }
        }

        /// <summary>
        /// Raised by OnClose, which Dispose also calls.
        /// </summary>
        public event Action OnCloseEvent;

        public ICommand ConnectCommand
        {
            get { return connectCommand ?? (connectCommand = DelegateCommandFactory.Create(this.OnConnectAndVerify)); }
        }

        public ICommand DisconnectCommand
        {
            get { return disconnectCommand ?? (disconnectCommand = DelegateCommandFactory.Create(this.OnDisconnect)); }
        }

        public ICommand RoutingSettingCommand
        {
            get { return routingSettingCommand ?? (routingSettingCommand = DelegateCommandFactory.Create(this.OnRoutingSetting)); }
        }

        /// <summary>
        /// Raised only for a new connection: after a matched verify that began while disconnected,
        /// or when auto-detect finishes with Matched.
        /// </summary>
        public event Action OnConnectEvent;

        /// <summary>
        /// Raised at the end of every DisconnectAndClearMessage call, including the silent
        /// disconnects after a failed verification or auto-detection.
        /// </summary>
        public event Action OnDisconnectEvent;

        public event Action<IRoutingNode> OnSetRoutingPathEvent;

        /// <summary>
        /// Raised with LoadBegin on the calling thread when verification starts, and with
        /// LoadComplete on the UI dispatcher once its result is shown.
        /// </summary>
        public event EventHandler<LoadStateEventArgs> LoadStateEvent;

        #endregion Commands

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Subscribes to the device's auto-detect and failure events, builds the interface list and
        /// the child view models, chooses the starting interface and resets the status flags. The
        /// optional flags let a caller hide COMMGR entirely or show it with its settings disabled.
        /// </summary>
        public DeviceCommunicationSetupViewModel(IDeviceCommunication deviceCommunication, UserControl customSetupView = null,
                                                 bool displayCommgrInterface = true, bool isCommgrSettingEnable = true)
        {
            CustomSetupView = customSetupView;
            this.deviceCommunication = deviceCommunication;
            deviceCommunicationSetup = deviceCommunication.Setup;
            this.deviceCommunication.AutoDetectFinished += this.DeviceCommunication_AutoDetectFinished;
            this.deviceCommunication.UnpredictedFailOccurred += this.DeviceCommunication_UnpredictedFailOccurred;

            ObservableCollection<ConnectorInterfaceItem> supportedInterface = new ObservableCollection<ConnectorInterfaceItem>();
            // Each offered interface below overwrites this value, so it ends as the last one added
            // (Ethernet over serial port over COMMGR), and stays COMMGR if none is added.
            var lastUsedInterface = ConnectorInterfaceType.COMMGR;

            // COMMGR is offered only when it is running and the caller asks for it; the serial and
            // Ethernet interfaces are skipped when the device supports only COMMGR.
            if (deviceCommunicationSetup.IsCommgrRunning && displayCommgrInterface)
            {
                supportedInterface.Add(new ConnectorInterfaceItem
                {
                    Value = ConnectorInterfaceType.COMMGR,
                    DisplayValue = EnumHelper.GetDescription(ConnectorInterfaceType.COMMGR)
                });

                CommgrViewModel = new CommgrSetupViewModel(deviceCommunicationSetup.CommgrSetup);
                CommgrViewModel.SetIsCOMMGRSettingEnable(isCommgrSettingEnable);
                // Each child view model reports whether its data allows connecting, and
                // SwithConnectEnable turns that into ConnectEnable.
                CommgrViewModel.enableConnect += SwithConnectEnable;
                lastUsedInterface = ConnectorInterfaceType.COMMGR;
            }

            if (deviceCommunicationSetup.Spec.HasSerialPort && !deviceCommunication.OnlyCommgrSupported)
            {
                supportedInterface.Add(new ConnectorInterfaceItem
                {
                    Value = ConnectorInterfaceType.SERIAL_PORT,
                    DisplayValue = EnumHelper.GetDescription(ConnectorInterfaceType.SERIAL_PORT)
                });

                SerialPortViewModel = new SerialPortSetupViewModel(deviceCommunicationSetup.SerialPortSetup);
                SerialPortViewModel.enableConnect += SwithConnectEnable;
                lastUsedInterface = ConnectorInterfaceType.SERIAL_PORT;
            }

            if (deviceCommunicationSetup.Spec.HasEthernetPort && !deviceCommunication.OnlyCommgrSupported)
            {
                supportedInterface.Add(new ConnectorInterfaceItem
                {
                    Value = ConnectorInterfaceType.ETHERNET,
                    DisplayValue = EnumHelper.GetDescription(ConnectorInterfaceType.ETHERNET)
                });

                //以第三方驱动程序连接后，在未开启bypass的情况下连接设备，
                //EthernetViewModel会被创建用于记录上次在以太网模式下连接的信息。
                EthernetViewModel = new EthernetSetupViewModel(deviceCommunicationSetup.EthernetSetup);
                EthernetViewModel.EnableConnect += SwithConnectEnable;
                lastUsedInterface = ConnectorInterfaceType.ETHERNET;
            }

            this.SupportedInterface = supportedInterface;

            // Picks the starting interface. Example: COMMGR running plus a serial port and no
            // Ethernet gives the list COMMGR, serial, with lastUsedInterface serial; a saved
            // COMMGR choice that the setup still supports wins, otherwise serial is used. If the
            // saved value is not in the list and lastUsedInterface is unsupported,
            // CurrentInterface is never set, so the setup keeps its value and all four panels stay
            // hidden.
            if (this.SupportedInterface.Count(item => item.Value.Equals(deviceCommunicationSetup.LastSavedConnectorInterface)) > 0)
            {
                if (deviceCommunicationSetup.IsConnectorInterfaceSupported(deviceCommunicationSetup.LastSavedConnectorInterface))
                {
                    this.CurrentInterface = deviceCommunicationSetup.LastSavedConnectorInterface;
                }
                else
                {
                    this.CurrentInterface = lastUsedInterface;
                }
            }
            else
            {
                if (deviceCommunicationSetup.IsConnectorInterfaceSupported(lastUsedInterface))
                {
                    this.CurrentInterface = lastUsedInterface;
                }
            }

            // Starts in the not-found state with no match shown, then refreshes every derived flag
            // so bindings pick up the new values.
            ShowNotFound = true;
            ShowNotMatched = false;
            ShowMatched = false;
            this.IsAutoDetecting = false;
            this.RaisePropertyChanged(() => this.IsAutoDetecting);
            this.RaisePropertyChanged(() => this.IsConnected);
            this.RaisePropertyChanged(() => this.AllowUserModify);
            this.RaisePropertyChanged(() => this.AllowConnectorInterfaceModify);
            this.RaisePropertyChanged(() => this.AllowCommgrConfigModify);

            // When the device is already connected as the panel opens, its last verification
            // result replaces the default not-found display.
            if (IsConnected)
            {
                ClearMessageRow();
                this.DisplayVerifyResult(deviceCommunication.LastVerifyResult);
            }
        }
        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Resets all four visibility flags and turns on the panel for the given type; the serial
        /// port is the only interface that also shows the auto-detect control, and any other value
        /// leaves everything hidden.
        /// </summary>
        private void SetDisplayProperty(ConnectorInterfaceType interfaceType)
        {
            IsEthernetConfigVisible = false;
            IsSerialPortConfigVisible = false;
            IsCommgrConfigVisible = false;
            IsAutoDetectVisible = false;
            switch (interfaceType)
            {
                case ConnectorInterfaceType.ETHERNET:
                    IsEthernetConfigVisible = true;
                    break;

                case ConnectorInterfaceType.SERIAL_PORT:
                    IsSerialPortConfigVisible = true;
                    IsAutoDetectVisible = true;
                    break;

                case ConnectorInterfaceType.COMMGR:
                    IsCommgrConfigVisible = true;
                    break;
            }

            RaisingConfigVisibelProperties();
        }

        private void SwithConnectEnable(bool isEnable)
        {
            ConnectEnable = isEnable;
        }

        /// <summary>
        /// Needed because the visibility properties raise no notifications when they are assigned.
        /// </summary>
        private void RaisingConfigVisibelProperties()
        {
            RaisePropertyChanged(() => this.IsAutoDetectVisible);
            RaisePropertyChanged(() => this.IsEthernetConfigVisible);
            RaisePropertyChanged(() => this.IsSerialPortConfigVisible);
            RaisePropertyChanged(() => this.IsCommgrConfigVisible);
        }

        /// <summary>
        /// Converts the backslash-separated COMMGR routing path into a driver name, a station
        /// number and, for Ethernet drivers, an address. Example: A\EIP\H\3 gives station 3 from
        /// the last segment and driver A; if A is an Ethernet driver, parts[1] is EIP, so
        /// CompleteIP becomes H:502, while A\H\3 would take parts[1] instead. Returns false and
        /// changes nothing when the last segment is not an integer.
        /// </summary>
        private bool ApplyRoutingPathToDriver()
        {
            int lastStationNumber;

            string[] parts = ParseRoutingPath(CommgrViewModel.SetupData.RoutingPath);

            if (!int.TryParse(parts.Last(), out lastStationNumber))
            {
                return false;
            }

            string driverName = parts.First();

            if (deviceCommunicationSetup.CommgrHelper.IsEthernetDriver(driverName))
            {
                var completeIP = parts[1].Equals("EIP") ? parts[2] + ":502" : parts[1] + ":502";
                CommgrViewModel.SetupData.CompleteIP = completeIP;
            }

            CommgrViewModel.SetupData.DriverName = driverName;
            CommgrViewModel.SetupData.StationNumber = lastStationNumber;

            return true;
        }

        /// <summary>
        /// Splits on backslashes and returns null for a null or empty path; OnRoutingSetting counts
        /// a null result as zero segments.
        /// </summary>
        private string[] ParseRoutingPath(string routPath)
        {
            string[] parts = null;
            if (!string.IsNullOrEmpty(routPath))
            {
                parts = routPath.Split('\\');
            }
            return parts;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Called by the IsAutoDetecting setter when its value changes.
        /// </summary>
        public void OnIsAutoDetectingChanged()
        {
            if (IsAutoDetecting)
                this.OnAutoDetectStart();
            else
                this.OnAutoDetectStop();
        }

        /// <summary>
        /// 错误列表添加错误
        /// </summary>
        /// <param name="errorMessage"></param>
        public void ShowErrorMessage(string errorMessage)
        {
            // Adds the message to the DranoVel error list and brings that list into view.
            this.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.DranoVel,
                                                            ErrorListItemType.Error,
                                                            errorMessage,
                                                            UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting"),
                                                            deviceCommunication.CustomDeviceName));
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.DranoVel);
        }

        /// <summary>
        /// Same as ShowErrorMessage but with Warning severity; Apply uses it when the chosen COM
        /// port is already held by another connection.
        /// </summary>
        public void ShowWarningMessage(string warningMessage)
        {
            this.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.DranoVel,
                                                            ErrorListItemType.Warning,
                                                            warningMessage,
                                                            UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting"),
                                                            deviceCommunication.CustomDeviceName));
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.DranoVel);
        }

        /// <summary>
        /// Info-level form of the same error-list entry, also brought into view in the DranoVel
        /// layout.
        /// </summary>
        public void ShowInfoMessage(string infoMessage)
        {
            this.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.DranoVel,
                                                            ErrorListItemType.Info,
                                                            infoMessage,
                                                            UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting"),
                                                            deviceCommunication.CustomDeviceName));
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.DranoVel);
        }

        private void OnViewLoaded()
        {
            
        }

        /// <summary>
        /// Apply runs first so detection uses the current settings, and its result is not checked.
        /// The display resets to not-found before detection starts; since IsAutoDetecting is
        /// already true, the Allow flags now read false and are re-raised.
        /// </summary>
        private void OnAutoDetectStart()
        {
            this.Apply();

            DisplayVerifyResult(VerifyDeviceResultType.NotFound);

            OnStartAutoDetectEvent?.Invoke();

            deviceCommunication.StartAutoDetect();

            this.RaisePropertyChanged(() => this.AllowUserModify);
            this.RaisePropertyChanged(() => this.AllowCommgrConfigModify);
            this.RaisePropertyChanged(() => this.AllowConnectorInterfaceModify);
        }

        /// <summary>
        /// Stops detection on the device and re-raises the Allow flags, which can turn true again
        /// now that IsAutoDetecting is false.
        /// </summary>
        private void OnAutoDetectStop()
        {
            deviceCommunication.StopAutoDetect();
            this.RaisePropertyChanged(() => this.AllowUserModify);
            this.RaisePropertyChanged(() => this.AllowCommgrConfigModify);
            this.RaisePropertyChanged(() => this.AllowConnectorInterfaceModify);
        }

        /// <summary>
        /// Runs connect-and-verify on a new thread so the UI stays responsive; onVerifyFinish
        /// receives the result on that worker thread after the UI has shown it.
        /// </summary>
        private void StartVerify(Action<VerifyDeviceResultType> onVerifyFinish)
        {
            // Abort ends an earlier verification that is still running, so only the newest thread
            // reports a result.
            if (verifyThread != null && verifyThread.IsAlive)
            {
                verifyThread.Abort();
                verifyThread = null;
            }

            LoadStateEvent?.Invoke(this, new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading"));

            verifyThread = new Thread(() =>
            {
                // Stays NotFound when the device cannot connect, or when the Modbus link is down
                // on an interface other than Ethernet.
                var result = VerifyDeviceResultType.NotFound;

                if (deviceCommunication.CanConnect)
                {
                    if (!this.IsConnected)
                    {
                        // 如果使用USB是以太网连接的话，由于USB连接先创建了连接
                        // 这边的再创建连接会报错为[警告 :已占用][原因 :该连接埠正被使用中]
                        // 所以再这进行了处理
                        if (deviceCommunication.Setup.ConnectorInterface == ConnectorInterfaceType.SERIAL_PORT)
                        {
                            // When IsComPortConnected reports true, no second Connect is made, and
                            // the verification below relies on the link that is already open.
                            var portName = deviceCommunication.Setup.SerialPortSetup.IsComPortConnected(this.SerialPortViewModel.SetupData.PortName);
                            if (!portName)
                            {
                                this.deviceCommunication.Connect();
                            }
                        }
                        else
                        {
                            this.deviceCommunication.Connect();
                        }
                    }

                    // Verification runs when the Modbus link is up, and for Ethernet even when it
                    // is not, leaving the outcome to VerifyConnectedDevice.
                    if (deviceCommunication.Setup.ModbusComm.IsConnected)
                    {
                        result = deviceCommunication.VerifyConnectedDevice();
                    }
                    else if (deviceCommunication.Setup.ConnectorInterface.Equals(ConnectorInterfaceType.ETHERNET))
                    {
                        result = deviceCommunication.VerifyConnectedDevice();
                    }
                }

                // Dispatcher.Invoke is synchronous, so the result is on screen and LoadComplete
                // has been raised before onVerifyFinish is called.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    DisplayVerifyResult(result);
                    LoadStateEvent?.Invoke(this, new LoadStateEventArgs(LoadState.LoadComplete, "BOP_Loading"));
                });

                onVerifyFinish?.Invoke(result);
            });

            verifyThread.Start();
        }

        /// <summary>
        /// Virtual so a derived view model can change how results are shown. Only MessageRow1 is
        /// written here, so rows 2 to 4 keep any earlier text, and a result outside the three cases
        /// leaves all Show flags false.
        /// </summary>
        protected virtual void DisplayVerifyResult(VerifyDeviceResultType result)
        {
            ShowNotFound = false;
            ShowNotMatched = false;
            ShowMatched = false;

            switch (result)
            {
                case VerifyDeviceResultType.NotFound:
                    ShowNotFound = true;
                    MessageRow1 = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND");
                    break;

                case VerifyDeviceResultType.NotMatched:
                    ShowNotMatched = true;
                    MessageRow1 = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED");
                    break;

                case VerifyDeviceResultType.Matched:
                    ShowMatched = true;
                    MessageRow1 = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_MATCHED");
                    break;
            }
        }

        /// <summary>
        /// Sets the rows to empty strings rather than null, because Apply compares MessageRow1 and
        /// MessageRow2 with string.Empty.
        /// </summary>
        private void ClearMessageRow()
        {
            MessageRow1 = "";
            MessageRow2 = "";
            MessageRow3 = "";
            MessageRow4 = "";
        }

        private void OnClose()
        {
            OnCloseEvent?.Invoke();
        }

        private void OnShowRecoreder()
        {
        }

        /// <summary>
        /// Connect button handler: validates and saves the settings, then verifies on a background
        /// thread. needInvokeConnect is captured before anything changes, so OnConnectEvent fires
        /// only for a connection that this call opened.
        /// </summary>
        private void OnConnectAndVerify()
        {
            bool needInvokeConnect = !IsConnected;

            // Invalid settings stop here; Apply has already written its warnings, and the status
            // is set to not-found.
            if (!this.Apply())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    DisplayVerifyResult(VerifyDeviceResultType.NotFound);
                });
                return;
            }
            StartVerify((result) =>
            {
                // Runs on the worker thread, so all UI work goes through the dispatcher, and its
                // bool result says whether the device matched.
                var isConnectedSucc = Application.Current.Dispatcher.Invoke(() =>
                 {
                     // Any result other than Matched disconnects without the device's own
                     // disconnect event and keeps the message rows, so the not-found or
                     // not-matched text stays visible.
                     if (result != VerifyDeviceResultType.Matched)
                     {
                         //失败 - 那么就断开连接
                         DisconnectAndClearMessage(false, false);
                         return false;
                     }
                     this.RaisePropertyChanged("IsConnected");
                     this.RaisePropertyChanged("AllowUserModify");
                     this.RaisePropertyChanged("AllowCommgrConfigModify");
                     this.RaisePropertyChanged("AllowConnectorInterfaceModify");
                     //成功 - 刷新 - 如果需要的话
                     IoC.Get<IBarManager>()?.Refresh();
                     return true;
                 });

                // When this point is reached, OnConnectEvent is raised on the worker thread after
                // the UI has been updated.
                if (!isConnectedSucc)
                    return;

                if (needInvokeConnect)
                {
                    OnConnectEvent?.Invoke();
                }
            });
        }

        /// <summary>
        /// User-initiated disconnect: shows not-found, disconnects through the normal path and
        /// clears the message rows.
        /// </summary>
        private void OnDisconnect()
        {
            DisplayVerifyResult(VerifyDeviceResultType.NotFound);
            DisconnectAndClearMessage(true);
            //断开 - 刷新
            IoC.Get<IBarManager>()?.Refresh();
        }

        /// <summary>
        /// isUserModify chooses between the device's normal Disconnect and DisconnectWithoutEvent,
        /// which needs deviceCommunication to be a DeviceCommunicationBase. The Allow flags are
        /// re-raised because IsConnected may have changed, and OnDisconnectEvent is raised in every
        /// case, even when deviceCommunication is null.
        /// </summary>
        private void DisconnectAndClearMessage(bool clearMessageRow, bool isUserModify = true)
        {
            if (deviceCommunication != null)
            {
                if (isUserModify)
                {
                    deviceCommunication.Disconnect();
                }
                else
                {
                    (deviceCommunication as DeviceCommunicationBase).DisconnectWithoutEvent();
                }

                this.RaisePropertyChanged("IsConnected");
                this.RaisePropertyChanged("AllowUserModify");
                this.RaisePropertyChanged("AllowCommgrConfigModify");
                this.RaisePropertyChanged("AllowConnectorInterfaceModify");

                if (clearMessageRow)
                {
                    ClearMessageRow();
                }
            }

            OnDisconnectEvent?.Invoke();
        }

        /// <summary>
        /// Validates the active interface's child data; on success it copies that data into the
        /// matching Modbus setup, then applies and saves it. Returns false without touching the
        /// Modbus setup when the child view model is missing, its data is invalid, or the chosen
        /// serial port is held by another connection.
        /// </summary>
        public bool Apply()
        {
            IModbusSetup modbusSetup = deviceCommunicationSetup.ModbusSetup;
            switch (this.CurrentInterface)
            {
                // For invalid COMMGR data the rows are cleared and a general error is logged, then
                // each specific warning goes to the error list and into the next free row.
                // Example: driver and IP warnings without a station warning put the driver text in
                // row 1 and the IP text in row 2.
                case ConnectorInterfaceType.COMMGR:
                    {
                        if (this.CommgrViewModel == null)
                        {
                            return false;
                        }

                        if (!this.CommgrViewModel.IsSetupDataValid())
                        {
                            ClearMessageRow();
                            ShowErrorMessage(UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING"));
                            if (this.CommgrViewModel.HasDriverNameWarning)
                            {
                                var id = UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_INVALID_DRIVER_ID");
                                ShowErrorMessage(id);
                                MessageRow1 = id;
                            }
                            if (this.CommgrViewModel.HasStationNumberWarning)
                            {
                                var id = UIFrameworkManager.LanguageManager.GetString("COM_STATION_NUMBER_WARNING");
                                ShowErrorMessage(id);
                                if (MessageRow1.Equals(string.Empty))
                                {
                                    MessageRow1 = id;
                                }
                                else
                                {
                                    MessageRow2 = id;
                                }
                            }
                            if (this.CommgrViewModel.HasCompleteIPWarning)
                            {
                                var id = UIFrameworkManager.LanguageManager.GetString("COM_DRIVER_OR_NETWROK_ADAPTER_FAIL");
                                ShowErrorMessage(id);
                                if (MessageRow1.Equals(string.Empty))
                                {
                                    MessageRow1 = id;
                                }
                                else if (MessageRow2.Equals(string.Empty))
                                {
                                    MessageRow2 = id;
                                }
                                else
                                {
                                    MessageRow3 = id;
                                }
                            }
                            // When bypass is off and the COMMGR settings are disabled, an
                            // information message box is shown as well.
                            if (!IsByPass && !this.CommgrViewModel.IsCOMMGRSettingEnable)
                            {
                                var str = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                                var content = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_ROUTING_MSG_SET_PATH_CHECK_ENABLE");
                                MessageBoxService.Show(content, str, null, MessageBoxButton.OK, MessageBoxImage.Asterisk, ButtonType.None);
                            }

                            return false;
                        }

                        (modbusSetup as IModbusCommgrSetup).SetupData = this.CommgrViewModel.SetupData;
                    }
                    break;
                // This branch does not clear the rows first, so text left in MessageRow1 pushes
                // the station warning to row 2.
                case ConnectorInterfaceType.ETHERNET:
                    {
                        if (this.EthernetViewModel == null)
                        {
                            return false;
                        }

                        if (!this.EthernetViewModel.IsSetupDataValid())
                        {
                            ShowErrorMessage(UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING"));
                            if (this.EthernetViewModel.HasStationNumberWarning)
                            {
                                var id = UIFrameworkManager.LanguageManager.GetString("COM_STATION_NUMBER_WARNING");
                                ShowErrorMessage(id);
                                if (string.IsNullOrEmpty(MessageRow1))
                                {
                                    MessageRow1 = id;
                                }
                                else
                                {
                                    MessageRow2 = id;
                                }
                            }

                            return false;
                        }

                        (modbusSetup as IModbusEthernetSetup).SetupData = this.EthernetViewModel.SetupData;
                    }
                    break;

                // The serial branch clears the rows and fills them the same way as COMMGR, with
                // the port-name warning taking row 1.
                case ConnectorInterfaceType.SERIAL_PORT:
                    {
                        if (this.SerialPortViewModel == null)
                        {
                            return (false);
                        }

                        if (!this.SerialPortViewModel.IsSetupDataValid())
                        {
                            ClearMessageRow();
                            ShowErrorMessage(UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING"));
                            if (this.SerialPortViewModel.HasPortNameWarning)
                            {
                                var id = UIFrameworkManager.LanguageManager.GetString("COM_COM_PORT_WARNING");
                                ShowErrorMessage(id);
                                MessageRow1 = id;
                            }
                            if (this.SerialPortViewModel.HasStationNumberWarning)
                            {
                                var id = UIFrameworkManager.LanguageManager.GetString("COM_STATION_NUMBER_WARNING");
                                ShowErrorMessage(id);
                                if (MessageRow1.Equals(string.Empty))
                                {
                                    MessageRow1 = id;
                                }
                                else
                                {
                                    MessageRow2 = id;
                                }
                            }

                            return false;
                        }
                        // A port that is already open is refused unless isSelfUsingComPort finds
                        // this device's own connection on it; the warning row shows the text, a
                        // colon and the port name.
                        IModbusSerialPortSetup modbus = modbusSetup as IModbusSerialPortSetup;
                        if (modbus.IsComPortConnected(this.SerialPortViewModel.SetupData.PortName)
                            && !isSelfUsingComPort(modbus, this.SerialPortViewModel.SetupData.PortName))
                        {
                            ClearMessageRow();
                            var id = UIFrameworkManager.LanguageManager.GetString("COM_COM_PORT_CONNECTED_WARNING") + ":" +
                                     this.SerialPortViewModel.SetupData.PortName;
                            ShowWarningMessage(id);
                            MessageRow1 = id;
                            return false;
                        }
                        modbus.SetupData = this.SerialPortViewModel.SetupData;
                    }
                    break;
            }

            // Save runs even when Apply returns false; the caller only sees Apply's result.
            bool result = modbusSetup.Apply();
            modbusSetup.Save();

            return result;
        }

        /// <summary>
        /// Opens the routing tree in a modal, fixed-size window so the user can pick a COMMGR
        /// routing path. Any exception thrown inside the try block is shown as a warning and
        /// logged.
        /// </summary>
        private void OnRoutingSetting()
        {
            try
            {
                RoutingTreeView routingTreeView = new RoutingTreeView();

                var win =
                    WindowService.CreateWindow(UIFrameworkManager.LanguageManager.GetString("COM_ROUTINGSETTING"), routingTreeView);
                // The size is fixed at 525 by 380, with the maximum size equal to it and resizing
                // turned off.
                win.Height = 380;
                win.Width = 525;
                win.MaxHeight = 380;
                win.MaxWidth = 525;

                //不允许改变大小
                win.ResizeMode = ResizeMode.NoResize;
                // Escape closes the window and is marked as handled.
                win.KeyDown += (s, e) =>
                {
                    if (e.Key == Key.Escape)
                    {
                        e.Handled = true;
                        win.Close();
                    }
                };

                // The path-picking logic is attached only when the view's DataContext is a
                // RoutingTreeViewModel; otherwise the window opens without it.
                if (routingTreeView.DataContext is RoutingTreeViewModel)
                {
                    RoutingTreeViewModel routingTreeViewModel = routingTreeView.DataContext as RoutingTreeViewModel;
                    var path = CommgrViewModel.SetupData.RoutingPath;
                    if (!string.IsNullOrEmpty(path))
                    {
                        // Reopens the tree at the path already stored, if there is one.
                        routingTreeViewModel.ReloadDataWithPath(path);
                    }
                    routingTreeViewModel.Mode = RoutingTreeScanMode.DisplayCommgrPath;

                    // Runs when the user picks a node. Each rejected choice shows a warning and
                    // leaves the window open; only an accepted path closes it.
                    routingTreeViewModel.OnGetDeviceInfoEvent += (viewModel, routingNode) =>
                    {
                        if (string.IsNullOrEmpty(routingNode.RoutingPath))
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_SETUP_ROUTING_PATH_NOT_SELECTED_WARNING"),
                                                   UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
                                                   "",
                                                   MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.None);
                            return;
                        }

                        // 检查是否是功能卡，如果是功能卡则提示无法上线
                        if (DdfManager.IsType(routingNode.ProductCode, HWProductFunction.Comm_Card))
                        {
                            MessageBoxService.Show(
                                UIFrameworkManager.LanguageManager.GetString(
                                    "COM_SETUP_ROUTNG_UPLOAD_DEVICE_NOT_SUPPORT_FUNCTIONCARD"),
                                UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
                                "",
                                MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.None);

                            return;
                        }
                        // Module-type products are rejected in the same way as communication
                        // cards.
                        if (DdfManager.IsType(routingNode.ProductCode, ProductNodeType.Module))
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_SETUP_ROUTNG_UPLOAD_DEVICE_NOT_SUPPORT_MODULE"),
                                                   UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
                                                   "",
                                                   MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.None);

                            return;
                        }

                        // 检查routing path是否合法
                        string[] pathSegments = ParseRoutingPath(routingNode.RoutingPath);

                        // A path needs at least two segments: a lone driver name gives one segment
                        // and a null path counts as zero, and both are rejected.
                        if ((pathSegments?.Count() ?? 0) <= 1)
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_PLEASE_SELECT_DEVICE"),
                                                   UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
                                                   "",
                                                   MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.None);
                            return;
                        }

                        LogService.Info("Communication Set Routing Path:" + routingNode.RoutingPath);

                        // The node is stored both as RoutingInfo (null if it is not a RoutingNode)
                        // and as its path string.
                        CommgrViewModel.SetupData.RoutingInfo = routingNode as RoutingNode;
                        CommgrViewModel.SetupData.RoutingPath = routingNode.RoutingPath;

                        OnSetRoutingPathEvent?.Invoke(routingNode);

                        // With bypass already on, the driver fields are rebuilt from the new path;
                        // the return value is ignored here.
                        if (CommgrViewModel.SetupData.EnableBypass)
                        {
                            ApplyRoutingPathToDriver();
                        }

                        // A path is now set, so bypass may become available.
                        this.RaisePropertyChanged(() => this.CanEnableByPass);

                        win.Close();
                    };
                    // Disposing on Closing covers accepting a path as well as closing through
                    // Escape or the title bar.
                    win.Closing += (s, e) =>
                    {
                        // while closing routingtreeview, dispose routingtreeviewmodel
                        routingTreeViewModel.Dispose();
                        routingTreeView = null;
                    };
                }

                // Blocks until the window closes.
                win.ShowDialog();
            }
            catch (Exception ex)
            {
                var warnMessage = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_ROUTING_TREE_INIT_FAILED");
                MessageBoxService.Show(warnMessage,
                                       UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"),
                                       "",
                                       MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.None);
                LogService.Error(warnMessage + "\n" + ex.Message);
            }
        }

        /// <summary>
        /// Handler for the device's AutoDetectFinished: shows the result and clears
        /// IsAutoDetecting. A match refreshes the connection flags and raises OnConnectEvent; any
        /// other result disconnects silently and keeps the message rows.
        /// </summary>
        private void DeviceCommunication_AutoDetectFinished(VerifyDeviceResultType result)
        {
            DisplayVerifyResult(result);

            // Clearing the flag goes through the setter's change callback, which stops detection
            // and re-raises the Allow flags.
            IsAutoDetecting = false;
            if (result == VerifyDeviceResultType.Matched)
            {
                this.RaisePropertyChanged(() => this.IsConnected);
                this.RaisePropertyChanged(() => this.AllowUserModify);
                this.RaisePropertyChanged(() => this.AllowConnectorInterfaceModify);

                OnConnectEvent?.Invoke();
            }
            else
            {
                DisconnectAndClearMessage(false, false);
            }
        }

        /// <summary>
        /// Handler for an unexpected communication failure: clears the rows, shows the device's
        /// last verification result and refreshes the connection-dependent flags.
        /// </summary>
        private void DeviceCommunication_UnpredictedFailOccurred(IDeviceCommunication communication)
        {
            ClearMessageRow();
            this.DisplayVerifyResult(communication.LastVerifyResult);

            this.RaisePropertyChanged(() => this.IsConnected);
            this.RaisePropertyChanged(() => this.AllowUserModify);
            this.RaisePropertyChanged(() => this.AllowCommgrConfigModify);
            this.RaisePropertyChanged(() => this.AllowConnectorInterfaceModify);
        }

        /// <summary>
        /// True only when this device's Modbus link is up on a UART connector whose port equals
        /// portName and the device records that it opened the serial port itself; if any step
        /// fails, the result is false.
        /// </summary>
        private bool isSelfUsingComPort(IModbusSerialPortSetup serialPortSetup, string portName)
        {
            bool isSelfUsedcomport = false;

            if (serialPortSetup.ModbusComm != null)
            {
                if (serialPortSetup.ModbusComm.IsConnected)
                {
                    var cn = serialPortSetup.ModbusComm.Connector as UartConnector;
                    if (cn != null)
                    {
                        if (cn.ComPort.Equals(portName))
                        {
                            // 本身开启的通道s
                            if ((deviceCommunication as DeviceCommunicationBase).isSerialPortSelfConnected)
                            {
                                isSelfUsedcomport = true;
                            }
                        }
                    }
                }
            }

            return isSelfUsedcomport;
        }

        #endregion Private Methods

        #region disposeMethod

        /// <summary>
        /// Guards Dispose so the teardown runs once; later calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Detaches from the device communication and the child view models, disposes the children
        /// and sets them to null, then raises OnCloseEvent through OnClose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                deviceCommunication.AutoDetectFinished -= this.DeviceCommunication_AutoDetectFinished;
                deviceCommunication.UnpredictedFailOccurred -= this.DeviceCommunication_UnpredictedFailOccurred;

                if (this.CommgrViewModel != null)
                {
                    CommgrViewModel.enableConnect -= SwithConnectEnable;
                    this.CommgrViewModel.Dispose();
                    this.CommgrViewModel = null;
                }
                if (this.SerialPortViewModel != null)
                {
                    SerialPortViewModel.enableConnect -= SwithConnectEnable;
                    this.SerialPortViewModel.Dispose();
                    this.SerialPortViewModel = null;
                }
                if (this.EthernetViewModel != null)
                {
                    EthernetViewModel.EnableConnect -= SwithConnectEnable;
                    this.EthernetViewModel.Dispose();
                    this.EthernetViewModel = null;
                }

                OnClose();
                disposedValue = true;
            }
        }

 
        /// <summary>
        /// Public entry of the dispose pattern; SuppressFinalize tells the runtime that
        /// finalization is not needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion disposeMethod
    }
}
