/*
 * Abstract base for a controller device. It keeps a DeviceInfoObject that mirrors the device's
 * state and exposes command objects for check, compile, online and offline. It saves the device as
 * encrypted XML, loads it back, and asks the controller over CommProcessManager for its ID-lock
 * flag. Both constructors run IntiailDevice, which creates the file object and the info object and
 * subscribes to the base DataChanged event so that name and ID changes are copied across. Save
 * builds a QuamevikDevice root and fills it through AppendDeviceXml: base data, then product
 * attributes, then one child per FunctionNode key. Load decrypts the file and passes each
 * QuamevikDevice element to LoadDeviceXml, which reads the data back in the same order.
 */
using CORNER.DEVICETYPE;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Quamevik.GUI;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DIAFrameMsgBox = PelreLin.DranoVel.UIFramework.UIFrameworkManager;

namespace PelreLin.DranoVel.QUAMEVIK.Device
{
   /// <summary>
   /// Run, the status flags and the save/load path are shared here; compile, check, stop, shutdown
   /// and restart are virtual no-ops for subclasses to fill in.
   /// </summary>
   public abstract class QuamevikDeviceBase : DeviceBase, IController
    {         
        #region Fields
        /// <summary>
        /// Used as the root element name when saving and as the element name searched for when
        /// loading.
        /// </summary>
        public const string NODE_NAME = @"QuamevikDevice";
        /// <summary>
        /// Appended after a dot by Save, and by Load only for paths without an extension.
        /// </summary>
        public const string FILE_EXTENSION = @"quamevik";
        /// <summary>
        /// Prefix passed as ownTitle to WriteErrorLogMessage, so it leads the logged text.
        /// </summary>
        public const string ERROR_TITLE_NAME = @"[QuamevikDevice]";
        /// <summary>
        /// Assigned only by the constructor that takes a QuamevikDdf; stays null after the
        /// parameterless constructor.
        /// </summary>
        private Product.DDF.QuamevikDdf quamevikDdf;
        /// <summary>
        /// Stays PLC_Unknow until a subclass assigns DeviceTypeCode through its protected setter.
        /// </summary>
        private CORNER.DEVICETYPE.PlcDeviceTypeCode deviceTypeCode = CORNER.DEVICETYPE.PlcDeviceTypeCode.PLC_Unknow;
        /// <summary>
        /// Makes Dispose run base.Dispose at most once, even when both an explicit Dispose and the
        /// finalizer reach it.
        /// </summary>
        private bool disposedValue;
        private Quamevik.QuamevikFile quamevikFile;
        private CommProcessManager communicationProcessMgr;
        /// <summary>
        /// Backs IsOnline, IsRun, IsDebugMode and IsOnlineEditMode; those getters dereference it,
        /// so they rely on IntiailDevice having run.
        /// </summary>
        protected DeviceInfoObject deviceInfoObject;
        /// <summary>
        /// Created on first read of the DeviceOperationHolder property, which IntiailDevice
        /// triggers during construction.
        /// </summary>
        private DeviceOperationHolder deviceOperationHolder;
        #endregion

        #region Properties

        internal Product.DDF.QuamevikDdf DDF
        {
            get
            {
                return this.quamevikDdf;
            }

            private set
            {
            }
        }

        public virtual string ProductType { get; }
        public virtual bool IsCompiled { get; }
        /// <summary>
        /// Defaults to true unless a subclass overrides it.
        /// </summary>
        public virtual bool CanCompile { get; } = true;

        public bool IsActiveControllerFucntion
        {
            get
            {
                return true;
            }
        }

        public long MainVersion { get; protected set; }

        public PlcDeviceTypeCode DeviceTypeCode
        {
            get
            {
                return this.deviceTypeCode;
            }

            protected set
            {
                this.deviceTypeCode = value;
            }
        }


        public long SubVersion { get; protected set; }

        public bool IsCompiling { get; }

        public bool IsChecking { get; }

        public bool IsStoppingCompileCheck { get; }

