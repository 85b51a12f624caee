/*
 * Models a controller device that builds a communication tool, a parameter-setting tool and a
 * tools node around one shared TcResource and registers them under the keys "TCCommunication",
 * "ParameterSetting" and "TcTools" through AddToolNode. The tree, download, upload and
 * XML-recovery code walk FunctionNode, and the tree code looks up those same keys. Online starts a
 * background thread that polls the device status while IsOnLine is true. A failed read, a
 * disconnect or an unpredicted communication failure takes the device offline. Run and Stop ask
 * the user to confirm before sending a command. Several controller members return fixed values or
 * do nothing.
 */
namespace PelreLin.DranoVel.Tc.Device
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO.Ports;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Communication.Application;
    using PelreLin.DranoVel.IO;
    using PelreLin.DranoVel.Product.DDF;
    using PelreLin.DranoVel.Product.Device;
    using PelreLin.DranoVel.Product.Function;
    using PelreLin.DranoVel.Product.Function.Communication;
    using PelreLin.DranoVel.Product.Function.UpDownloadInfo;
    using PelreLin.DranoVel.Product.Modules.TreeNodes;
    using PelreLin.DranoVel.Tc.Function;
    using PelreLin.DranoVel.Tc.Function.Communication;
    using PelreLin.DranoVel.Tc.Function.Parameter;
    using PelreLin.DranoVel.Tc.Function.Tool;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
    using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
    using PelreLin.DranoVel.UIFramework.Modules.TreeView;
    using PelreLin.DranoVel.Tc.Product;


    /// <summary>
    /// TcDevice
    /// </summary>
    public class TcDevice : TcDeviceBase, IController
    {
        #region Private Variables
        private const int MAX_RETRY_COUNT = 3;
        /// <summary>
        /// Pause in milliseconds that Communication_UnpredictedFailOccurred waits between marking
        /// an up/download item as Failure and setting its CheckStatus to FatalError.
        /// </summary>
        private const int RECONNECT_INTERVAL = 100;
        /// <summary>
        /// Tree node built by the first ConfigureTreeNodes call and returned unchanged by every
        /// later call.
        /// </summary>
        private ITreeNodeItem controllerDeviceNode;
        /// <summary>
        /// One resource object is passed to every tool. It stays null if DeviceDescription was null
        /// at construction, and Run, Stop and Online then do nothing but report failure.
        /// </summary>
        private TcResource tcResource;
        /// <summary>
        /// Filled lazily by the DownloadItem getter. It is reset to null by InitialUpDownload and
        /// by Dispose, and it is marked as failed on an unpredicted communication failure.
        /// </summary>
        private DownloadItem deviceDownloadItem;
        private UploadItem deviceUploadItem;

        /// <summary>
        /// Background polling thread started by Online. It is aborted by the Disconnecting handler,
        /// by the unpredicted-failure handler and by Dispose.
        /// </summary>
        private Thread monitorThread;
        #endregion Private Variables

        #region Events
        public event Action CompileFinish;

        #endregion Events

        #region Other Inherited Members 目前沒什麼要實作功能，先空實作

        /// <inheritdoc/>
        public Boolean IsActiveControllerFucntion
        {
            get { return true; }
        }

        /// <inheritdoc/>
        public Boolean IsChecking { get { return false; } }

        /// <inheritdoc/>
        public Boolean IsCompiling { get { return true; } }

        /// <inheritdoc/>
        public Boolean IsDebugMode { get { return false; } }

        /// <inheritdoc/>
        public Boolean IsOnline { get { return this.IsOnLine; } }

        /// <inheritdoc/>
        public Boolean IsOnlineEditMode { get { return false; } }

        /// <inheritdoc/>
        public Boolean IsRun { get { return false; } }

        /// <inheritdoc/>
        public Boolean IsStop { get { return false; } }

        /// <inheritdoc/>
        public Boolean IsStoppingCompileCheck { get { return false; } }

        /// <inheritdoc/>
        public void Check()
        {
            return;
        }

        /// <inheritdoc/>
        public void Compile()
        {
            return;
        }

        /// <inheritdoc/>
        public void Restart()
        {
            return;
        }

        /// <inheritdoc/>
        public void Run()
        {
            // Without a resource and a communication tool, Run returns silently without asking the
            // user.
            if (this.tcResource != null && this.tcResource.Communication != null)
            {
                // The confirmation text puts a localized switch-on note in parentheses, two line
                // breaks below the question.
                String parameterSwitchOnInformation = "( " + UIFrameworkManager.LanguageManager.GetString("BOP_CONFIRM_RUN_SWITCH_ON") + " )";

                if (MessageBoxService.Show(this.Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_MENU_RUN") + "?" + Environment.NewLine + Environment.NewLine +
                                           parameterSwitchOnInformation,
                                           UIFrameworkManager.LanguageManager.GetString("EPT_INFO"),
                                           "",
                                           MessageBoxButton.OKCancel,
                                           MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    // Only the OK button sends RUN. Cancel or closing the box leaves the device as
                    // it is.
                    tcResource.Communication.SetRunStopCommand(ProgramStatus.RUN);
                }
            }
        }

        /// <inheritdoc/>
        public void Shutdown()
        {
            return;
        }

        /// <inheritdoc/>
        public void Stop()
        {
            // Uses the same guard as Run. The question carries no extra note.
            if (this.tcResource != null && this.tcResource.Communication != null)
            {
                if (MessageBoxService.Show(this.Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_MENU_STOP") + "?",
                                           UIFrameworkManager.LanguageManager.GetString("EPT_INFO"),
                                           "",
                                           MessageBoxButton.OKCancel,
                                           MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    tcResource.Communication.SetRunStopCommand(ProgramStatus.STOP);
                }
            }
        }

        /// <inheritdoc/>
        public void StopCompileCheck()
        {
            return;
        }

        #endregion

        #region Constructors & Destructors
        /// <summary>
        /// Set by a field initializer, so the dictionary exists before the base constructor and
        /// InitialFunction run.
        /// </summary>
        protected Dictionary<String, IToolNode> toolList = new Dictionary<String, IToolNode>();
        /// <summary>
        /// InitialFunction must run first so the tools exist. InitialUpDownload then clears the
        /// cached items, so the next DownloadItem or UploadItem access rebuilds them from
        /// FunctionNode.
        /// </summary>
        public TcDevice(TcDdf ddf) : base(ddf)
        {
            this.InitialFunction();
            this.InitialUpDownload();
        }

        /// <summary>
        /// Dispose guards its own cleanup with disposedValue, so that cleanup runs at most once,
        /// whether the finalizer or a caller gets there first. base.Dispose is called on every
        /// call.
        /// </summary>
        ~TcDevice()
        {
            this.Dispose();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Backed by the tool node under "TCCommunication". The setter converts with "as", so a
        /// value that is not a TcCommunication is stored as null.
        /// </summary>
        public override IDeviceCommunication Communication
        {
            get
            {
                return GetToolNode<TcCommunication>("TCCommunication");
            }
            protected set
            {
                AddToolNode("TCCommunication", value as TcCommunication);
            }
        }

        /// <summary>
        /// Backed by the tool node under "TcTools".
        /// </summary>
        public TcTools Tools
        {
            get { return GetToolNode<TcTools>("TcTools"); }
            protected set
            {
                AddToolNode("TcTools", value);
            }
        }

        /// <summary>
        /// Plain property. In this class it is assigned only through SetModbusComm.
        /// </summary>
        public ModbusComm ModbusComm { get; protected set; }

        /// <summary>
        /// Exposed through the interface but stored as the concrete TcParameterSetting. A value of
        /// any other type becomes null through the "as" conversion.
        /// </summary>
        public ITcParameterSetting ParameterSetting
        {
            get { return GetToolNode<TcParameterSetting>("ParameterSetting"); }
            protected set
            {
                AddToolNode("ParameterSetting", value as TcParameterSetting);
            }
        }

        #endregion Public Properties


        /// <inheritdoc/>

        public override DownloadItem DownloadItem
        {
            get
            {
                // Built on first access: a root item named after the device gets each function
                // node's non-null DownloadItem as a child, and each child gets a back-pointer to
                // the root. Example: three function nodes, one without a download item, give a
                // root with two children. The result is cached, so nodes added later are not
                // included until the field is cleared.
                if (this.deviceDownloadItem == null)
                {
                    this.deviceDownloadItem = new DownloadItem(Name, string.Empty);
                    if (this.FunctionNode != null && this.FunctionNode.Count > 0)
                    {
                        foreach (var item in this.FunctionNode.Values)
                        {
                            if (item.DownloadItem != null)
                            {
                                this.deviceDownloadItem.SetChildItem(item.DownloadItem);
                                item.DownloadItem.ParentNode = this.deviceDownloadItem;
                            }
                        }
                    }
                }
                return this.deviceDownloadItem;
            }
            set
            {
                // Null assignments are ignored, so this setter cannot clear the cache. Only
                // InitialUpDownload and Dispose reset the field.
                if (value != null)
                {
                    this.deviceDownloadItem = value;
                }
            }

        }

        /// <inheritdoc/>

        public override UploadItem UploadItem
        {
            get
            {

                // Mirrors the DownloadItem getter: a lazily built root for the upload items, with
                // back-pointers from each child to the root.
                if (this.deviceUploadItem == null)
                {
                    this.deviceUploadItem = new UploadItem(Name, string.Empty);
                    if (this.FunctionNode != null && this.FunctionNode.Count > 0)
                    {
                        foreach (var item in this.FunctionNode.Values)
                        {
                            if (item.UploadItem != null)
                            {
                                this.deviceUploadItem.SetChildItem(item.UploadItem);
                                item.UploadItem.ParentNode = this.deviceUploadItem;
                            }
                        }
                    }
                }
                return this.deviceUploadItem;
            }
            set
            {
                if (value != null)
                {
                    this.deviceUploadItem = value;
                }
            }
        }

        public string Description { get; set; }
        #region DownloadItem

        /// <inheritdoc/>
        public override void InitialDownloadItem()
        {
            try
            {
                // Reading the property here builds the root item if needed. The helper then
                // receives the current connection state together with that root.
                DownloadHelper.InitialDownloadItem(base.IsConnected, this.DownloadItem);

                if (this.FunctionNode != null)
                {
                    // After the root is prepared, each TcNodeBase function node prepares its own
                    // download item. Exceptions from either step are logged, not rethrown.
                    this.InitialFunctionNodeUpDownloadItem(true);
                }
                else if (this.FunctionNode == null)
                {
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "FunctionNode is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }


        /// <summary>
        /// Shared by the download and upload paths; the flag selects which item each node
        /// initializes. Entries that are not TcNodeBase are skipped. An exception from one node
        /// ends the loop, so later nodes stay uninitialized, and only the message is logged.
        /// </summary>
        private void InitialFunctionNodeUpDownloadItem(Boolean IsDownload)
        {
            try
            {
                foreach (var items in this.FunctionNode)
                {
                    if (items.Value is TcNodeBase)
                    {
                        TcNodeBase tcnode = items.Value as TcNodeBase;
                        if (IsDownload) tcnode.InitialDownloadItem();
                        else tcnode.InitialUploadItem();

                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, ex.Message);
            }
        }
        #endregion DownloadItem


        #region UploadItem

        /// <inheritdoc/>
        public override void InitialUploadItem()
        {
            try
            {
                // Same sequence as InitialDownloadItem, but for upload.
                UploadHelper.InitialUploadItem(base.IsConnected, this.UploadItem);

                if (this.FunctionNode != null)
                {
                    InitialFunctionNodeUpDownloadItem(false);
                }
                else if (this.FunctionNode == null)
                {
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "FunctionNode is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }



        #endregion UploadItem

        /// <summary>
        /// Sets the modbus comm.
        /// </summary>
        /// <param name="modbusComm">The modbus comm.</param>
        public virtual void SetModbusComm(ModbusComm modbusComm)
        {
            // A null argument is ignored and the previous ModbusComm is kept.
            if (modbusComm != null)
            {
                // Requires the connector to be a ConnectorBase; otherwise the cast throws
                // InvalidCastException. The connector is given a fixed name.
                this.ModbusComm = modbusComm;
                ((PelreLin.DranoVel.Communication.Connector.ConnectorBase)modbusComm.Connector).Name = "Plc:Connector";
            }
        }

        #region Tree Node
        /// <inheritdoc/>
        protected override DeviceTreeNode ConfigureTreeNodes()
        {
            // The nodes are appended in this order: communication, parameter setting, then tools.
            // That order decides their order in the tree. Any key missing from FunctionNode is
            // skipped.
            if (this.controllerDeviceNode == null)
            {
                DeviceTreeNode deviceNode = this.CreateDeviceMainNodes();

                this.AppendCommunicationTreeNode(deviceNode);

                this.AppendParameterSettingTreeNode(deviceNode);

                AppendToolsTreeNode(deviceNode);

                this.controllerDeviceNode = deviceNode;
            }

            return this.controllerDeviceNode as DeviceTreeNode;
        }

        private void AppendCommunicationTreeNode(DeviceTreeNode deviceNode)
        {
	        if (FunctionNode.ContainsKey("TCCommunication"))
		        FunctionNode["TCCommunication"].AppendTreeNode(deviceNode);
        }

        private void AppendToolsTreeNode(DeviceTreeNode deviceNode)
        {
	        if (FunctionNode.ContainsKey("TcTools"))
		        FunctionNode["TcTools"].AppendTreeNode(deviceNode);
        }

        private void AppendParameterSettingTreeNode(DeviceTreeNode deviceNode)
        {
	        if (FunctionNode.ContainsKey("ParameterSetting"))
		        FunctionNode["ParameterSetting"].AppendTreeNode(deviceNode);
		}

        #endregion Tree Node

        /// <inheritdoc/>
        public override void Online()
        {
            {
                // Going online needs a resource, a device that is not already online and a
                // connected communication tool. Otherwise only an error-list entry is added.
                // IsOnLine is set before the thread starts, so the polling loop's condition is
                // already true on its first check.
                if (this.tcResource != null && (this.IsOnLine == false) && this.Communication != null
                && this.Communication.IsConnected)
                {
                    this.IsOnLine = true;
                    this.monitorThread = new Thread(new ThreadStart(this.StartOnline));
                    this.monitorThread.IsBackground = true;
                    this.monitorThread.Start();

                    // BeginInvoke queues the icon change on the UI thread without waiting for it.
                    Application.Current.Dispatcher.BeginInvoke((() =>
                    {
                        String controllerIconOnPath = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Green_16x16.png";
                        this.ChangDeviceOnlineOfflineIcon(controllerIconOnPath);
                    }));
                }
                else
                {
                    UIFrameworkManager.ErrorListManager.AddItem(
                    new ErrorListItem(ErrorListItemType.Error,
                                      UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " +
                                      UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"),""));
                }
            }
        }

        /// <inheritdoc/>
        public override void Offline()
        {
            {
                // Offline is also called from the monitor thread, so the icon reset goes through
                // the dispatcher. Clearing IsOnLine does not stop the thread directly; the polling
                // loop exits at its next condition check.
                Application.Current.Dispatcher.BeginInvoke((() =>
                {
                    String controllerIconOnPath = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_Controller_16x16.png";
                    this.ChangDeviceOnlineOfflineIcon(controllerIconOnPath);
                }));
                this.IsOnLine = false;
            }
        }

        #region Download
        /// <inheritdoc/>
        public override void StartDownloadToDevice()
        {
            // When not connected, no transfer is attempted. The root and every child are marked
            // Failure with a communication-failure description.
            if (this.IsConnected)
            {
                this.DownloadItem.StartDownloadToDevice(this.FunctionNode, null);
            }
            else
            {
                foreach (var child in this.DownloadItem.ChildItems)
                {
                    child.Description = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                    child.SetStatus(DownloadStatus.Failure);
                }

                this.DownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                this.DownloadItem.SetStatus(DownloadStatus.Failure);
            }
        }

        /// <inheritdoc/>
        public override void StopDownloadToDevice()
        {
            // The stop request goes to every non-null function node, whatever the connection
            // state.
            foreach (var tool in this.FunctionNode)
            {
                if (tool.Value != null)
                {
                    tool.Value.StopDownloadToDevice(null);
                }
            }
        }
        #endregion Download

        #region Upload
        /// <inheritdoc/>
        public override void StartUploadFromDevice()
        {
            // Unlike StartDownloadToDevice, this does not check the connection first. The upload
            // item receives FunctionNode directly.
            this.UploadItem.StartUploadToDevice(this.FunctionNode, null);
        }
        /// <inheritdoc/>
        public override void StopUploadFromDevice()
        {
            foreach (KeyValuePair<String, IToolNode> tool in this.FunctionNode)
            {
                if (tool.Value != null)
                {
                    tool.Value.StopUploadFromDevice(null);
                }
            }
        }
        #endregion Upload

        #region UI Operation
        /// <inheritdoc/>
        public override XElement Clone()
        {
            return this.CloneSpecificData();
        }

        /// <inheritdoc/>
        public override void Recover(XElement data)
        {
            // A null element leaves all tools unchanged.
            if (data == null)
            {
                return;
            }

            // Each non-null function node parses the first direct child element whose name equals
            // the node's key. Nodes without a match are left as they are. Example: children
            // TcTools and ParameterSetting restore those two and leave TCCommunication untouched.
            // The string converts to an XName with no namespace, so a namespaced element does not
            // match.
            foreach (var tool in this.FunctionNode)
            {
                if (tool.Value != null)
                {
                    XNode xToolNode = data.Nodes().FirstOrDefault(x =>
                        {
                            XElement element = x as XElement;

                            return element != null && element.Name == tool.Key;
                        });

                    if (xToolNode != null)
                    {
                        tool.Value.ParserXml(xToolNode as XElement);
                    }
                }
            }
        }
        #endregion UI Operation


        #region Private Methods




        /// <summary> 初始化功能 </summary>
        private void InitialFunction()
        {
            // Without a description, InitialFunction returns before creating the resource or any
            // tool. Every tool property then stays unset.
            if (this.DeviceDescription == null)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "DDF is null");
                return;
            }

            // A single resource is shared by the communication, parameter-setting and tools nodes.
            this.tcResource = new TcResource(this);

            try
            {
                // Each tool is created in its own try block, so one failure does not stop the
                // others. Failures are only logged.
                ITcCommunicationSpec tcCommunicationSpec = TcCommunicationSpec.CreateWithResource(this.tcResource);
                this.Communication = new TcCommunication(this.tcResource, tcCommunicationSpec);

                if (this.Communication != null && this.Communication.Setup != null)
                {
                    // Saving the communication setup raises OnDataChanged with the
                    // ParameterSetting source.
                    this.Communication.Setup.Saved += (com, modbuscom) =>
                    {
                        //Communication設定完成，觸發OnDataChanged 事件
                        this.OnDataChanged(this.Name, SourceId.ParameterSetting);
                    };

                    // Both handlers are detached again in Dispose.
                    this.Communication.Disconnecting += this.Communication_Disconnecting;
                    this.Communication.UnpredictedFailOccurred += this.Communication_UnpredictedFailOccurred;
                }
            }
            catch (Exception ex)
            {
                LogService.Error("TCCommunication Initial Error.", ex);
            }

            #region Parameter Setting

            try
            {
                this.ParameterSetting = new TcParameterSetting(this.tcResource);
            }
            catch (Exception ex)
            {
                LogService.Error("ParameterSetting Initial Error.", ex);
            }
            #endregion

            #region TcTools

            try
            {
                this.Tools = new TcTools(this.tcResource);
            }
            catch (Exception ex)
            {
                LogService.Error("TcTools Initial Error.", ex);
            }
            #endregion
        }

        private void ChangDeviceOnlineOfflineIcon(String path)
        {
            // A null or empty path clears the glyph instead of loading an image.
            BitmapImage image = String.IsNullOrEmpty(path) ?
                null : new BitmapImage(new Uri(path));

            this.DeviceTreeNode.Glyph = image;
        }

        private void StartOnline()
        {
            // Each pass reads the device status. Only the status and the error flag are stored;
            // the writing flag and the version numbers are not used here.
            while (this.IsOnLine)
            {
                if (this.Communication != null)
                {
                    DeviceStatus deviceStatus;
                    bool hasDeviceError;
                    bool isWriting;
                    long deviceMajorVersion;
                    long deviceMinorVersion;
                    var executeResult = this.Communication.ReadDeviceStatus(out deviceStatus, out hasDeviceError, out isWriting, out deviceMajorVersion, out deviceMinorVersion);

                    if (executeResult)
                    {
                        this.DeviceStatus = deviceStatus;

                        this.HasDeviceError = hasDeviceError;
                    }
                    else
                    {
                        // On a failed read the error list is shown and Offline clears IsOnLine, so
                        // this is the last pass. If Disconnect raises Disconnecting, that handler
                        // sees IsOnLine already false and leaves this thread alone.
                        UIFrameworkManager.ErrorListManager.AddItem(
                        new ErrorListItem(ErrorListItemType.Error,
                                          this.Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " +
                                          UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"),""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
                        this.Offline();

                        // The connection is closed only when the device can no longer be found.
                        if (this.Communication.VerifyConnectedDevice() == VerifyDeviceResultType.NotFound)
                        {
                            this.Communication.Disconnect();
                        }
                    }
                }

                // The condition is never true, so this call always waits the full 200 ms timeout
                // between polls.
                SpinWait.SpinUntil(() => false, 200);
            }
        }

        private void InitialUpDownload()
        {
            // Clearing both caches makes the next DownloadItem or UploadItem access rebuild them
            // from FunctionNode.
            this.deviceDownloadItem = null;
            this.deviceUploadItem = null;
            this.UpDownloadInfo = new UpDownloadInfoBase();
        }
        #endregion Private Methods

        #region Global Event
        private void Communication_Disconnecting(object sender, EventArgs e)
        {
            // Acts only while online: it switches the device offline, then aborts the polling
            // thread and drops the reference to it.
            if (this.IsOnLine)
            {
                this.Offline();

                if (this.monitorThread != null)
                {
                    this.monitorThread.Abort();
                    this.monitorThread = null;
                }
            }
        }

        private void Communication_UnpredictedFailOccurred(IDeviceCommunication obj)
        {
            // The polling thread is aborted only while online. Offline then resets the icon and
            // clears IsOnLine.
            if (this.monitorThread != null && this.IsOnLine)
            {
                this.monitorThread.Abort();
                this.Offline();
            }

            // Each existing item is marked Failure and, after a RECONNECT_INTERVAL pause,
            // FatalError. With both items present, the calling thread is blocked about 200 ms.
            if (this.deviceDownloadItem != null)
            {
                this.deviceDownloadItem.SetStatus(DownloadStatus.Failure);
                Thread.Sleep(RECONNECT_INTERVAL);
                this.deviceDownloadItem.CheckStatus = CheckStatus.FatalError;
            }

            if (this.deviceUploadItem != null)
            {
                this.deviceUploadItem.SetStatus(UploadStatus.Failure);
                Thread.Sleep(RECONNECT_INTERVAL);
                this.deviceUploadItem.CheckStatus = CheckStatus.FatalError;
            }

            // After the device-level items are marked, every TcNodeBase function node is told of
            // the failure.
            this.CommunicationUnpredictFail();
        }

        /// <summary>
        /// Function nodes that are not TcNodeBase are not notified.
        /// </summary>
        private void CommunicationUnpredictFail()
        {
            foreach (var tool in this.FunctionNode)
            {
                if (tool.Value is TcNodeBase)
                {
                    (tool.Value as TcNodeBase).Communication_UnpredictedFailOccurred();
                }
            }
        }


        #endregion Global Event

        #region Dispose

        /// <summary>
        /// Set once cleanup finishes, so repeated Dispose calls skip the block below.
        /// </summary>
        private Boolean disposedValue = false;

        /// <inheritdoc/>
        public override void Dispose()
        {
            // Runs on every call, before the disposedValue check.
            base.Dispose();

            if (this.disposedValue == false)
            {
                if (this.monitorThread != null)
                {
                    this.monitorThread.Abort();
                    this.monitorThread = null;
                }

                // The handlers are removed before disposal, so events raised while the
                // communication shuts down no longer reach this device.
                if (this.Communication != null)
                {
                    this.Communication.Disconnecting -= this.Communication_Disconnecting;
                    this.Communication.UnpredictedFailOccurred -= this.Communication_UnpredictedFailOccurred;
                    if (this.Communication != null)
                        this.Communication.Dispose();
                    // This goes through the Communication setter, which stores null under the
                    // "TCCommunication" key.
                    this.Communication = null;
                }
                if (this.ParameterSetting != null && this.ParameterSetting != null)
                {
                    this.ParameterSetting.Dispose();
                }
                // Both up/download items are disposed and cleared, so a later getter access would
                // build new ones.
                if (this.deviceUploadItem != null)
                {
                    this.deviceUploadItem.Dispose();
                    this.deviceUploadItem = null;
                }

                if (this.deviceDownloadItem != null)
                {
                    this.deviceDownloadItem.Dispose();
                    this.deviceDownloadItem = null;
                }

                this.disposedValue = true;
                GC.Collect();
            }
        }


        #endregion Dispose



    }
}
