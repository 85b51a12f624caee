/*
 * Abstract base class for a PLC device in a project. The constructors build a shared PlcResource
 * and DeviceInfoObject, then create the communication, library, address, security and system-info
 * components. When a description file is present they also create the parameter and backup tools.
 * Most components are registered in the inherited tool-node map under fixed string keys, and those
 * keys also drive persistence: the device is written to an encrypted XML file or a project
 * structure and read back by matching the same keys. Checks against a connected controller block
 * on the communication process manager's callbacks. Dispose detaches events and releases each
 * component.
 */
using Path = System.IO.Path;
using Directory = System.IO.Directory;
using System;
using DelegateCommandHandler = PelreLin.DIAStudio.UIFramework.Commands.DelegateCommandHandler;
using ExtractExistingFileAction = Ionic.Zip.ExtractExistingFileAction;
using ProgressStatus = PelreLin.DranoVel.Product.Function.ProgressStatus;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Caliburn.Micro;
using System.Threading.Tasks;
using System.IO;
using System.Xml.Linq;
using System.Windows;

using PelreLin.DranoVel.IO;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Plc.Function.Communication;
using PelreLin.DranoVel.Plc.Function.Communication.Spec;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Compilation.Function.Resource;
using PelreLin.DranoVel.Plc.Function.Oscilloscope;
using PelreLin.DranoVel.Plc.Function.SystemErrInfo;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Programming.LibraryUI;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.Plc.Function.Security;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Address.Option;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Plc.Function.Programming;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.Plc.Modules.Menu;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using System.Threading;
using System.Globalization;
using PelreLin.DranoVel.Programming.Library.Device;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.IspProgramming.Function;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Plc.Function.DownloadBackupFile;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System.Reflection;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.PLC.Function.Communication;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Programming.Address.Edit;
using PelreLin.DranoVel.Programming.Address.View;
using PelreLin.DranoVel.IspProgramming.Address;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Data;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Security.Zip;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using ManagerLibrary = PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.Operator;
using PelreLin.DranoVel.Programming.Library.Parser;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.IO;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;

namespace PelreLin.DranoVel.PLC.Devices
{
    /// <summary>
    /// PLC Device Base.
    /// </summary>
    public abstract partial class PLCDeviceBase : DeviceBase, IController, IProgrammingDevice
    {
        #region Field

        /// <summary>
        /// Created once in InitialDevice as a PlcFile that wraps this device, and returned by the
        /// File override.
        /// </summary>
        private IFileInfo plcFile;
        private PlcResource plcResource;
        /// <summary>
        /// Shared state object handed to the breakpoint collection, the operation holder, the
        /// library, address and security components and the extra tool generator, so they all read
        /// the same online, run and edit flags.
        /// </summary>
        protected DeviceInfoObject deviceInfoObject;
        private DeviceOperationHolder deviceOperationHolder;
        private DeviceLibraryUtility deviceLibraryUtility;
        private MonitorFunction monitorFunction;
        private ProgrammingProjectFunction programmingProjectFunction;
        private LibraryFunction libraryFunction;
        private InstructionWizardManager instructionWizardManager;
        private IntelliSenseFunction intelliSenseFunction;
        private AddressFunction addressFunction;
        /// <summary>
        /// Same object the Communication property stores in the tool-node map under
        /// "PLCCommunication". It is also kept here as a typed field because
        /// InitialPlcAddressFunctionCore reaches its ProcessManager directly.
        /// </summary>
        private PlcCommunication communication;
        /// <summary>
        /// Stays null if the communication's ProcessManager was null when InitialCommunication ran.
        /// CheckDeviceIsTheSame and CheckPlcIdConsistent use it without a null check, so they
        /// require it to be set.
        /// </summary>
        private CommProcessManager communicationProcessMgr;

        /// <summary>
        /// Set only through the protected HardwareConfiguration setter. Dispose disposes it and
        /// clears it.
        /// </summary>
        private HardwareConfiguration hwCnfiguration;
        private SecurityManager securityManager;
        private PlcSystemInfoManager systemInfoManger;
        private ProgressData progressData = new ProgressData();
        /// <summary>
        /// Receives the shared DeviceInfoObject as the last step of InitialDevice.
        /// </summary>
        protected ExtraToolGenerator extraToolGenerator = new ExtraToolGenerator();

        /// <summary>
        /// Element name used when writing the device (Save, Clone) and when finding device content
        /// on load (Load searches descendants with this name), so the writer and the reader must
        /// agree on it.
        /// </summary>
        public const string NodeName = "PlcDevice";
        /// <summary>
        /// Appended with a dot by Save, and by Load when the given path has no extension.
        /// </summary>
        public const string FileExtension = "plc";
        protected DeviceNotCompileEnum deviceNotCompileEnum;
        #endregion

        #region Property

        public abstract PlcDeviceTypeCode DeviceTypeCode
        {
            get;
        }

        public virtual string ProductType
        {
            get;
        }


        public virtual bool IsCompiled
        {
            get;
        }

        /// <summary>
        /// Compilation is allowed by default; a derived device may override this.
        /// </summary>
        public virtual bool CanCompile
        {
            get;
        } = true;

        public virtual bool IsActiveControllerFucntion
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Written as the FwVersion attribute (SubVersion as FwSubVersion) by AppendDeviceInforXML
        /// and parsed back by ParserDeviceInforXML.
        /// </summary>
        public long MainVersion { get; protected set; }
        public long SubVersion { get; protected set; }

        public abstract IEnumerable<ProgResourceItem> ProgResourceList
        {
            get;
        }

        protected PlcResource PlcResource => this.plcResource;

        public virtual bool IsCompiling
        {
            get;
        }

        public bool IsChecking { get; }

        public bool IsStoppingCompileCheck { get; }

        /// <summary>
        /// These status properties read DeviceInfoObject on every access, so they reflect the
        /// latest SetToOnline or SetToOffline call and any controller state written into that
        /// object.
        /// </summary>
        public bool IsOnline => DeviceInfoObject.IsOnline;

        public bool IsRun => DeviceInfoObject.IsRun;

        public bool IsStop => !DeviceInfoObject.IsRun;

        public bool IsDebugMode => DeviceInfoObject.IsDebugMode;

        public bool IsOnlineEditMode => DeviceInfoObject.IsOnlineEditMode;
        public abstract IAddressOptionManager AddressOptionManager
        {
            get;
        }

        /// <summary>
        /// Replaced as a whole by SetDataExTableInfoList; nothing in this class fills it.
        /// </summary>
        public List<KeyValuePair<string, string>> DataExchangeTableInfoList
        {
            get;
            protected set;
        }
        #endregion

        /// <summary>
        /// Null when the parameterless constructor is used. InitialDevice branches on it for
        /// product data and for creating ParameterSetting and the download backup tool.
        /// </summary>
        internal PlcDdf DDF { get; private set; }
        public DeviceNotCompileEnum DeviceNotCompileEnum
        {
            get
            {
                return this.deviceNotCompileEnum;
            }
        }

        #region Public Overrides Properties

        public override IFileInfo File
        {
            get
            {
                return this.plcFile;
            }
        }
        #endregion

        #region Debug mode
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

        public LibraryFunction LibraryFunction
        {
            get
            {
                return this.libraryFunction;
            }
            protected set
            {
                libraryFunction = value;
            }
        }

        public InstructionWizardManager InstructionWizardManager
        {
            get
            {
                return this.instructionWizardManager;
            }
            protected set
            {
                instructionWizardManager = value;
            }
        }

        public IntelliSenseFunction IntelliSenseFunction
        {
            get
            {
                return intelliSenseFunction;
            }
            protected set
            {
                intelliSenseFunction = value;
            }
        }

        public MonitorFunction MonitorFunction
        {
            get
            {
                return this.monitorFunction;
            }
            protected set
            {
                this.monitorFunction = value;
            }
        }

        public HardwareConfiguration HardwareConfiguration
        {
            get
            {
                return this.hwCnfiguration;
            }
            protected set
            {
                this.hwCnfiguration = value;
            }
        }

        public ProgrammingProjectFunction ProgrammingProjectFunction
        {
            get
            {
                return programmingProjectFunction;
            }
            protected set
            {
                programmingProjectFunction = value;
            }
        }
        public AddressFunction AddressFunction
        {
            get
            {
                return addressFunction;
            }
            protected set
            {
                addressFunction = value;
            }
        }
        public CommProcessManager CommunicationProcessMgr
        {
            get
            {
                return communicationProcessMgr;
            }
            protected set
            {
                communicationProcessMgr = value;
            }
        }

        /// <summary>
        /// Backed by the tool-node map rather than a field. The setter uses an as-cast, so a value
        /// that is not a PlcCommunication is stored as null.
        /// </summary>
        public override IDeviceCommunication Communication
        {
            get
            {
                return GetToolNode<PlcCommunication>("PLCCommunication");

            }
            protected set
            {
                AddToolNode("PLCCommunication", value as PlcCommunication);
            }
        }

