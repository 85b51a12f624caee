/*
 * Runs Modbus communication for a Tc device. It scans serial ports to find the device, verifies
 * the connected device by reading identification registers, reads run and error state from a
 * status register and writes run/stop commands. It also acts as a tree tool node that opens a
 * modal settings window, and it can swap in new serial settings and reconnect. Status reads feed a
 * cached LED value and status, which raise ValueChange and LEDStatusChange when they differ.
 * Auto-detection and reconnection both go through VerifyConnectedDevice, which stores its outcome
 * in LastVerifyResult.
 */
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Setup.Modbus;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.Communication.Spec;
using PelreLin.DranoVel.Tc;
using PelreLin.DranoVel.Tc.Function.Communication;
using PelreLin.DranoVel.Tc.Product;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Tc.Function
{
    public class TcCommunication : DeviceCommunicationBase, ITcCommunication, IToolNode
    {
        public event Action CommgrConnected;
        public event Action CommgrDisconnected;
        public event Action<LEDStatus> LEDStatusChange;
        public event Action<ErrorStatus> ErrorStatusChange;
        public event Action<short?> ValueChange;

        public const string ERROR_TITLE_NAME = "[TcCommunication]";
        public const string NODE_NAME = "TCCommunication";

        public override bool OnlyCommgrSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Built from the description: the first two characters of ProdCode are dropped and
        /// ProdClassCode is put in front, so class "12" and code "AB34" give "1234". ProdCode needs
        /// at least two characters for Remove(0, 2) to succeed; without a resource or description
        /// the result is empty.
        /// </summary>
        protected override string QIPProductCode
        {
            get
            {
                string prodCode = string.Empty;
                if (resource != null && resource.DeviceDescription != null)
                {
                    string id = resource.DeviceDescription.Product.ProdCode.Remove(0, 2);
                    prodCode = resource.DeviceDescription.Product.ProdClassCode + id;
                }

                return prodCode;
            }
        }

        public override string DeviceModuleName
        {
            get
            {
                if ((resource != null) && (resource?.DeviceDescription != null))
                {
                    return resource.DeviceDescription.Product.ProdType;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Supplies the device description, device ID and device type used for product codes,
        /// scanning, tree node names and device matching.
        /// </summary>
        private readonly ITcCommunicationResource resource;
        /// <summary>
        /// Register read by ReadDeviceStatus; its bit with mask 0x1 means run and the bit with mask
        /// 0x2 means error.
        /// </summary>
        private const int LED_STATUS_ADDRESS = 0x102E;

        /// <summary>
        /// Register written by SetRunStopCommand with the numeric value of a ProgramStatus.
        /// </summary>
        private const int PROGRAMMING_RUNSTOP_ADDRESS = 0x1068;

        /// <summary>
        /// Use spec to construct this class.
        /// This class is wrapped by spec and communication.
        /// </summary>
        /// <param name="tcCommResource"></param>
        /// <param name="commSpec"></param>
        public TcCommunication(ITcCommunicationResource tcCommResource, ITcCommunicationSpec commSpec) : base(commSpec)
        {
            resource = tcCommResource;
        }

        public override void StartAutoDetect()
        {
            AutoDetect();
        }

        #region IToolNode: the device keeps its communication among its tool nodes
        public string Name { get; protected set; }
        public bool Enable => true;
        public object PasswordWindows => null;
        public bool IsOnline => IsConnected;
        public bool HasToBeRetainData => false;
        public DownloadItem DownloadItem => null;
        public UploadItem UploadItem => null;
        public PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindReplace FindReplace => null;
        // The device saves and loads the communication part of its project structure through this node.
        public object GetLatestProjectStructure() => Setup.GetLatestProjectCommunication();
        public void LoadProjectStructure(PelreLin.DranoVel.ProjectFile.Latest.Project_Device projectDevice) { if (projectDevice?.Communication != null) Setup.Load(projectDevice.Communication); }
        public void DownloadToDevice(object information) { }
        public void UploadFromDevice(object information) { }
        public void StartDownloadToDevice(object information) { }
        public void StopDownloadToDevice(object information) { }
        public void StartUploadFromDevice(object information) { }
        public void StopUploadFromDevice(object information) { }
        public System.Windows.FrameworkElement GetView() => null;
        public void CleanBeforeRemoveToolNode() { }
        #endregion

        /// <summary>
        /// Created on the first AutoDetect and reused afterwards, so its OnScanFinished handler is
        /// attached only once.
        /// </summary>
        private ISerialPortScan serialPortScanner;

        private DeviceCommunicationSetupView deviceCommunicationSetupView;

        private void AutoDetect()
        {
            // The scanner gets the device class code as a number; if ProdClassCode does not parse
            // as an integer, no scanner is created here.
            if (serialPortScanner == null)
            {
                int id = 0;
                if (Int32.TryParse(resource.DeviceDescription.Product.ProdClassCode, out id))
                {
                    serialPortScanner = new SerialPortScanConnected(id, Setup.SerialPortSetup);
                    serialPortScanner.OnScanFinished += SerialPortScanner_OnScanFinished;
                }
            }

            // Each call starts a new scan with the current serial setup data; the outcome arrives
            // through SerialPortScanner_OnScanFinished.
            serialPortScanner.StartScan(Setup.SerialPortSetup.SetupData);
        }

        /// <summary>
        /// Ends an auto-detect run. On success it connects if not already connected, refreshes
        /// LastVerifyResult and reports Matched. On failure it shows a cable message only for the
        /// UnPlug error and reports NotFound.
        /// </summary>
        private void SerialPortScanner_OnScanFinished(bool isSuccess, SerialPortScanErrors scanErr, DeviceInformation deviceInfo)
        {
            if (isSuccess)
            {
                if (!IsConnected)
                {
                    Connect();
                }

                VerifyConnectedDevice();
                OnFinishAutoDetect(VerifyDeviceResultType.Matched);
            }
            else
            {
                if (scanErr == SerialPortScanErrors.UnPlug)
                {
                    MessageBoxService.Show(
                        deviceInfo.CommunicationSetupData.PortName + ", " + UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_COMMUNICATION_CABLE_BROKEN_ERROR"),
                        UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"),
                        string.Empty,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error
                        );
                }

                OnFinishAutoDetect(VerifyDeviceResultType.NotFound);
            }
        }

        /// <summary>
        /// Does nothing when no scanner has been created yet.
        /// </summary>
        public override void StopAutoDetect()
        {
            if (serialPortScanner != null)
            {
                serialPortScanner.StopScan();
            }
        }

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            //Communication Setting Node
            communicationSettingNode = TreeNodeItem.Create(resource.DeviceID.ToString() + "_" + Guid.NewGuid().ToString());
            communicationSettingNode.Key = "COM_CommunicationSetting";
            communicationSettingNode.Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Offline.ico", UriKind.Relative));
            communicationSettingNode.DoubleClick = delegate { OnShowCommunicationSettingView(); };
            sourceNode.Nodes.Add(communicationSettingNode);
        }

        /// <summary>
        /// Opens the settings window modally; ShowDialog returns only after the window has closed.
        /// </summary>
        public override void OnShowCommunicationSettingView()
        {
            // The setup is reloaded before the view model is built, so the dialog works on the
            // reloaded values.
            Setup.ReloadCommgrSetup();
            deviceCommunicationSetupView = new DeviceCommunicationSetupView();
            DeviceCommunicationSetupViewModel viewModel =
                new DeviceCommunicationSetupViewModel(this, null, true, true);
            deviceCommunicationSetupView.DataContext = viewModel;

            var win = WindowService.CreateWindow(UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting"), deviceCommunicationSetupView);
            win.ResizeMode = ResizeMode.NoResize;
            // The connected event and the icon change are raised only when the link is up after
            // the view model's connect.
            viewModel.OnConnectEvent += delegate
            {
                if (IsConnected)
                {
                    InvokeConnected();
                    ChangeTreeNodeIcon(IsConnected);
                }
            };

            viewModel.OnDisconnectEvent += delegate
            {
                if (!IsConnected)
                {
                    InvokeDisconnected();
                    ChangeTreeNodeIcon(IsConnected);
                }
            };

            // win.Close() runs the Closing handler below, which still reads viewModel, so clearing
            // viewModel must come after the close.
            viewModel.OnCloseEvent += delegate
            {
                win.Close();
                deviceCommunicationSetupView = null;
                viewModel = null;
            };

            // Closing during auto-detection only stops it by clearing the flag and skips Apply;
            // any other close applies the dialog's settings.
            win.Closing += (s, e) =>
            {
                if (viewModel.IsAutoDetecting)
                {
                    viewModel.IsAutoDetecting = false;
                }
                else
                {
                    viewModel.Apply();
                }
            };
            win.ShowDialog();
        }

        /// <summary>
        /// A set-up Modbus link can be used, as the device layers mean it: verification and requests
        /// run on the connected link (the base also asks that it is not yet connected).
        /// </summary>
        public override bool CanConnect => ModbusComm != null;

        /// <summary>
        /// Returns NotFound at once, without updating LastVerifyResult, when there is no Modbus
        /// link. A failed ID read also gives NotFound. A successful read gives Matched or
        /// NotMatched from IsMatch, and that result is stored.
        /// </summary>
        public override VerifyDeviceResultType VerifyConnectedDevice()
        {
            if (!CanConnect)
            {
                return VerifyDeviceResultType.NotFound;
            }

            VerifyDeviceResultType result = VerifyDeviceResultType.NotFound;

            short id1, id2, deviceIdStyle, deviceClass, deviceId;
            if (ReadEmbuDeviceId(out id1, out id2, out deviceIdStyle, out deviceClass, out deviceId))
            {
                if (IsMatch(deviceIdStyle, deviceClass))
                {
                    result = VerifyDeviceResultType.Matched;
                }
                else
                {
                    result = VerifyDeviceResultType.NotMatched;
                }
            }

            LastVerifyResult = result;
            return result;
        }

        /// <summary>
        /// Receives the style and class values read from the device. A match needs both to equal 2
        /// and a resource device type of DTC1000 or DTC2000: style 2 and class 2 on a DTC2000
        /// match, while class 3 does not.
        /// </summary>
        private bool IsMatch(short deviceId1, short deviceId2)
        {
            bool isMatch = false;
            if (deviceId1 == 2 && deviceId2 == 2)
            {
                if (resource.DeviceType == TcDeviceType.DTC1000 || resource.DeviceType == TcDeviceType.DTC2000)
                {
                    isMatch = true;
                }
            }

            return isMatch;
        }

        public override bool ReadDeviceStatus(out DeviceStatus deviceStatus, out bool hasError, out bool hasWarning, out long errorCode, out long warningCode)
        {
            // The outputs start at STOP with no error or warning. Only deviceStatus and hasError
            // change from the register; the warning and code outputs keep these defaults.
            deviceStatus = DeviceStatus.STOP;
            hasError = false;
            hasWarning = false;
            errorCode = 0;
            warningCode = 0;
            // Clearing the cached value here makes the comparison in InvokeLedStatusChange treat
            // each read as a new value.
            ledValue = null;

            short result;
            byte exceptionCode;
            bool success = GetValue(LED_STATUS_ADDRESS, out result, out exceptionCode);
            LEDStatus ledStatus;
            if (success)
            {
                // GetBit takes a 1-based bit number, so 0x1 tests mask 1 and 0x2 tests mask 2. A
                // register value of 3 gives RUN with an error, and 2 gives STOP with an error.
                bool isRun = GetBit(result, 0x1);
                hasError = GetBit(result, 0x2);
                if (isRun)
                {
                    deviceStatus = DeviceStatus.RUN;
                    ledStatus = LEDStatus.RUN;
                }
                else
                {
                    deviceStatus = DeviceStatus.STOP;
                    ledStatus = LEDStatus.STOP;
                }
            }
            else
            {
                ledValue = null;
                ledStatus = LEDStatus.UNKNOWN;
            }

            // Also runs after a failed read, when the status becomes UNKNOWN.
            InvokeLedStatusChange(result, ledStatus);
            return success;
        }

        /// <summary>
        /// Subtraction binds tighter than the shift, so the mask is 1 &lt;&lt; (bitNumber - 1);
        /// bitNumber 1 checks the lowest bit.
        /// </summary>
        private bool GetBit(short value, int bitNumber)
        {
            return (value & (1 << bitNumber - 1)) != 0;
        }

        /// <summary>
        /// True only when the register write succeeds; the Modbus exception code is not used.
        /// </summary>
        public bool SetRunStopCommand(ProgramStatus programStatus)
        {
            bool result = false;
            byte exceptionCode;
            if (SetValue(PROGRAMMING_RUNSTOP_ADDRESS, (int)programStatus, out exceptionCode))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Replaces the serial settings and reconnects in a fixed order, and each failed step
        /// returns false: disconnect, check that the interface is SERIAL_PORT, validate, assign,
        /// apply, save, connect, verify. Once the disconnect has run, a later failure leaves the
        /// device disconnected. result stays NotFound unless verification is reached.
        /// </summary>
        public bool ReconnectWithNewConfiguration(IModbusSerialPortSetupData newSetupData, out VerifyDeviceResultType result)
        {
            result = VerifyDeviceResultType.NotFound;
            if (newSetupData == null)
            {
                return false;
            }

            if (!DisconnectWithEvent(false))
            {
                return false;
            }

            if (!Setup.ConnectorInterface.Equals(ProjectFile.Latest.ConnectorInterfaceType.SERIAL_PORT))
            {
                return false;
            }

            if (!Setup.SerialPortSetup.ValidateSetupData(newSetupData))
            {
                return false;
            }

            Setup.SerialPortSetup.SetupData = newSetupData;
            if (!Setup.SerialPortSetup.Apply())
            {
                return false;
            }

            if (!Setup.SerialPortSetup.Save())
            {
                return false;
            }

            if (!Connect())
            {
                return false;
            }

            result = VerifyConnectedDevice();
            if (result != VerifyDeviceResultType.Matched)
            {
                // A device that does not match is disconnected again before returning false.
                DisconnectWithEvent(false);
                return false;
            }

            if (IsConnected)
            {
                InvokeConnected();
            }

            UpdateTreeNodeIcon();
            return true;
        }

        #region LED Status

        /// <summary>
        /// The last LED status and register value passed to InvokeLedStatusChange, used to raise
        /// the change events only when they differ.
        /// </summary>
        private LEDStatus ledStatus;
        private ErrorStatus errStatus;
        private short? ledValue;

        /// <summary>
        /// ValueChange fires before the cached value is replaced, while LEDStatusChange fires after
        /// its cache is updated.
        /// </summary>
        private void InvokeLedStatusChange(short? value, LEDStatus ledStatus)
        {
            if (this.ledValue != value)
            {
                ValueChange?.Invoke(value);
                this.ledValue = value;
            }

            if (this.ledStatus != ledStatus)
            {
                this.ledStatus = ledStatus;
                LEDStatusChange?.Invoke(ledStatus);
            }
        }

        #endregion
    }
}