        /// <summary>
        /// Reflects DeviceInfoObject, which SetToOnline and SetToOffline update together with the
        /// base IsOnLine flag.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return this.DeviceInfoObject.IsOnline;
            }
        }

        public bool IsRun
        {
            get
            {
                return this.DeviceInfoObject.IsRun;
            }
        }

        /// <summary>
        /// Derived as the negation of IsRun, so the two can never both be true.
        /// </summary>
        public bool IsStop
        {
            get
            {
                return !this.DeviceInfoObject.IsRun;
            }
        }

        public bool IsDebugMode
        {
            get
            {
                return this.DeviceInfoObject.IsDebugMode;
            }
        }

        public bool IsOnlineEditMode
        {
            get
            {
                return this.DeviceInfoObject.IsOnlineEditMode;
            }
        }

        public List<KeyValuePair<string, string>> DataExchangeTableInfoList { get; protected set; }

        public override PelreLin.DIAStudio.IO.IFileInfo File
        {
            get
            {
                return this.quamevikFile;
            }
        }

        public DeviceInfoObject DeviceInfoObject
        {
            get
            {
                return this.deviceInfoObject;
            }
            protected set
            {
                this.deviceInfoObject = value;
            }
        }

        public CommProcessManager CommunicationProcessMgr
        {
            get { return this.communicationProcessMgr; }
            protected set { this.communicationProcessMgr = value; }
        }

        /// <summary>
        /// Lazy: the first read builds the holder once; later reads return the same instance.
        /// </summary>
        protected DeviceOperationHolder DeviceOperationHolder
        {
            get
            {
                if (deviceOperationHolder == null)
                {
                    deviceOperationHolder = GetDeviceOperationHolder();
                }

                return deviceOperationHolder;
            }
        }

        #endregion
        /// <summary>
        /// Each can-execute lambda reads DeviceInfoObject when it is queried, so command
        /// availability follows the current state. Check and Compile need the device to be
        /// editable, Online also needs IsConnected, and Offline is enabled whenever the device is
        /// online.
        /// </summary>
        private DeviceOperationHolder GetDeviceOperationHolder()
        {
            DeviceOperationHolder deviceOperationHolder = new DeviceOperationHolder();
            deviceOperationHolder.CheckOperation = new PelreLin.DIAStudio.UIFramework.Commands.DelegateCommandHandler(() => { Check(); }, () => { return !DeviceInfoObject.CanNotEdit; });
            deviceOperationHolder.CompileOperation = new PelreLin.DIAStudio.UIFramework.Commands.DelegateCommandHandler(() => { Compile(); }, () => { return !DeviceInfoObject.CanNotEdit; });
            deviceOperationHolder.OnlineOperation = new PelreLin.DIAStudio.UIFramework.Commands.DelegateCommandHandler(() => { this.Online(); }, () => { return this.IsConnected && !DeviceInfoObject.CanNotEdit; });
            deviceOperationHolder.OfflineOperation = new PelreLin.DIAStudio.UIFramework.Commands.DelegateCommandHandler(() => { this.Offline(); }, () => { return DeviceInfoObject.IsOnline; });
            return deviceOperationHolder;
        }
        public virtual void Compile()
        {
        }

        public virtual void Check()
        {
        }

        public virtual void StopCompileCheck()
        {
        }

        /// <summary>
        /// Asks the user with a localized "&lt;Name&gt; &lt;run&gt;?" prompt. Only OK sends
        /// ExeControllerRun and Cancel does nothing. communicationProcessMgr must have been set
        /// through the protected setter before this is called.
        /// </summary>
        public virtual void Run()
        {
            if(MessageBoxService.Show(Name + " " + DIAFrameMsgBox.LanguageManager.GetString("BOP_MENU_RUN") + "?", DIAFrameMsgBox.LanguageManager.GetString("EPT_INFO"), "", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.OK)
            {
                this.communicationProcessMgr.ExeControllerRun();
            }  
        }

        public virtual void Stop()
        {
        }

        public virtual void Shutdown()
        {
        }

        public virtual void Restart()
        {
        }
        public virtual event System.Action CompileFinish;
        public QuamevikDeviceBase() : base(true)
        {
            IntiailDevice();
        }

        /// <summary>
        /// The ddf is stored before IntiailDevice runs, so the product type, series and subseries
        /// get copied into DeviceInfoObject on this path.
        /// </summary>
        public QuamevikDeviceBase(QuamevikDdf ddf) : base(ddf, true)
        {
            quamevikDdf = ddf;
            IntiailDevice();
        }

        /// <summary>
        /// The order matters: the info object must exist before the operation holder is attached to
        /// it, and the holder's lambdas read DeviceInfoObject later.
        /// </summary>
        private void IntiailDevice()
        {
            this.quamevikFile = new Quamevik.QuamevikFile(this);
            this.DeviceInfoObject = new DeviceInfoObject();
            this.deviceInfoObject.DeviceOperationHolder = this.DeviceOperationHolder;
            this.DeviceInfoObject.ID = this.ID;
            // Reads quamevikDdf.Product only when it is set; the parameterless constructor never
            // assigns it, so that path leaves the product fields unset.
            if (this.quamevikDdf != null)
            {
                this.deviceInfoObject.ProductType = this.quamevikDdf.Product.ProdType;
                this.deviceInfoObject.ProductSeries = this.quamevikDdf.Product.ProdSeries;
                this.deviceInfoObject.ProductSubseries = this.quamevikDdf.Product.ProdSubseries;
            }
            // Keeps DeviceInfoObject.Name and ID in step with later renames or ID changes on the
            // device.
            base.DataChanged += this.DeviceDataChanged;  
        }

        #region Dispose

        /// <summary>
        /// The finalizer routes through the same guarded Dispose.
        /// </summary>
        ~QuamevikDeviceBase()
        {
            Dispose();
        }

        /// <summary>
        /// The first call runs base.Dispose and sets the flag; later calls do nothing.
        /// </summary>
        public override void Dispose()
        {
            if (!this.disposedValue)
            {
                base.Dispose();
                this.disposedValue = true;
                System.GC.Collect();
            }
        }
        #endregion

        /// <summary>
        /// Labels the node with the product type in parentheses, taken from DeviceDescription, and
        /// attaches the controller context menu.
        /// </summary>
        protected virtual DeviceTreeNode CreateDeviceMainNodes()
        {
            DeviceTreeNode deviceNode = new DeviceTreeNode((IDevice)this, "/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Device.ico", null, null)
            {
                ExtensionName = "(" + this.DeviceDescription.Product.ProdType + ")"
            };

            deviceNode.ContextMenuViewModel = new QUAMEVIKDeviceContextMenu(deviceNode);

            return deviceNode;
        }


        /// <summary>
        /// Attaches two handlers, requests controller information, and then blocks the calling
        /// thread for up to 200 seconds until one of the handlers fires. It returns true only when
        /// the information callback reports Success. For example, Success with PLCIDLock == 1 gives
        /// true and plcHasId = true, while Success with PLCIDLock == 0 gives true and plcHasId =
        /// false.
        /// </summary>
        protected bool CheckDeviceIsTheSame(out bool plcHasId)
        {
            // trigger is set by the information callback and errorTimeout by the timeout callback;
            // either one ends the wait.
            bool trigger = false;
            bool errorTimeout = false;
            bool result = false;
            bool plcIdlock = false;
            // This initial true is overwritten at the end, so callers see true only when the
            // controller reported PLCIDLock == 1.
            plcHasId = true;

            Action<DeviceInfomation, string, ResultStatus> onFinishGetControllerInformatio = (DeviceInfomation info, string str, ResultStatus status) =>
            {
                trigger = true;
                if (status == ResultStatus.Success)
                {
                    plcIdlock = info.PLCIDLock == 1;
                    result = true;
                    return;
                }
                MessageBoxService.Show(DIAFrameMsgBox.LanguageManager.GetString("PRG_CommunicationFail"), DIAFrameMsgBox.LanguageManager.GetString("EPT_DialogBoxError"), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                result = false;
                return;
            };

            Action<string, CommErrorInformation> timeOut = (string errorMsg, CommErrorInformation errorInfo) =>
            {
                MessageBoxService.Show(DIAFrameMsgBox.LanguageManager.GetString("PRG_CommunicationFail"), DIAFrameMsgBox.LanguageManager.GetString("EPT_DialogBoxError"), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                errorTimeout = true;
                result = false;
                return;
            };

            // The finally block detaches both handlers even if the request throws, so they do not
            // pile up across calls or write into the locals of a finished call.
            try
            {
                this.CommunicationProcessMgr.OnFinishGetControllerInformation += onFinishGetControllerInformatio;
                this.CommunicationProcessMgr.OnTimeOutEvent += timeOut;
                this.CommunicationProcessMgr.ExeControllerInformation();

                System.Threading.SpinWait.SpinUntil(() => (trigger | errorTimeout), 200000); // Wait for 200s
            }
            finally
            {
                this.CommunicationProcessMgr.OnFinishGetControllerInformation -= onFinishGetControllerInformatio;
                this.CommunicationProcessMgr.OnTimeOutEvent -= timeOut;
            }

            // trigger is false both when the timeout event fired and when the 200-second wait ran
            // out with no callback at all.
            if (trigger == false)
            {
                MessageBoxService.Show(DIAFrameMsgBox.LanguageManager.GetString("PRG_CommunicationFail"), DIAFrameMsgBox.LanguageManager.GetString("EPT_DialogBoxError"), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                result = false;
            }

            plcHasId = plcIdlock;

            return result;
        }

        protected bool CheckPlcIdConsistent(bool plcHasId)
        {
            bool result = true;

            return result;
        }

        protected void SetToOnline()
        {
            this.IsOnLine = true;
            this.DeviceInfoObject.IsOnline = true;
        }

        /// <summary>
        /// Also clears IsMonitorable, so monitoring cannot stay enabled after going offline.
        /// </summary>
        protected void SetToOffline()
        {
            this.IsOnLine = false;
            this.DeviceInfoObject.IsMonitorable = false;
            this.DeviceInfoObject.IsOnline = false;
        }

        /// <summary>
        /// Only sets the monitorable flag; the online flags are left unchanged.
        /// </summary>
        protected void SetToMonitorable()
        {
            this.DeviceInfoObject.IsMonitorable = true;
        }

        /// <summary>
        /// Matches args.Message exactly against "Name" and "ID"; any other message is ignored.
        /// </summary>
        private void DeviceDataChanged(object Device, DeviceEventArgs args)
        {
            if (args.Message == "Name")
            {
                this.DeviceInfoObject.Name = this.Name;
            }
            else if (args.Message == "ID")
            {
                this.DeviceInfoObject.ID = this.ID;
            }
        }

        #region Save Data
        /// <summary>
        /// A null source is a no-op. Otherwise it writes six product attributes on the device
        /// element, or logs instead when DeviceDescription is null.
        /// </summary>
        protected virtual void AppendDeviceInforXML(XElement source)
        {
            if (source == null)
            {
                return;
            }

            if (this.DeviceDescription != null)
            {
                source.Add( new XAttribute("CurrentVersion", this.DeviceDescription.CurrentVersion),
                            new XAttribute("ProductCode", this.DeviceDescription.Product.ProdCode),
                            new XAttribute("ProductClass", this.DeviceDescription.Product.ProdClassCode),
                            new XAttribute("ProductCategory", this.DeviceDescription.Product.ProdCate),
                            new XAttribute("ProductSeries", this.DeviceDescription.Product.ProdSeries),
                            new XAttribute("ProductType", this.DeviceDescription.Product.ProdType));
            }
            else
            {
                QuamevikDeviceBase.WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "DeviceDescription is null", ex: null);
            }
        }

        /// <summary>
        /// The order is base data, product attributes, then tool elements; LoadDeviceXml reads them
        /// back in the matching order.
        /// </summary>
        public override void AppendDeviceXml(XElement source)
        {
            base.AppendDeviceXml(source);
            AppendDeviceInforXML(source);
            AppendDeviceToolsXML(source);
        }

        /// <summary>
        /// Writes one child element per FunctionNode key, named after the key, and each tool fills
        /// its own element. Because the key is used as an XElement name, it must be a valid XML
        /// name.
        /// </summary>
        protected virtual void AppendDeviceToolsXML(XElement source)
        {
            if (source != null)
            {
                foreach (string toolName in this.FunctionNode.Keys)
                {
                    XElement toolElement = new XElement(toolName);
                    source.Add(toolElement);
                    this.FunctionNode[toolName].AppendXml(toolElement);
                }
            }
        }

        /// <summary>
        /// Joins by plain concatenation, so fold must end with a separator; Save then appends
        /// ".quamevik".
        /// </summary>
        public virtual void Save(string fold, string filename)
        {
            Save(fold + filename);
        }

        /// <summary>
        /// Always writes to fullPath plus ".quamevik", even when fullPath already ends in that
        /// extension. Failures are logged and shown to the user, not rethrown.
        /// </summary>
        public virtual void Save(string fullPath)
        {
            try
            {
                // The document is declared standalone UTF-8 and carries a comment node before the
                // device root.
                XDocument xdoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("Quamevik device file"));

                XElement device = new XElement(QuamevikDeviceBase.NODE_NAME);

                xdoc.Add(device);

                this.AppendDeviceXml(device);

                // The XML is encrypted as it is written to disk, so the file cannot be read as
                // plain XML.
                CryptionService.EncryptXml(xdoc, fullPath + $".{QuamevikDeviceBase.FILE_EXTENSION}");
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
                MessageBoxService.Show($"Save File Error!!! Please retry.", DIAFrameMsgBox.LanguageManager.GetString("EPT_INFO"), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }
        #endregion

        #region Read File and Information
        /// <summary>
        /// For example, "C:\p\dev" becomes "C:\p\dev.quamevik" for reading, while ChangePath
        /// receives the unextended "C:\p\dev". "C:\p\dev.xml" is read as given and ChangePath is
        /// not called. A missing file returns silently.
        /// </summary>
        public override void Load(string fullPath)
        {
            string path = fullPath;
            
            // Only a path without an extension gets ".quamevik" appended, and only then does the file
            // object take the new path; a path with any extension is used as given.
            if (!System.IO.Path.HasExtension(fullPath))
            {
                 path += $".{QuamevikDeviceBase.FILE_EXTENSION}";
                 this.quamevikFile.ChangePath(fullPath);
            }
            

            if (IO.File.IsExist_File(path))
            {
                System.Xml.Linq.XDocument xdoc = CryptionService.DecryptXml(path);

                // Every QuamevikDevice element found is loaded in turn, so a file holding several would
                // apply each one over the last.
                if (xdoc != null && xdoc.Descendants(QuamevikDeviceBase.NODE_NAME).Count() > 0)
                {
                    foreach (XElement device in xdoc.Descendants(QuamevikDeviceBase.NODE_NAME))
                    {
                        this.LoadDeviceXml(device);
                    }
                }
                else if (xdoc == null)
                {
                    // A null result from DecryptXml is reported to the project exception manager
                    // without details and also written to the log.
                    var ex = new Exception("Get null from DecryptXml, File is incorrct.");

                    IoC.Get<PelreLin.DIAStudio.Interface.IProjectExceptionManager>().AddException(QuamevikDeviceBase.NODE_NAME, ex, bIsShowDetailException: false);
                    QuamevikDeviceBase.WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "doc is null", ex: null);
                }
            }

        }

        /// <summary>
        /// Applies base data, product info, then tools. Afterwards the tree node, if it already
        /// exists, is expanded.
        /// </summary>
        public override void LoadDeviceXml(XElement source)
        {
            base.LoadDeviceXml(source);

            ParserDeviceInforXML(source);

            LoadDeviceToolsXML(source);

            if (this.DeviceTreeNode != null)
            {
                this.DeviceTreeNode.IsExpanded = true;
            }
        }

        public void ParserDeviceInforXML(XElement source)
        {

        }

        /// <summary>
        /// For each key, the first element with that name anywhere below source is used, not only
        /// direct children. A missing element passes null to that tool's ParserXml.
        /// </summary>
        public void LoadDeviceToolsXML(XElement source)
        {
            if (source != null)
            {
                this.InitialTreeNodeForNodeLoadFile();

                foreach (string toolName in this.FunctionNode.Keys)
                {
                    XElement toolElement = source != null ? source.Descendants(toolName).FirstOrDefault() : null;
                    this.FunctionNode[toolName].ParserXml(toolElement);
                }
            }

        }
        private void InitialTreeNodeForNodeLoadFile()
        {
            var deviceTreeNode = this.DeviceTreeNode;
        }
        #endregion

        /// <summary>
        /// Frame 1 is the caller, so the log line names the method that called this, as in
        /// "[QuamevikDevice]QuamevikController/Save doc is null". needWriteToDebug is not used.
        /// </summary>
        public static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = @"", string otherMessage = @"", Exception ex = null)
        {
            // Frame 1 is the method that called this one; its declaring type and name make up the
            // logged prefix.
            var currentStackFlame = new StackTrace();
            var method = currentStackFlame.GetFrame(1).GetMethod();
            var className = method.ReflectedType.Name;
            var methodName = $"{ownTitle}{className}/{method.Name} {otherMessage}";
            // Without an exception only the message text is logged; with one, the exception goes
            // to LogService.Error along with the text.
            if (ex == null)
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(methodName);
                }

                return;
            }

            if (needWriteToLogFile)
            {
                LogService.Error(methodName, ex);
            }
        }
    }
}