        /// <summary>
        /// Created lazily on first access. InitialDevice touches it right after DeviceInfoObject is
        /// created, so the holder exists before any component receives it.
        /// </summary>
        protected DeviceOperationHolder DeviceOperationHolder
        {
            get
            {
                if (deviceOperationHolder == null)
                    deviceOperationHolder = GetDeviceOperationHolder();
                return deviceOperationHolder;
            }
        }

        private DeviceOperationHolder GetDeviceOperationHolder()
        {
            // Each command's can-execute lambda reads DeviceInfoObject when it is evaluated. Check
            // and Compile are enabled while the device is editable, Online also needs IsConnected,
            // and Offline is enabled only while the device is online.
            var deviceOperationHolder = new DeviceOperationHolder
            {
                CheckOperation = new DelegateCommandHandler(Check, () => !this.DeviceInfoObject.CanNotEdit),
                CompileOperation = new DelegateCommandHandler(Compile, () => !this.DeviceInfoObject.CanNotEdit),
                OnlineOperation = new DelegateCommandHandler(Online, () => IsConnected && !this.DeviceInfoObject.CanNotEdit),
                OfflineOperation = new DelegateCommandHandler(Offline, () => this.DeviceInfoObject.IsOnline)


            };
            return deviceOperationHolder;
        }

        /// <summary>
        /// Lazily built utility whose import and export delegates point at the abstract
        /// ImportFileToUserDefinedLibrary and ExportFileInUserDefinedLibrary. Dispose clears both
        /// delegates.
        /// </summary>
        public DeviceLibraryUtility DeviceLibraryUtility
        {
            get
            {
                if (deviceLibraryUtility == null)
                {
                    deviceLibraryUtility = new DeviceLibraryUtility();
                    deviceLibraryUtility.ImportOperation = new DeviceLibraryUtility.ImportToUserDefinedLibraryOperation(this.ImportFileToUserDefinedLibrary);
                    deviceLibraryUtility.EmportOperation = new DeviceLibraryUtility.ExportFileInUserDefinedLibraryOperation(this.ExportFileInUserDefinedLibrary);
                }

                return deviceLibraryUtility;
            }
        }

        #endregion
        /// <summary>
        /// Stored under the key "ParameterSetting", the same string matched by
        /// GetLatestProjectDevice and by Load. Renaming the key here breaks saving and loading of
        /// this tool.
        /// </summary>
        public PlcParameterSetting ParameterSetting
        {
            get
            {
                return GetToolNode<PlcParameterSetting>("ParameterSetting");
            }
            internal set
            {
                AddToolNode("ParameterSetting", value);
            }
        }

        public SecurityManager SecurityManager
        {
            get
            {
                return securityManager;
            }
            set
            {
                securityManager = value;
            }
        }

        public PlcSystemInfoManager SystemInfoManger
        {
            get
            {
                return systemInfoManger;
            }
            set
            {
                systemInfoManger = value;
            }
        }

        /// <summary>
        /// Stored under "DownloadBackupFile". Neither GetLatestProjectDevice nor
        /// Load(Project_Device) handles this key, so the tool only reaches saved data through the
        /// XML tool loop.
        /// </summary>
        public PlcDownloadBackupFile DownloadBackupParameter
        {
            get
            {
                return GetToolNode<PlcDownloadBackupFile>("DownloadBackupFile");
            }
            internal set
            {
                AddToolNode("DownloadBackupFile", value);
            }
        }

        /// <summary>
        /// Both values come from DeviceInfoObject.MonitorAdaptor, so that adaptor must be set
        /// before they are read.
        /// </summary>
        public string AvgScanTime => DeviceInfoObject.MonitorAdaptor.AvgScanTime;

        public ushort ErrInfor
        {
            get
            {
                return DeviceInfoObject.MonitorAdaptor.ErrInfo;
            }
        }

        /// <summary>
        /// Stored under "PLC_DATA_TRACER". The DataLogger below uses "PlcDataLogger". Both keys are
        /// matched by name in GetLatestProjectDevice and Load.
        /// </summary>
        public PlcDataTracer DataTracer
        {
            get
            {
                return GetToolNode<PlcDataTracer>("PLC_DATA_TRACER");
            }
            internal set
            {
                AddToolNode("PLC_DATA_TRACER", value);
            }
        }
        public PlcDataLogger DataLogger
        {
            get
            {
                return GetToolNode<PlcDataLogger>("PlcDataLogger");
            }
            internal set
            {
                AddToolNode("PlcDataLogger", value);
            }
        }

        /// <summary>
        /// Fixed numeric addresses, given in hexadecimal, for the settings named by each property.
        /// Each is virtual so a device type with a different layout can return its own value.
        /// </summary>
        public virtual int IP1_modeAddress
        {
            get
            {
                return 0x8007;
            }
        }
        public virtual int IP1_ipAddress
        {
            get
            {
                return 0x8000;
            }
        }
        public virtual int IP1_maskAddress
        {
            get
            {
                return 0x8002;
            }
        }
        public virtual int GatewayAddress
        {
            get
            {
                return 0x8004;
            }
        }

        public virtual int IP2_modeAddress
        {
            get
            {
                return 0x8019;
            }
        }
        public virtual int IP2_ipAddress
        {
            get
            {
                return 0x8015;
            }
        }
        public virtual int IP2_maskAddress
        {
            get
            {
                return 0x8017;
            }
        }
        public virtual int OperatingModeAddress
        {
            get
            {
                return 0x8014;
            }
        }

        public virtual int IOModuleConfigSelectionAddress
        {
            get
            {
                return 0x03;
            }
        }

        /// <summary>
        /// retrieve opMode via ethernet2
        /// </summary>
        public Configuration.CommonModel.EnumData.DeviceData.Ethernet2_OperatingMode Ethernet2OpMode
        {
            // Returns None when no ParameterSetting exists. That happens when there is no DDF, or
            // when its constructor threw and the error was only logged in InitialDevice.
            get
            {
                if (null == ParameterSetting)
                {
                    return Configuration.CommonModel.EnumData.DeviceData.Ethernet2_OperatingMode.None;
                }

                return ParameterSetting.GetEthernet2OpMode();
            }
        }

        /// <summary>
        /// The only way this device reaches the network tree manager.
        /// GetNetworkTreeNodeManagerResource returns null while nothing is subscribed, and every
        /// data-exchange-table method checks for that.
        /// </summary>
        public event Func<INetworkTreeNodeManager> GetTreeNodeManagerResourceEvent;

        public virtual event EventHandler IsCompiledSuccess;

        public virtual event Action CompileFinish;


        #region Constructors/Destructor
        public PLCDeviceBase()
            : base(true)
        {
            InitialDevice();
        }

        /// <summary>
        /// DDF is assigned before InitialDevice runs because initialization reads product type,
        /// series, serial number and version data from it.
        /// </summary>
        public PLCDeviceBase(PlcDdf ddf)
            : base(ddf, true)
        {
            this.DDF = ddf;
            InitialDevice();
        }

