/*
 * Provides a tree node that, on double-click, opens one communication test tool document panel for
 * the device. It opens only when the device is connected and is not online, PLC-online or
 * capturing. The constructor subscribes to device property changes and language changes, and
 * Dispose removes both handlers once. AppendTreeNode stores the tree node and routes its
 * double-click to OnShowCommissionTestToolView. That method builds the view and view model on
 * first use and keeps them until the view model raises Close. GetView reuses the same path, and
 * the stored node supplies the tooltip and content id.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool
{
    public class VfdCommunicationTestTool : VfdNodeBase
    {
        public const string NODE_NAME = "VfdCommunicationTestTool";
        /// <summary>
        /// Returned by PlcID when PLC communication is disabled or the device has no PLC function.
        /// </summary>
        public const string PLC_DEFAULT_ID = "2";

        private VfdCommunicationTestToolView _communicationTestToolView;
        private bool _isDisposed;
        private ITreeNodeItem _sourceNode;

        /// <summary>
        /// Taken from the Modbus station number, so station 1 gives "1".
        /// </summary>
        public string VfdID => DeviceResource.Communication.Setup.ModbusComm.Protocol.StationNumber.ToString();
        public bool EnablePLCCommunacation => DeviceResource.Communication.EnablePlcCommunicationFunction;
        public bool HasPlcFunction => DeviceResource.HasPlcFunction;
        public string PlcID
        {
            get
            {
                if (EnablePLCCommunacation && DeviceResource.HasPlcFunction)
                {                   
                    // If Communication does not implement IProcessManagerConfiguration, the
                    // null-conditional yields null, so PlcID returns null rather than
                    // PLC_DEFAULT_ID.
                    return (DeviceResource.Communication as IProcessManagerConfiguration)?.SlaveID.ToString();
                }
                else
                {
                    return PLC_DEFAULT_ID;
                }
            }
        }

        public bool IsConnected => DeviceResource.Communication.IsConnected;
        public bool IsOnline => DeviceResource.IsOnLine;
        public bool IsOscilloscopeCapturing => DeviceResource.IsOscilloscopeCapturing;
        public bool IsPLCOnline => DeviceResource.IsPlcOnLine;
        public bool IsUseCommgr => DeviceResource.Communication.Setup.ConnectorInterface == ConnectorInterfaceType.COMMGR;

        public VfdCommunicationTestTool(IVfdResource deviceResource) : base(deviceResource)
        {
            // Both subscriptions are undone in Dispose, so the device resource and the language
            // manager stop holding references to this node.
            DeviceResource.PropertyChanged += DeviceResource_PropertyChanged;
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        private void DeviceResource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these three device property names are relayed, each under this class's own
            // name, so "IsOnLine" raises IsOnline and "IsPlcOnLine" raises IsPLCOnline, and
            // bindings on this node refresh.
            if (e.PropertyName == "IsOnLine")
            {
                RaisePropertyChanged(nameof(IsOnline));
            }
            if (e.PropertyName == "IsOscilloscopeCapturing")
            {
                RaisePropertyChanged(nameof(IsOscilloscopeCapturing));
            }
            if (e.PropertyName == "IsPlcOnLine")
            {
                RaisePropertyChanged(nameof(IsPLCOnline));
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops, so handlers are removed and
            // base.Dispose runs only once.
            if (_isDisposed)
            {
                return;
            }
            UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
            DeviceResource.PropertyChanged -= DeviceResource_PropertyChanged;
            _isDisposed = true;
            base.Dispose(disposing);
        }

        private bool CheckCanUseCommunicationTool()
        {
            // The tool's localized name plus a blank line, used as the prefix of every warning
            // below.
            string message = UIFrameworkManager.LanguageManager.GetString("BOP_COMMUNICATION_TEST_TOOL") + "\n\n";

            // The branches are checked in order, so a disconnected device always gets the
            // connection warning, online and PLC-online share one message, and capture comes last;
            // a device that is connected, online and capturing sees only the online warning.
            if (IsConnected && !IsOnline && !IsOscilloscopeCapturing && !IsPLCOnline)
            {
                // VFD no online, VFD的通讯参数和处于连线, 可以使用通讯测试工具
                return true;
            }
            else if (!IsConnected)
            {
                // 選擇的通訊裝置設定與目前通訊裝置的設定不一致或沒有連線
                MessageBoxService.Show(message + UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL") + "\n" + UIFrameworkManager.LanguageManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED")
                                        , UIFrameworkManager.LanguageManager.GetString("CMS_WARNING")
                                        , MessageBoxImage.Warning);
            }
            else if (IsOnline || IsPLCOnline)
            {
                // 正在執行Online，不允許開啟通訊測試工具
                MessageBoxService.Show(message + UIFrameworkManager.LanguageManager.GetString("COM_ONLINE_CANT_USE_COMMUNICATION_TEST_TOOL")
                                        , UIFrameworkManager.LanguageManager.GetString("CMS_WARNING")
                                        , MessageBoxImage.Warning);
            }
            else if (IsOscilloscopeCapturing)
            {
                // 正在執行Capture，不允許開啟通訊測試工具
                MessageBoxService.Show(message + UIFrameworkManager.LanguageManager.GetString("COM_OSCILLOSCOPE_CAPTURING_CANT_USE_COMMUNICATION_TEST_TOOL")
                                        , UIFrameworkManager.LanguageManager.GetString("CMS_WARNING")
                                        , MessageBoxImage.Warning);
            }
            // Every branch except the first shows its warning and ends here.
            return false;
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            if (_communicationTestToolView != null)
            {
                // Resets the open view's tooltip to the node's display name after a language
                // switch.
                var vm = _communicationTestToolView.DataContext as VfdCommunicationTestToolViewModel;
                if (_sourceNode != null)
                {
                    vm.ToolTip = _sourceNode.GetTreeNodeLayerDisplayName();
                }
            }
        }

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            if (sourceNode != null)
            {
                _sourceNode = sourceNode;
                // The localization key of the tool's name is also used as the tree node's key.
                _sourceNode.Key = "BOP_COMMUNICATION_TEST_TOOL";
                _sourceNode.Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Communication/COM_VFDCommunicationTestTool.ico", UriKind.Relative));
                // Double-clicking the node either opens the tool or brings its existing panel to
                // the front.
                sourceNode.DoubleClick = OnShowCommissionTestToolView;
            }
        }

        protected void OnShowCommissionTestToolView()
        {
            try
            {
                if (CheckCanUseCommunicationTool())
                {
                    // The view and view model are created once and kept for later double-clicks
                    // until the Close handler below clears them.
                    if (_communicationTestToolView == null)
                    {
                        _communicationTestToolView = new VfdCommunicationTestToolView();
                        var viewModel = new VfdCommunicationTestToolViewModel(this);

                        _communicationTestToolView.DataContext = viewModel;
                        if (_sourceNode != null)
                        {
                            viewModel.ContentId = _sourceNode.ContentId;
                            // Passing the method, not only its result, lets the view model
                            // recompute the node path later.
                            viewModel.GetNodeFullPath = GetToolTip;
                            viewModel.ToolTip = GetToolTip();
                        }

                        // Disposing and nulling the cached view means the next double-click builds
                        // a new view and view model.
                        viewModel.Close += () =>
                        {
                            _communicationTestToolView?.Dispose();
                            _communicationTestToolView = null;
                        };
                    }

                    var vm = _communicationTestToolView.DataContext as VfdCommunicationTestToolViewModel;
                    // A view model already in the layouts is only activated; the tool is enabled
                    // and comm events are initialized only when the panel is first added.
                    if (!UIFrameworkManager.LayoutManager.Layouts.Contains(vm))
                    {
                        UIFrameworkManager.LayoutManager.AddDocumentPanel(_communicationTestToolView, true);
                        vm.CanUseCommunicationTool = true;
                        vm.InitialCommEvent();
                    }
                    else
                    {
                        vm.IsActive = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown as its full text in a message box instead of propagating
                // to the tree node's caller.
                string msg = ex.ToString();
                string title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, title);
            }
        }

        public override FrameworkElement GetView()
        {
            // When the usage check fails or an exception is caught, no view is created and null is
            // returned.
            if (_communicationTestToolView == null)
            {
                OnShowCommissionTestToolView();
            }
            return _communicationTestToolView;
        }

        private object GetToolTip()
        {
            // Null when AppendTreeNode has not been given a node.
            if (_sourceNode == null)
            {
                return null;
            }

            return _sourceNode.GetTreeNodeLayerDisplayName();
        }
    }
}