        ~PLCDeviceBase()
        {

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Recover Data
        /// </summary>
        /// <param name="data"></param>
        public override void Recover(XElement data)
        {
            // Only the HWConfig child is restored. ParseHardwareConfig ignores a missing element.
            ParseHardwareConfig(data.Element("HWConfig"));
        }

        #region IController

        /// <summary>
        /// The base versions of the controller operations do nothing, and the library update
        /// methods report true. They are virtual so a concrete device can supply the real behavior.
        /// </summary>
        public virtual void Compile()
        {
            return;
        }

        /// <summary>
        /// compile with callback
        /// </summary>
        /// <param name="continueWith"></param>
        public virtual void Compile(Action continueWith)
        {
            return;
        }

        public virtual void ProjectCompile()
        {
            return;
        }
        public virtual bool UpdateLibraryToolBox()
        {
            return true;
        }
        public virtual bool UpdateSelectLibrary(string Company, string Title, string Version, string Series, string FileName, bool? IsEnableChanged, bool InstallLib = false)
        {
            return true;
        }
        public virtual void Check()
        {
            return;
        }

        public virtual void StopCompileCheck()
        {
            return;
        }

        public virtual void Run()
        {
            // The run command is sent only after the user confirms with OK; Cancel or closing the
            // box sends nothing. The command goes through the ProcessManager of the
            // PlcCommunication stored in the tool-node map.
            if (MessageBoxService.Show(this.Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_MENU_RUN") + "?", UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), "", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                (((IDeviceCommunication)(this.Communication)) as PlcCommunication).ProcessManager.ExeControllerRun();
            }
        }

        /// <summary>
        /// when occures stop operation
        /// </summary>
        public virtual void Stop()
        {
            // Same confirm-then-send pattern as Run, but for ExeControllerStop. The dialog title
            // is localized, while the question uses a fixed " stop?" suffix after the device name.
            if (MessageBoxService.Show(this.Name + " stop?", UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), "", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                (((IDeviceCommunication)(this.Communication)) as PlcCommunication).ProcessManager.ExeControllerStop();
            }
        }

        public virtual void Shutdown()
        {
        }

        public virtual void Restart()
        {
        }
        #endregion


        /// <summary>
        /// Shares ILCodeForUser throughout the project.
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetILCodeForUser()
        {
            // Returns null here. SaveIlForUserToProject writes no archive for a null list.
            return null;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// The order matters. DeviceInfoObject must exist before the operation holder (whose
        /// lambdas read it) and before ID and product data are copied into it. PlcResource must
        /// exist before the communication, system-info, security, parameter and backup tools, which
        /// all take it. Communication must exist before the address function, which writes into its
        /// ProcessManager.
        /// </summary>
        private void InitialDevice()
        {
            this.plcFile = new PlcFile(this);
            this.DeviceInfoObject = new DeviceInfoObject();
            this.DeviceInfoObject.BreakPointCollection = new PelreLin.DranoVel.Programming.UI.Utility.Module.BreakPointCollection(this.DeviceInfoObject);
            this.deviceInfoObject.DeviceOperationHolder = DeviceOperationHolder;
            // Copies the ID once here. Later changes are kept in sync by DeviceDataChanged and by
            // the two Load paths.
            this.DeviceInfoObject.ID = this.ID;
            if (this.DDF != null)
            {
                this.deviceInfoObject.ProductType = this.DDF.Product.ProdType;
                this.deviceInfoObject.ProductSeries = this.DDF.Product.ProdSeries;
                this.deviceInfoObject.ProductSubseries = this.DDF.Product.ProdSubseries;
            }
            // Subscribed so later Name and ID changes are mirrored into DeviceInfoObject.
            base.DataChanged += new DeviceEventHandler(DeviceDataChanged);
            this.plcResource = new PlcResource(this);

            InitialCommunication();
            InitialLibraryFunction();
            InitialPlcAddressFunction();
            InitialSecurityManager();
            InitialSystemInfo();
            if (DDF != null)
            {
                try
                {
                    // A failure here is logged and construction continues, leaving
                    // ParameterSetting unset. Ethernet2OpMode then reports None.
                    this.ParameterSetting = new PlcParameterSetting(this.plcResource, false, FieldbusType.Ethernet);
                }
                catch (Exception ex)
                {
                    LogService.Error("PlcParameterSetting Initial Error.", ex);
                }
                InitialDownloadBackupParameter();
            }

            this.extraToolGenerator.DeviceInfoObject = this.deviceInfoObject;



        }

        /// <summary>
        /// Online and Offline do nothing in the base. The communication disconnect and failure
        /// handlers call Offline, so an override decides what going offline actually does.
        /// </summary>
        public override void Online()
        {



        }

        public override void Offline()
        {
        }

        /// <summary>
        /// Produces a Copy_Item element holding a PlcDevice element with the full device XML,
        /// followed by the current hardware configuration. Any exception is recorded and null is
        /// returned, so callers must handle a null copy.
        /// </summary>
        public override XElement Clone()
        {
            try
            {
                XElement xElem = new XElement("Copy_Item");
                XElement content = new XElement(NodeName);
                xElem.Add(content);

                AppendDeviceXml(content);

                xElem.Add(AppendHardwareConfigForCloneDevice());

                return xElem;
            }
            catch (Exception e)
            {
                ErrorProcessor.Record(e);
                return null;
            }
        }

        protected virtual DeviceTreeNode CreateDeviceMainNodes()
        {
            // The tree label extension shows the product type in parentheses, and the context menu
            // is bound to the shared DeviceInfoObject so its commands follow the device state.
            DeviceTreeNode deviceTreeNode = new DeviceTreeNode(this, "/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Device.ico", null, null)
            {
                ExtensionName = "(" + DeviceDescription.Product.ProdType + ")"
            };
            deviceTreeNode.ContextMenuViewModel = new PlcDeviceTreeNodeMenu(deviceTreeNode, this.deviceInfoObject);
            return deviceTreeNode;
        }



        #region Communication

        protected virtual ITreeNodeItem GetCommunicationTreeNode()
        {
            // The node ID combines the device ID with a new GUID, so every call yields a distinct
            // node. Its Key is then set to the communication's name.
            ITreeNodeItem root = TreeNodeItem.Create(ID + "_" + Guid.NewGuid().ToString(), null, "/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Offline.ico");
            var communication = (this.Communication as PlcCommunication);
            root.Key = communication.Name;
            communication.AppendTreeNode(root);
            // When the communication setup is saved, two DataChanged notifications are raised (the
            // device name and "Description") as user modifications.
            this.Communication.Setup.Saved += (setup, modbusComm) =>
            {
                this.OnDataChanged(this.Name, SourceId.ModifyByUserOperation);
                this.OnDataChanged("Description", SourceId.ModifyByUserOperation);
            };
            return root;
        }
        #endregion

        #region #System Info
        protected virtual void InitialSystemInfoTreeNode(ITreeNodeItem treeNodeItem)
        {
            this.SystemInfoManger.AppendSystemInfoNode(treeNodeItem);
        }
        #endregion

        #region Security
        protected void InitialSecurityTreeNode(ITreeNodeItem mainNode)
        {
            this.SecurityManager.AppendSecurityNode(mainNode);
        }
        #endregion

        #region Programming

        /// <summary>
        /// Each Append...Node helper creates a child with a fixed Key, adds it under baseNode and
        /// returns it so the caller can attach further nodes beneath it.
        /// </summary>
        protected virtual ITreeNodeItem AppendMotionNode(ITreeNodeItem baseNode)
        {
            ITreeNodeItem motionNode = TreeNodeItem.Create("Motion");
            motionNode.Key = "BOP_Motion";
            motionNode.Glyph = ImageHelper.GetBitmapImage("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_Motion.ico");
            baseNode.Nodes.Add(motionNode);
            return motionNode;
        }

        protected virtual ITreeNodeItem AppendAuxiliaryNode(ITreeNodeItem baseNode)
        {
            ITreeNodeItem auxNode = TreeNodeItem.Create("Auxiliary", "/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Auxiliary.ico");
            auxNode.Key = "BOP_Auxiliary";
            baseNode.Nodes.Add(auxNode);
            return auxNode;
        }

        protected virtual ITreeNodeItem AppendWizardNode(ITreeNodeItem baseNode)
        {
            ITreeNodeItem wizardNode = TreeNodeItem.Create("Wizard");
            wizardNode.Key = "BOP_Wizard";
            baseNode.Nodes.Add(wizardNode);
            return wizardNode;
        }

        protected virtual ITreeNodeItem AppendCommisionNode(ITreeNodeItem baseNode)
        {
            ITreeNodeItem commissionNode = TreeNodeItem.Create("Commission");
            commissionNode.Key = "CMS_Commission";
            commissionNode.Glyph = ImageHelper.GetBitmapImage("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/CMS_Commission.ico");
            baseNode.Nodes.Add(commissionNode);
            return commissionNode;
        }

        protected virtual ITreeNodeItem AppendCommunicationNode(ITreeNodeItem baseNode)
        {
            ITreeNodeItem comNode = TreeNodeItem.Create("Communication");
            comNode.Key = "COM_Communication";
            baseNode.Nodes.Add(comNode);
            return comNode;
        }

        /// <summary>
        /// used in connecting to controller before offline
        /// </summary>
        /// <param name="info"></param>
        /// <param name="str"></param>
        /// <param name="result"></param>
        protected void GetControllerInfo(DeviceInfomation info, string str, ResultStatus result)
        {
            // Ignores str and result and overwrites CPUModuleNo with the DDF serial number parsed
            // as base 16. Convert.ToUInt16 throws if the text is not valid hexadecimal or exceeds
            // 0xFFFF.
            info.CPUModuleNo = Convert.ToUInt16(DDF.Product.SerialNumber, 16);
        }

        /// <summary>
        /// will attempt to get controller information and compare device info as well as plcId
        /// it will detect communication failure time out and controller inconsistency imformation as well as informing the user
        /// </summary>
        /// <param name="plcHasId">true for controller has plcId, 
        /// false for controller no plcId, when communication fails, value is set to false by default</param>
        /// <returns>true if the controller matches</returns>
        protected bool CheckDeviceIsTheSame(out bool plcHasId)
        {
            // Three sources can finish this task: the controller-information callback, the timeout
            // event and the scheduled cancellation. TrySetResult lets the first one win and
            // ignores the rest.
            var resultTcs = new TaskCompletionSource<bool>();
            // Written with Volatile in the callbacks and read with Volatile after the wait, so
            // this thread sees values set by whichever thread raised the event.
            bool isIdLocked = false;
            bool isCommunicationFailed = false;

            Action<DeviceInfomation, string, ResultStatus> controllerIdDelegate =
                (info, str, status) =>
                {


                    // Any non-success status counts as a communication failure, which selects the
                    // communication-fail message rather than the type-mismatch message.
                    if (status != ResultStatus.Success)
                    {
                        LogService.Error($"{nameof(CommProcessManager.ExeControllerInformation)} Result: {status}.");
                        Volatile.Write(ref isCommunicationFailed, true);
                        resultTcs.TrySetResult(false);

                        return;
                    }

                    ushort _ = 0;
                    // Controllers reporting one of these module numbers skip the serial-number
                    // comparison and go straight to the ID-lock check.
                    ushort[] mob5DirectPlcTypes = { 0x55, 0x56, 0x3050, 0x3051, 0x3053 };
                    if (!mob5DirectPlcTypes.Contains((ushort)info.CPUModuleNo))
                    {
                        // An optional "0x" prefix is removed before parsing as hex. For example, a
                        // serial of "0x1A" parses to 26, and the check passes only if CPUModuleNo
                        // is also 26. A serial that fails to parse is treated as a mismatch.
                        if (!ushort.TryParse(DDF.Product.SerialNumber.StartsWith("0x") ? DDF.Product.SerialNumber.Substring(2) : DDF.Product.SerialNumber, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out _)
                        || info.CPUModuleNo != _)
                        {
                            // The array is used only to build the logged error text. The actual
                            // comparison above uses the DDF serial number alone.
                            string[] allowTypes = { DDF.Product.SerialNumber,
                                "PLC67_AS100_SIM",
                                "PLC67_AS200_SIM",
                                "PLC67_AS300_SIM",
                                "PLC67_DVP_ES3_EX3_SIM",
                                "PLC67_DVP_SV3_SX3_SIM"};
                            LogService.Error($"CPUModuleNo is not included in [{string.Join(", ",allowTypes)}].");
                            resultTcs.TrySetResult(false);
                            return;
                        }
                    }

                    // PLCIDLock equal to 1 means the controller holds a PLC ID. This value is only
                    // set when the type check passed, so plcHasId stays false on every failure
                    // path.
                    Volatile.Write(ref isIdLocked, (ushort)(info.PLCIDLock) == (ushort)1);

                    resultTcs.TrySetResult(true);

                };
            // A timeout reported by the process manager is treated like any other communication
            // failure.
            Action<string, CommErrorInformation> timeOutDelegate =
                (errorMsg, errorInfo) =>
                {
                    LogService.Error($"{nameof(CommProcessManager.OnTimeOutEvent)} Result: {errorMsg ?? string.Empty}, {errorInfo}.");
                    Volatile.Write(ref isCommunicationFailed, true);
                    resultTcs.TrySetResult(false);
                };
            // Safety net in case neither event ever fires. After 200 seconds the registration
            // completes the task as a communication failure, so Wait cannot block forever.
            var timeoutCancellationTokenSource = new CancellationTokenSource();
            var timeoutCancellationTokenRegistration = timeoutCancellationTokenSource.Token.Register(
                () =>
                {
                    LogService.Error($"{nameof(CheckDeviceIsTheSame)}() => Cancelled as schedule.");
                    Volatile.Write(ref isCommunicationFailed, true);
                    resultTcs.TrySetResult(false);
                });
            // Handlers are attached before the request is sent, so a fast reply cannot be missed.
            // The finally block detaches them so later requests do not complete this task again.
            CommunicationProcessMgr.OnFinishGetControllerInformation += controllerIdDelegate;
            CommunicationProcessMgr.OnTimeOutEvent += timeOutDelegate;
            try
            {
                timeoutCancellationTokenSource.CancelAfter(TimeSpan.FromSeconds(200));

                CommunicationProcessMgr.ExeControllerInformation();

                // Blocks the calling thread until one of the three completions runs. The method is
                // therefore synchronous and should not be called where blocking is unacceptable.
                resultTcs.Task.Wait();
            }
            finally
            {
                CommunicationProcessMgr.OnTimeOutEvent -= timeOutDelegate;
                CommunicationProcessMgr.OnFinishGetControllerInformation -= controllerIdDelegate;
                timeoutCancellationTokenRegistration.Dispose();
                timeoutCancellationTokenSource.Dispose();
            }

            plcHasId = Volatile.Read(ref isIdLocked);

            // A communication failure is reported ahead of a mismatch. Both show an error box and
            // return false; true is returned only when the controller answered and matched.
            if (Volatile.Read(ref isCommunicationFailed))
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_CommunicationFail"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            else if (!resultTcs.Task.Result)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_DEVICE_TYPE_NOT_CONSISTENT"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// compares the controller's id with the program id of the project
        /// </summary>
        /// <param name="plcHasId"></param>
        /// <returns></returns>
        protected bool CheckPlcIdConsistent(bool plcHasId)
        {
            // trigger records that the comparison callback ran, and result records whether it
            // reported success.
            bool trigger = false;
            bool result = false;
            Action<string, ResultStatus> callback =
               (str, status) =>
               {
                   trigger = true;
                   if (status == ResultStatus.Success)
                   {
                       result = true;

                   }
                   else
                   {
                       result = false;
                   }
               };



            // Outcome table: controller has an ID and the project has a program ID, so the two are
            // compared on the controller. Controller has an ID but the project has none: error,
            // false. Controller has no ID but the project has one: error, false. Neither has an
            // ID: true with no dialog.
            if (plcHasId)
            {
                if (this.SecurityManager.SecurityData.HasProgramId)
                {
                    try
                    {
                        // The callback is attached before the comparison request and detached in
                        // finally, so it cannot fire for a later comparison.
                        CommunicationProcessMgr.OnFinishPLCIDCompareEvent += callback;

                        CommunicationProcessMgr.ExeControllerIDComparison(this.SecurityManager.SecurityData.ProgramId);

                        //Because of IO SIM Sync  design behavior, we can't use a syn function with call back. Using a wait-loop instead.
                        SpinWait.SpinUntil(() => trigger, 2000);
                    }
                    finally
                    {
                        CommunicationProcessMgr.OnFinishPLCIDCompareEvent -= callback;
                    }

                    // If the callback has not run within the 2000 ms spin, the result is unknown,
                    // so a communication failure is shown instead of an ID mismatch.
                    if (trigger == false)
                    {
                        
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_CommunicationFail"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), "", MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                }
                else
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), "", MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
            }

            else
            {
                if (this.SecurityManager.SecurityData.HasProgramId)
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PLC_ID"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), "", MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;

                }
                else
                {
                    return true;
                }
            }

            // Reached only when a comparison answer arrived. A non-success status shows the
            // inconsistent-ID error.
            if (!result)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), "", MessageBoxButton.OK, MessageBoxImage.Error);

            }

            return result;
        }

        protected void SetToOnline()
        {
            // Both the inherited IsOnLine flag and DeviceInfoObject.IsOnline are set, so
            // device-level checks and the shared state object agree.
            this.IsOnLine = true;
            this.DeviceInfoObject.IsOnline = true;
        }

        protected void SetToOffline()
        {
            this.IsOnLine = false;
            // Going offline also clears IsMonitorable. Monitoring must be re-enabled through
            // SetToMonitorable after the next connection.
            this.DeviceInfoObject.IsMonitorable = false;
            this.DeviceInfoObject.IsOnline = false;
        }

        protected void SetToMonitorable()
        {
            this.DeviceInfoObject.IsMonitorable = true;
        }

        protected virtual void InitialHWCONFIGTreeNode(ITreeNodeItem mainNode)
        {
            this.HardwareConfiguration.AppendHWConfigNode(mainNode);
        }

        protected virtual void InitialProgrammingTreeNode(ITreeNodeItem mainNode)
        {
            // The programming root node is appended first because every following manager hangs
            // its nodes under ProgrammingRootNode. The default, CANopen, EtherNet/IP produced and
            // consumed, and C global variable worksheets are initialized after the tree exists.
            this.ProgrammingProjectFunction.ProgrammingRootNodeManager.AppendProgrammingRootNode(mainNode);
            this.ProgrammingProjectFunction.LibraryTreeNodeManager.AppendLibraryManagerNode(this.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            this.ProgrammingProjectFunction.GlobalVarTreeNodeManager.AppendProgrammingGlobalVarMotherNodes(this.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            this.ProgrammingProjectFunction.DutTreeNodeManager.AppendDutMotherNode(this.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            this.ProgrammingProjectFunction.TaskTreeNodeManager.AppendTaskManagerNode(this.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            this.ProgrammingProjectFunction.PouTreeNodeManager.AppendProgramPouMotherNode(this.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            this.ProgrammingProjectFunction.PouTreeNodeManager.AppendFbPouMotherNode(this.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);

            this.ProgrammingProjectFunction.CResourceTreeNodeManager.AppendMotherNodes(this.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            this.ProgrammingProjectFunction.InitialDefaultGlobalVariableWorkSheet();
            this.ProgrammingProjectFunction.InitialCanOpenGlobalVariableWorkSheet();
            this.ProgrammingProjectFunction.InitialEipProducedTagGlobalVariableWorkSheet();
            this.ProgrammingProjectFunction.InitialEipConsumedTagGlobalVariableWorkSheet();
            this.ProgrammingProjectFunction.InitialCGlobalVariableWorkSheet();
        }

        protected virtual void InitialCommisionTreeNode(ITreeNodeItem mainNode)
        {
            // Builds the Commission branch: the monitor nodes go under it first, then an
            // oscilloscope node for DataTracer and one for DataLogger. Each is filled by its tool
            // before being added to the branch.
            var parent = AppendCommisionNode(mainNode);
            this.MonitorFunction.MonitorTreeNodeManager.AppendMonitorMotherNode(parent);


            ITreeNodeItem osciloNode = TreeNodeItem.Create(ID + "_" + Guid.NewGuid().ToString(), null, "/PelreLin.DranoVel.PI;component/Resources/Images/Commission/CMS_Osciliscope.ico");
            osciloNode.Key = "CMS_OSCILLOSCOPE_PLC_DATA_TRACER";
            this.DataTracer.AppendTreeNode(osciloNode);

            ITreeNodeItem dataLoggerNode = TreeNodeItem.Create(ID + "_" + Guid.NewGuid().ToString(), null, "/PelreLin.DranoVel.PI;component/Resources/Images/Commission/CMS_Osciliscope.ico");
            dataLoggerNode.Key = "CMS_OSCILLOSCOPE_PLC_DATA_LOGGER";
            this.DataLogger.AppendTreeNode(dataLoggerNode);

            parent.Nodes.Add(osciloNode);
            parent.Nodes.Add(dataLoggerNode);

            return;
        }

        protected virtual void InitialCommunication()
        {
            // The spec is derived from the shared resource, and the same communication object is
            // kept in the field and stored through the Communication property in the tool-node
            // map.
            IPlcCommunicationSpec spec = PlcCommunicationSpec.CreateWithResource(this.plcResource);
            communication = new PlcCommunication(this.plcResource, spec);
            this.Communication = communication;

            {
                // CommunicationProcessMgr is copied only when a process manager exists. Otherwise
                // it stays null, and later controller checks cannot run.
                if (communication.ProcessManager != null)
                {
                    CommunicationProcessMgr = communication.ProcessManager;
                }
            }

            // Call offline
            this.Communication.UnpredictedFailOccurred += this.OnCommunicationUnpredictedFailOccurred;

            // Call offline if connection is disconnecting
            this.Communication.Disconnecting += this.OnCommunicationDisconnecting;

        }
        #endregion

        protected virtual void InitialSystemInfo()
        {
            // Registered in the tool-node map under the manager's own Name, so it also takes part
            // in XML save and load through AppendDeviceToolsXML and ParserDeviceToolsXML.
            this.SystemInfoManger = new PlcSystemInfoManager(this.PlcResource);
            this.AddToolNode(this.SystemInfoManger.Name, this.SystemInfoManger);
        }

        protected virtual void InitialLibraryFunction()
        {
            this.LibraryFunction = new LibraryFunction();
            this.LibraryFunction.ApiLibraryManager = new ApiLibraryManager();
            this.LibraryFunction.ApiFileReader = IoC.Get<ApiFileReader>();
            #region Load API xml.
            // Everything from the last hyphen onward is dropped to find the resource folder. For
            // example, "ABC-X" becomes "ABC" and "A-B-C" becomes "A-B"; a type without a hyphen is
            // used unchanged.
            String Current_ProdType = this.DDF.Product.ProdType;
            if (Current_ProdType.Contains("-"))
            {
                Current_ProdType = Current_ProdType.Remove(Current_ProdType.LastIndexOf("-"));
            }

            // All resource paths are built from the process's current directory rather than the
            // application folder, so changing the working directory changes which files are found.
            string ApiFileName = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\AS_Series", Current_ProdType, Current_ProdType + "_API.xml");
            string ExcludeApiFileName = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\AS_Series", Current_ProdType, Current_ProdType + "_ExcludeAPI.txt");
            string IndexFile = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\AS_Series", "APIIndex_AS.txt");
            string IndexFile_EN = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\AS_Series", "APIIndex_AS_en_us.txt");
            string IndexFile_CN = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\AS_Series", "APIIndex_AS_zh_cn.txt");
            string IndexFile_TW = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\AS_Series", "APIIndex_AS_zh_tw.txt");

            #region init API manager
            // Each file is optional and is read only if it exists. The exclude-list path is passed
            // along whether or not that file exists. The index files add one language each to the
            // same API manager.
            if(System.IO.File.Exists(ApiFileName))
            {
                this.LibraryFunction.ApiFileReader.ReadApiFileToManager(ApiFileName, ExcludeApiFileName, this.DDF.Product.ProdType, this.LibraryFunction.ApiLibraryManager);
            }
            if(System.IO.File.Exists(IndexFile_EN))
            {
                this.LibraryFunction.ApiFileReader.ReadAPIIndexFile(IndexFile_EN, this.LibraryFunction.ApiLibraryManager, LanguageType.EN_US);
            }
            if(System.IO.File.Exists(IndexFile_CN))
            {
                this.LibraryFunction.ApiFileReader.ReadAPIIndexFile(IndexFile_CN, this.LibraryFunction.ApiLibraryManager, LanguageType.ZH_CN);
            }
            if(System.IO.File.Exists(IndexFile_TW))
            {
                this.LibraryFunction.ApiFileReader.ReadAPIIndexFile(IndexFile_TW, this.LibraryFunction.ApiLibraryManager, LanguageType.ZH_TW);
            }

            #endregion

            #endregion

            // The toolbox and command managers are created after the API data is loaded, and the
            // toolbox and compare managers get the shared DeviceInfoObject.
            this.LibraryFunction.LibraryToolboxManager = new ProgrammingToolboxManager(this.LibraryFunction.ApiLibraryManager, this.DeviceInfoObject);
            this.LibraryFunction.CompareCommandManager = new CompareCommandManager(this.DeviceInfoObject);
            this.LibraryFunction.LogicCommandManager = new LogicCommandManager(null);
        }

        protected virtual void InitialPlcAddressFunction()
        {
            // Address comment resources are looked up in the same series folder under the current
            // directory that InitialLibraryFunction uses.
            string addressCommentDirectory = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\AS_Series");

            InitialPlcAddressFunctionCore(addressCommentDirectory);
        }

        protected virtual void InitialPlcAddressFunctionCore(string addressCommentDirectory)
        {
            // Runs only while no AddressFunction exists, so repeated calls do not create a second
            // address tool node.
            if (this.AddressFunction == null)
            {
                var addressFunction = new PlcAddressFunction(this.PlcResource);
                this.AddToolNode(addressFunction.Name, addressFunction);
                addressFunction.AddressFunction = new AddressFunction();
                this.AddressFunction = addressFunction.AddressFunction;
                this.AddressFunction.DeviceInfoObject = this.DeviceInfoObject;
                this.AddressFunction.AddressManager = new IspAhAddressManager(AddressOptionManager);
                // The searched text is normalized first (unless empty) and then validated. Valid
                // addresses open the usage view, while invalid or empty ones, or a missing address
                // manager, show a warning instead.
                this.AddressFunction.AddressManager.OpenRegisterUsageView +=
                    (searchcStr) =>
                    {
                        if (!string.IsNullOrEmpty(searchcStr))
                        {
                            searchcStr = NormalizeUtility.NormalizeIspAddress(searchcStr);
                        }
                        if (AddressFunction.AddressManager?.IsValidUserKeyinVarAddressInCode(searchcStr) ?? false)
                        {
                            this.addressFunction.RegisterViewManager.OnRegisterUsage(searchcStr);
                        }
                        else
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_AddressNotAvailable"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Warning);
                        }
                    };
                // Gives the communication process manager the address rules. This requires
                // InitialCommunication to have already run, which InitialDevice ensures.
                this.communication.ProcessManager.deviceAddrOption = this.AddressFunction.AddressManager;

                this.AddressFunction.AddressUsageManager = new AddressUsageManager(this.AddressFunction.AddressManager);
                this.AddressFunction.AddressCommentManager = new AddressCommentManager(this.AddressFunction.AddressManager);
                this.AddressFunction.RegCmtImportManager = new IspRegCmtImportManager(this.AddressFunction);
                this.AddressFunction.RegCmtCopyManager = new IspRegCmtCopyManager(this.AddressFunction.AddressManager);

                string tmpPrdType = string.Empty;
                // Derives the key used to find comment files. For example, "DVP-ABC(TEC)" becomes
                // "ABC-TEC", "DVP-ABC" becomes "ABC", "XYZ-1" becomes "XYZ", and a type with
                // neither a "DVP-" prefix nor a hyphen gives an empty key.
                if (this.DDF.Product.ProdType.StartsWith("DVP-"))
                {
                    string key = this.DDF.Product.ProdType.Substring("DVP-".Length);
                    if (key.EndsWith("(TEC)"))
                    {
                        key = key.Substring(0, key.Length - "(TEC)".Length);
                        key = key + "-TEC";
                    }
                    tmpPrdType = key;
                }
                else if (this.DDF.Product.ProdType.Contains("-"))
                {
                    tmpPrdType = this.DDF.Product.ProdType.Remove(this.DDF.Product.ProdType.LastIndexOf("-"));
                }

                // The default comment XML and the system comment dictionaries are loaded from the
                // same directory and key, before the edit and view managers that use them are
                // created.
                this.AddressFunction.AddressCommentManager.LoadDefaultCommentXML(addressCommentDirectory, tmpPrdType);
                this.AddressFunction.AddressCommentManager.InitSysDefCmtDicts(addressCommentDirectory, tmpPrdType);
                this.AddressFunction.AddressEditManager = new PlcAddressEditManager(this.AddressFunction.AddressManager);
                this.AddressFunction.DeviceOperationHolder = DeviceOperationHolder;
                this.AddressFunction.RegisterViewManager = new IspAddressViewManager(this.AddressFunction);
                this.AddressFunction.RegisterTreeNodeManager = new AddressTreeNodeManager(this.AddressFunction.RegisterViewManager, DeviceOperationHolder);
                // The process manager is shared only if it exists. Otherwise AddressFunction keeps
                // whatever it had.
                if (this.CommunicationProcessMgr != null)
                {
                    this.AddressFunction.CommunicationProcessMgr = this.CommunicationProcessMgr;
                }



            }
        }
        protected virtual void InitialSecurityManager()
        {
            // The manager is registered as a tool node, and the current program ID is copied once.
            // SecurityData_PropertyChanged keeps the two in step afterwards.
            SecurityManager securityManager = new SecurityManager(this.PlcResource);
            this.SecurityManager = securityManager;
            AddToolNode(securityManager.Name, this.SecurityManager);
            this.DeviceInfoObject.ProgramId = this.SecurityManager.SecurityData.ProgramId;
            this.SecurityManager.DeviceInfoObject = DeviceInfoObject;
            this.SecurityManager.SecurityData.PropertyChanged += SecurityData_PropertyChanged;
        }

        protected virtual void InitialDownloadBackupParameter()
        {
            // Registered under the parameter's own Name and also through the
            // DownloadBackupParameter setter, which stores it under "DownloadBackupFile".
            var parameter = new PlcDownloadBackupFile(this.PlcResource);
            this.DownloadBackupParameter = parameter;
            this.AddToolNode(parameter.Name, this.DownloadBackupParameter);
        }

        public virtual string GetTagDeviceTypeIdx()
        {
            // Returns the text "255" unless a derived device overrides it.
            string id = 255.ToString();
            return id;
        }

        public virtual void GenerateSymbolConfigFile(string filePath, string projectName, string extFileName, bool saveFileNameAsID = false)
        {
        }
        #endregion //Protected Methods

        #region Private Methods
        //32 : D_retentive_lower_limit
        //33: D_retentive_upper_limit
        //34 : C_retentive_lower_limit
        //35 : C_retentive_upper_limit
        //38 :M_retentive_lower_limit
        //39 :M_retentive_upper_limit
        protected virtual void AssignRetainRange()
        {
            //only support auto generate d c m in ES/EX/SX/SV
            Dictionary<string, List<byte>> retainedAddressDicIndexList = new Dictionary<string, List<byte>>() { { "D", new List<byte>() { 32, 33 } }, { "M", new List<byte>() { 38, 39 } }, { "C", new List<byte>() { 34, 35 } } };
            // For each address type (D, M, C), the two listed parameters are read as lower and
            // upper bound. For example, D parameters holding "100" and "199" yield one retained
            // range 100..199. Both parameter texts are expected to parse as integers.
            foreach (var item in retainedAddressDicIndexList.Keys)
            {
                List<int> tmp = new List<int>();
                List<byte> ParameterRanges;
                retainedAddressDicIndexList.TryGetValue(item, out ParameterRanges);
                AddressInfo addressInfo;
                foreach (var parameterIndex in ParameterRanges)
                {
                    int i;
                    // Unparsable parameter text is skipped rather than recorded as zero.
                    if (Int32.TryParse(PlcResource.ParameterUnit.GetParameter((int)System.Convert.ToByte(parameterIndex)).BufferValueText, out i))
                    {
                        tmp.Add(i);
                    }
                }


                // Address types the address manager does not know are left untouched.
                if (AddressFunction.AddressManager.TryGetAddressInfo(item, out addressInfo))
                {

                    // Every existing retained range is removed before the new one is added, so
                    // each type ends with exactly one retained range, however many times this
                    // runs.
                    addressInfo.RangeCollection.RemoveAll((x) => x.IsRetained == true);
                    addressInfo.RangeCollection.Add(new Programming.Address.Range()
                    {
                        IsRetained = true,
                        LowerBound = tmp.ElementAt(0),
                        UpperBound = tmp.ElementAt(1)
                    });

                }
            }
        }

        protected bool IsFwVersionHigherThanThisVersion(int fst, int sec)
        {
            // Compares major.minor of DDF.CurrentVersion against fst.sec and returns true on
            // equality. For example, "2.5" with (2, 3) gives true, "2.3" with (2, 3) gives true,
            // and "1.9" with (2, 0) gives false. The version needs at least two numeric parts.
            string[] arr = this.DDF.CurrentVersion.Split('.');
            return Convert.ToInt32(arr[0]) > fst || (Convert.ToInt32(arr[0]) == fst && Convert.ToInt32(arr[1]) >= sec);
        }
        protected void SaveIlForUserToProject(string fullPath, string tmpFolderPath, List<string> ilCodeForUser)
        {
            try
            {
                // The archive path is fullPath plus ".diail"; Path.Combine with a single element
                // returns it unchanged.
                string illFullPath = Path.Combine(new string[] { fullPath + ".diail" });

                //when file exits, delete it first, since we want to overwrite it.
                if (System.IO.File.Exists(illFullPath))
                {
                    // Any existing archive is removed first. If the directories are missing or the
                    // list is null, no new archive is written and the old one is gone.
                    System.IO.File.Delete(illFullPath);
                }

                // Both the archive's directory and the temporary folder must already exist;
                // nothing is created here.
                if (Directory.Exists(Path.GetDirectoryName(illFullPath)) && Directory.Exists(tmpFolderPath))
                {
                    string illPath = Path.Combine(tmpFolderPath, "UndefinedForUser.CC");

                    //write user ill code to file
                    if (ilCodeForUser != null)
                    {
                        // The lines are written to UndefinedForUser.CC in the temporary folder
                        // using the system default encoding, then zipped flat into the archive
                        // with best compression.
                        System.IO.File.WriteAllLines(illPath, ilCodeForUser, System.Text.Encoding.Default);
                        ZipConfig zipConfig = ZipService.CreateZipConfig();
                        zipConfig.ZipName = illFullPath;
                        zipConfig.Selection = tmpFolderPath;
                        zipConfig.ZipType = ZipType.Flat;
                        zipConfig.ZipFiles.Add(illPath);
                        // This password must match the one LoadIlCodeForUser passes to UnzipOnce,
                        // or the archive cannot be read back.
                        zipConfig.Password = "ZIP_PASSWORD_PLACEHOLDER";
                        zipConfig.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;

                        ZipService.Zip(zipConfig);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so the caller cannot tell whether the archive
                // was written.
                LogService.Error("[SaveIlForUserToProject] Exception occurs", e);
                return;
            }
        }
        protected void LoadIlCodeForUser(string fullPath, out List<string> ilCodeForUser)
        {
            // Mirrors SaveIlForUserToProject. The archive is extracted into its own directory,
            // where UndefinedForUser.CC is then expected.
            string illFullPath = Path.Combine(new string[] { fullPath + ".diail" });
            string tmpFilePath = Path.GetDirectoryName(illFullPath);

            // Stays null when no archive exists or unzipping fails. If reading fails after the
            // list is created, the caller gets the lines read so far.
            ilCodeForUser = null;
            if (System.IO.File.Exists(illFullPath))
            {
                var unzipConfig = ZipService.CreateUnzipConfig();
                unzipConfig.ExtractLocation = tmpFilePath;
                unzipConfig.SelectFile = illFullPath;
                // An extracted file left from an earlier load is overwritten without prompting.
                unzipConfig.ExtractExisting = ExtractExistingFileAction.OverwriteSilently;
                try
                {
                    ZipService.UnzipOnce(unzipConfig, "ZIP_PASSWORD_PLACEHOLDER");
                    string illPath = Path.Combine(tmpFilePath, "UndefinedForUser.CC");
                    ilCodeForUser = new List<string>();
                    using (StreamReader sr = new StreamReader(illPath, System.Text.Encoding.Default))
                    {
                        while (!sr.EndOfStream)
                        {
                            string record = sr.ReadLine();
                            ilCodeForUser.Add(record);
                        }
                        sr.Close();
                    }
                    // The extracted text file is deleted after reading, leaving only the archive
                    // on disk.
                    FileInfo di = new FileInfo(illPath);
                    if (di != null)
                        di.Delete();
                }
                catch (Exception ex)
                {
                    // On any failure the extracted file is also deleted, and the error is reported
                    // to the project exception manager without being rethrown.
                    FileInfo di = new FileInfo(Path.Combine(tmpFilePath, "UndefinedForUser.CC"));
                    if (di != null)
                        di.Delete();
                    IProjectExceptionManager projectExceptionManager = IoC.Get<IProjectExceptionManager>();
                    projectExceptionManager.AddException("Programming", ex, false);
                }
            }
        }
        protected virtual void DeviceDataChanged(object Device, DeviceEventArgs args)
        {
            // Only the "Name" and "ID" messages are handled. Other data changes do not touch
            // DeviceInfoObject.
            if (args.Message == "Name")
            {
                this.DeviceInfoObject.Name = this.Name;
            }
            else if (args.Message == "ID")
            {
                this.DeviceInfoObject.ID = this.ID;
            }
        }
        public void Save(string fold, string filename)
        {
            // Folder and file name are joined by plain concatenation, so the folder must already
            // end with a path separator.
            this.Save(fold + filename);
        }

        public virtual void Save(string fullPath)
        {
            try
            {
                // The document holds one PlcDevice element filled by AppendDeviceXml and is
                // written encrypted to fullPath with ".plc" appended. Failures are recorded, not
                // rethrown.
                XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("Plc device file"));
                XElement content = new XElement(NodeName);
                doc.Add(content);
                AppendDeviceXml(content);
                CryptionService.EncryptXml(doc, fullPath + "." + FileExtension, null);


            }
            catch (Exception exception)
            {
                ErrorProcessor.Record(exception);
            }
        }

        public string CreateSaveDir(string directory)
        {
            // Creates directory/Name/ID and returns the innermost path. Directory.CreateDirectory
            // does nothing for folders that already exist.
            string localProjectPath = Path.Combine(directory, this.Name);
            Directory.CreateDirectory(localProjectPath);

            string localProjectDevicePath = Path.Combine(localProjectPath, this.ID.ToString());
            Directory.CreateDirectory(localProjectDevicePath);

            return localProjectDevicePath;
        }
        public override void AppendDeviceXml(XElement source)
        {
            // Writes base data, then device info attributes, then one child element per tool.
            // LoadDeviceXml reads them back in the same order.
            base.AppendDeviceXml(source);
            AppendDeviceInforXML(source);
            AppendDeviceToolsXML(source);
        }

        public void AppendDeviceInforXML(XElement source)
        {
            if (source != null)
            {
                // DeviceTypeCode is written as the enum name, which ParserDeviceInforXML turns
                // back into the enum with Enum.Parse.
                source.Add(new XAttribute("DeviceTypeCode", this.DeviceTypeCode.ToString()));
                //DDF info

                source.Add(new XAttribute("FwVersion", this.MainVersion));
                source.Add(new XAttribute("FwSubVersion", this.SubVersion));
                //DranoVel version
                string strGetDranoVelVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                source.Add(new XAttribute("SwVersion", strGetDranoVelVersion));
                // The save time is recorded, but no loader here reads it back.
                source.Add(new XAttribute("Date", DateTime.Now));

                XElement DeviceDescriptionElement = new XElement("DeviceDescription", new XAttribute("CurrentVersion", this.DeviceDescription.CurrentVersion), new XAttribute("ProductCode", this.DeviceDescription.Product.ProdCode), new XAttribute("ProductClass", this.DeviceDescription.Product.ProdClassCode));
                source.Add(DeviceDescriptionElement);



            }
        }

        public void AppendDeviceToolsXML(XElement source)
        {
            if (source != null)
            {
                // Each tool's map key becomes its element name. ParserDeviceToolsXML finds the
                // element again by that key, so keys must be valid XML names.
                foreach (string key in this.FunctionNode.Keys)
                {
                    XElement childs = new XElement(key);
                    source.Add(childs);
                    this.FunctionNode[key].AppendXml(childs);
                }
            }
        }
        public override Project_Device GetLatestProjectDevice()
        {
            var result = base.GetLatestProjectDevice();
            // The flag is set on the project structure before the tool sections are attached.
            result.IsNotLoadFromXML = true;
            foreach (KeyValuePair<string, IToolNode> value in this.FunctionNode)
            {
                // Only these five keys are copied into the project structure; any other tool node
                // is left out. Each cast assumes the tool returns the matching project type.
                switch (value.Key)
                {
                    case "PLCCommunication":
                        result.Communication = (Project_Communication)value.Value.GetLatestProjectStructure();
                        break;

                    case "ParameterSetting":
                        result.ParameterSetting = (Project_ParameterSetting)value.Value.GetLatestProjectStructure();
                        break;

                    case "PLC_DATA_TRACER":
                        result.DataTracer = (Project_DataTracer)value.Value.GetLatestProjectStructure();
                        break;

                    case "PlcDataLogger":
                        result.DataLogger = (Project_DataLogger)value.Value.GetLatestProjectStructure();
                        break;

                    case "HWCONFIG":
                        result.HardwareConfiguration = (Project_HardwareConfiguration)value.Value.GetLatestProjectStructure();
                        break;
                }
            }
            return result;
        }

        public override void Load(Project_Device projectDevice)
        {
            if (projectDevice == null)
            {
                // A null project device is rejected before any state changes.
                throw new ArgumentNullException("projectDevice");
            }
            base.Load(projectDevice);
            this.deviceInfoObject.ID = this.ID;

            // After the base load may change ID, the shared info object and the tree node content
            // are updated to the new ID.
            this.DeviceTreeNode.ChangeContentID(this.ID);

            foreach (string key in this.FunctionNode.Keys)
            {
                switch (key)
                {
                    case "PLCCommunication":
                    case "PLC_DATA_TRACER":
                    case "PlcDataLogger":
                        FunctionNode[key].LoadProjectStructure(projectDevice);
                        break;

                    // ParameterSetting is loaded right after the hardware configuration, because
                    // the Ethernet mode depends on it. It is skipped in its own case to avoid
                    // loading it twice, so it is never loaded when no HWCONFIG tool exists.
                    case "HWCONFIG":
                        this.FunctionNode[key].LoadProjectStructure(projectDevice);
                        //load ethernet mode.
                        if (this.FunctionNode.TryGetValue("ParameterSetting", out IToolNode parameterSetting))
                        {
                            parameterSetting.LoadProjectStructure(projectDevice);
                        }

                        break;

                    case "ParameterSetting":
                        break;
                }

            }
        }
        public override void Load(string fullPath)
        {
            string filePath = fullPath;
            // A path without an extension gets ".plc". A path with any other extension is used as
            // given.
            if (!Path.HasExtension(fullPath))
            {
                filePath += "." + PLCDeviceBase.FileExtension;
            }
            if (PelreLin.DranoVel.IO.File.IsExist_File(filePath))
            {
                XDocument Doc = null;
                try
                {
                    // A decryption failure is reported to the project exception manager and leaves
                    // Doc null, so nothing is loaded and no error reaches the caller.
                    Doc = CryptionService.DecryptXml(filePath, null);

                }
                catch (Exception ex)
                {
                    var _projectExceptionManager = UIFrameworkManager.GetManager<IProjectExceptionManager>();
                    _projectExceptionManager.AddException("LoadPlcFile", ex, false);
                }

                if (Doc != null)
                {
                    // Every PlcDevice element in the document is loaded in turn. A file normally
                    // holds one, as written by Save.
                    foreach (XElement source in Doc.Descendants(NodeName))
                    {
                        LoadDeviceXml(source);

                    }
                }
            }
        }

        public override void LoadDeviceXml(XElement source)
        {
            // ID is synced into the info object and tree node before the info and tool sections
            // are parsed.
            base.LoadDeviceXml(source);
            this.deviceInfoObject.ID = this.ID;

            this.DeviceTreeNode.ChangeContentID(this.ID);
            ParserDeviceInforXML(source);
            ParserDeviceToolsXML(source);

        }

        public void ParserDeviceInforXML(XElement source)
        {
            if (source != null)
            {
                try
                {
                    String Str_DeviceTypeCode = source.Attribute("DeviceTypeCode")?.Value;
                    // A missing attribute makes Enum.Parse or long.Parse throw. The error is
                    // recorded and the remaining version fields keep their earlier values.
                    PlcDeviceTypeCode enu_DeviceTypeCode = (PlcDeviceTypeCode)Enum.Parse(typeof(PlcDeviceTypeCode), source.Attribute("DeviceTypeCode")?.Value);
                    // Checked only in debug builds. In release builds a different type code is
                    // accepted silently.
                    System.Diagnostics.Debug.Assert(this.DeviceTypeCode == enu_DeviceTypeCode, "Enum Parser 的型態不符合");
                    //Latest flash firmware version
                    this.MainVersion = long.Parse(source.Attribute("FwVersion")?.Value);
                    this.SubVersion = long.Parse(source.Attribute("FwSubVersion")?.Value);

                }
                catch (Exception e)
                {
                    ErrorProcessor.Record(e);
                }
            }
        }
        public void ParserDeviceToolsXML(XElement source)
        {
            if (source != null)
            {
                foreach (string key in FunctionNode.Keys)
                {
                    // Takes the first descendant with the tool's key anywhere below the device
                    // element. Tools with no element keep their current state.
                    XElement childs = source != null ? source.Descendants(key).FirstOrDefault() : null;
                    if (childs != null)
                    {
                        this.FunctionNode[key].ParserXml(childs);
                    }
                }
            }
        }

        #region Project Upload/Download
        protected async Task DataExTableUploadToDeviceAsync(UploadItem dataExchangeTable, bool labelDifferentStillExecuteIsChecked, CancellationToken cancellationToken = default)
        {
            // When no network manager is available, the item is marked completed and successful so
            // an upload run does not wait on it.
            var networkTreeNodeManager = this.GetNetworkTreeNodeManagerResource();
            if (networkTreeNodeManager != null)
            {
                await networkTreeNodeManager.NetworkTreeNodeManager_DataExTableUploadFromDeviceEventForProjectUploadAsync(this, dataExchangeTable, labelDifferentStillExecuteIsChecked, cancellationToken: default);
            }
            else
            {
                dataExchangeTable.ProgressStatus = ProgressStatus.Completed;
                dataExchangeTable.ResultStatus = PelreLin.DranoVel.Product.Function.ResultStatus.Success;
                dataExchangeTable.SetStatus(UploadStatus.Success);
            }
        }

        protected Tuple<bool?, string> SyncDataExTableInfo()
        {
            // Returns null when no network manager is available.
            return GetNetworkTreeNodeManagerResource()?.NetworkTreeNodeManager_SyncDataExTableInfoForProjectDownload(ID);
        }

        protected Task DataExTableDownloadToDeviceAsync(DownloadItem dataExchangeTable, bool labelDifferentStillExecuteIsChecked, CancellationToken cancellationToken = default)
        {
            // Falls back to a completed task when no network manager exists, so callers can always
            // await the result.
            return GetNetworkTreeNodeManagerResource()?.NetworkTreeNodeManager_DataExTableDownloadToDeviceEventForProjectDownloadAsync(
                inTargetDevice: this,
                dataExchangeTable: dataExchangeTable,
                labelDifferentStillExecuteIsChecked: labelDifferentStillExecuteIsChecked,
                cancellationToken: cancellationToken)
                ?? Task.CompletedTask;
        }
        public bool DataExTableDownloadToDevice_EIP()
        {
            var isEIPTypeDataExTableProject = false;
            var networkTreeNodeManager = this.GetNetworkTreeNodeManagerResource();
            if (networkTreeNodeManager != null)
            {
                // Reports false when no network manager is available.
                isEIPTypeDataExTableProject = networkTreeNodeManager.NetworkTreeNodeManager_DataExTableDownloadToDeviceEventForEIP(this);
            }
            return isEIPTypeDataExTableProject;
        }

        public IDataExTableInfo SyncDataExTableOnlineInfo()
        {
            return GetNetworkTreeNodeManagerResource()?.NetworkTreeNodeManager_SyncDataExTableOnlineInfoFromNW(ID);
        }

        public void SetDataExTableInfoList(List<KeyValuePair<string, string>> dataExchangeTableInfoList)
        {
            this.DataExchangeTableInfoList = dataExchangeTableInfoList;
        }
        #endregion
        #region Get NetworkTreeNodeManager Resource
        public INetworkTreeNodeManager GetNetworkTreeNodeManagerResource()
        {
            // With several subscribers, invoking a multicast Func returns the last subscriber's
            // result. With none, it returns null.
            return this.GetTreeNodeManagerResourceEvent?.Invoke();
        }
        #endregion Get NetworkTreeNodeManager Resource

        private XElement AppendHardwareConfigForCloneDevice()
        {
            // The flag true is passed to the hardware configuration's XML export used by Clone.
            return this.HardwareConfiguration.GetHWConfigCurrentCfgXML(true);

        }

        private void ParseHardwareConfig(XElement data)
        {
            if (data != null)
            {
                this.HardwareConfiguration.ParserXml(data);
            }
        }

        public string GetPLCDownloadPassword()
        {
            // Returns an empty string when no up/download info exists. The setters below do
            // nothing in that case, and the remember flag reads as false.
            string retPwd = "";
            if (this.UpDownloadInfo != null)
            {
                retPwd = this.UpDownloadInfo.DownloadDevicePassword;
            }
            return retPwd;
        }

        public void SetPLCDownloadPassword(string password)
        {
            if (this.UpDownloadInfo != null)
            {
                this.UpDownloadInfo.DownloadDevicePassword = password;
            }
        }

        public bool GetPLCDownloadPasswordRememberFlag()
        {
            bool rememberFlag = false;
            if (this.UpDownloadInfo != null)
            {
                rememberFlag = this.UpDownloadInfo.DownloadDevicePasswordRememberIsChecked;
            }
            return rememberFlag;
        }

        public void SetPLCDownloadPasswordRememberFlag(bool flag)
        {
            if (this.UpDownloadInfo != null)
            {
                this.UpDownloadInfo.DownloadDevicePasswordRememberIsChecked = flag;
            }
        }
        #endregion //Private Methods

        protected virtual void UnSubscribeEvents()
        {
            // Undoes the subscriptions made in InitialCommunication and InitialSecurityManager.
            // The security handler is removed only if SecurityData still exists.
            this.Communication.UnpredictedFailOccurred -= this.OnCommunicationUnpredictedFailOccurred;

            // Call offline if connection is off
            this.Communication.Disconnecting -= this.OnCommunicationDisconnecting;
            if (this.SecurityManager?.SecurityData != null)
            {
                this.SecurityManager.SecurityData.PropertyChanged -= SecurityData_PropertyChanged;

            }

        }

        public override void Dispose()
        {
            // Events are detached first so no handler runs on a half-disposed device. The
            // operation and library delegates are cleared so they no longer point back at this
            // instance.
            this.UnSubscribeEvents();
            if (this.deviceOperationHolder != null)
            {
                this.deviceOperationHolder.CheckOperation = null;
                this.deviceOperationHolder.CompileOperation = null;
                this.deviceOperationHolder.OfflineOperation = null;
                this.deviceOperationHolder.OnlineOperation = null;
            }
            if (this.intelliSenseFunction != null)
            {
                this.intelliSenseFunction.Dispose();
            }
            if (this.deviceLibraryUtility != null)
            {
                this.deviceLibraryUtility.ImportOperation = null;
                this.deviceLibraryUtility.EmportOperation = null;

            }
            if (this.hwCnfiguration != null)
            {
                this.hwCnfiguration.Dispose();
                this.hwCnfiguration = null;
            }
            // Disposal goes through the property, so clearing it calls AddToolNode with null under
            // "DownloadBackupFile".
            if (this.DownloadBackupParameter != null)
            {
                this.DownloadBackupParameter.Dispose();
                this.DownloadBackupParameter = null;
            }
            if (this.programmingProjectFunction != null)
            {
                this.programmingProjectFunction.Dispose();
            }
            if (this.libraryFunction != null)
            {
                this.libraryFunction.Dispose();
            }
            if (this.instructionWizardManager != null)
            {
                instructionWizardManager.Dispose();
            }

            if (this.addressFunction != null)
            {
                this.addressFunction.Dispose();
            }

            this.ParameterSetting?.Dispose();
            this.systemInfoManger?.Dispose();
            this.securityManager?.Dispose();
           this.DDF?.Dispose();

            // Communication is disposed only if it implements IDisposable. The shared PlcResource
            // is disposed after every component that was built on it.
            if (this.Communication != null && this.Communication is IDisposable communcationDisposable)
            {
                communcationDisposable.Dispose();
            }

            this.plcResource?.Dispose();

            // Fields are cleared after disposal so later access sees null rather than a disposed
            // object. Base.Dispose runs last.
            this.systemInfoManger = null;
            this.securityManager = null;
            this.DDF = null;
            this.intelliSenseFunction = null;
            this.addressFunction = null;
            this.programmingProjectFunction = null;
            this.libraryFunction = null;
            this.instructionWizardManager = null;
            this.monitorFunction = null;
            base.Dispose();
        }
        #region Event Handler
        private void OnCommunicationDisconnecting(object sender, EventArgs e)
        {
            // Both communication events go offline only if the device is currently online, so
            // repeated notifications cause at most one Offline call per session.
            if (this.IsOnline)
            {
                this.Offline();
            }
        }

        private void OnCommunicationUnpredictedFailOccurred(IDeviceCommunication communication)
        {
            if (this.IsOnline)
            {
                this.Offline();
            }
        }

        void SecurityData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only ProgramId changes are mirrored into DeviceInfoObject; other SecurityData
            // properties are ignored.
            if (e.PropertyName == "ProgramId")
            {
                this.DeviceInfoObject.ProgramId = this.SecurityManager.SecurityData.ProgramId;
            }
        }
        #endregion
        #region Abstract 
        /// <summary>
        /// Import and export are left to each device type. ImportFileToUserDefinedLibrary and
        /// ExportFileInUserDefinedLibrary are also reached through the DeviceLibraryUtility
        /// delegates.
        /// </summary>
        public abstract void ImportToProjectTree(XDocument doc, IEnumerable<Node> importList);
        public abstract void ImportCsvToProjectTree(string filePath, IEnumerable<Node> importList);

        public abstract void ImportIspToProjectTree(XDocument doc, IEnumerable<Node> importList);
        public abstract void ImportToUserDefinedLibrary(IEnumerable<Node> importList, string fileName);
        public abstract void ImportFileToUserDefinedLibrary(string filePath);

        public abstract void ExportInProjectTree(IEnumerable<Node> exportList, string passowrd);
        public abstract void ExportFileInUserDefinedLibrary(IEnumerable<PelreLin.DranoVel.Programming.Library.LibraryManager.PLCLibraryItem> exportList);
        #endregion Abstract
    }
}
