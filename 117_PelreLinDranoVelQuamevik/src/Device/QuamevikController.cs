/*
 * Represents one controller device in the programming environment. It builds the device's
 * subsystems, registers each one as a tool node under a fixed string key, and reads them back
 * through typed properties that look up the same keys. The constructor builds communication,
 * parameter setting, programming, EtherCAT, oscilloscope and motion in a set order around one
 * shared QuamevikControllerResource. Hardware configuration and I/O mapping are created only when
 * State becomes Created in a standard project. Compile turns the hardware, motion and EtherCAT
 * setup into a tree of Corner.Device entries, fills in each entry's PLC variable type from its
 * product code, and hands the tree to the programming compiler. Event handlers keep motion axis
 * mappings and worksheets in step with EtherCAT modules and hardware axes.
 */
using System;
using IAxis = PelreLin.DranoVel.Motion.Definition.IAxis;
using Directory = System.IO.Directory;
using Path = System.IO.Path;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using System.Windows.Media.Imaging;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Monitor;
using System.Linq;
using System.IO;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Project;
using System.Xml.Linq;
using PelreLin.DranoVel.Delta;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.ProjectFile.Latest;
using ICSharpCode.AvalonEdit.CodeCompletion;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System.Windows;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Quamevik.Function.Communication;
using PelreLin.DranoVel.Quamevik.Function.Communication.Spec;
using PelreLin.DranoVel.Quamevik.Function.Communication.Monitor;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Quamevik.Function.Communication.Download;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.Quamevik.Function.Communication.Upload;
using PelreLin.DranoVel.Quamevik.Function.HWConfig;
using PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter;
using Corner;
using PelreLin.DranoVel.Quamevik.Function.IOMapping;
using PelreLin.DranoVel.Quamevik.Function.EtherCAT;
using PelreLin.DranoVel.Quamevik.Function.Oscilloscope;
using PelreLin.DranoVel.Quamevik.Function.Motion;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Quamevik.Function.Communication.Online;
using PelreLin.DranoVel.Quamevik.Function.Programming;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Quamevik;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.EtherCATComponentAdapter.Model;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Event;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Checker.Option;
using PelreLin.DranoVel.CornerProgramming.Function;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.CornerProgramming.Compilation;
using PelreLin.DranoVel.Quamevik.Function;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.CornerProgramming.Project;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.UpDownloadInfo;
using IODevice = PelreLin.DranoVel.EtherCATComponentAdapter.Model.Device;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Motion.Definition;
using AxisType = PelreLin.DranoVel.Motion.Definition.AxesType;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DIAStudio.EtherCATComponentAdapter.Database;
using PelreLin.DIAStudio.Quamevik.Function.Communication.Download;

namespace PelreLin.DranoVel.QUAMEVIK.Device
{
    /// <summary>
    /// Serves as its own find/replace and batch-replace provider: the FindReplace and
    /// BatchReplaceRegister overrides near the end return this instance. Most members reach their
    /// data through tool nodes looked up by key, so they depend on the Initial* steps having
    /// registered those nodes.
    /// </summary>
    public class QuamevikController : QuamevikDeviceBase, IProgrammingDevice, IProgrammingProjectInfo, INotifyPropertyChanged, IFindReplace, IBatchReplaceRegister
    {
        /// <summary>
        /// Becomes true only after base.Dispose has returned. If Dispose throws partway, the flag
        /// stays false and a later call starts the whole sequence again.
        /// </summary>
        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// Holds the device tree node. ConfigureTreeNodes fills it on its first call and returns it
        /// on every later call. InitialControllerFunction passes whatever it holds at that moment
        /// to the programming constructor, cast with as, so a value that is not a DeviceTreeNode
        /// arrives there as null.
        /// </summary>
        protected ITreeNodeItem controllerDeviceNode = null;

        /// <summary>
        /// Holds the resource object created in InitialControllerFunction from this controller. The
        /// communication spec and almost every subsystem receive it: communication, parameter
        /// setting, programming, EtherCAT, oscilloscope, motion, hardware configuration, I/O
        /// mapping and both transfer managers. It stays null if DDF is null, because that method
        /// returns before creating it.
        /// </summary>
        private QuamevikControllerResource quamevikControllerResource;

        /// <summary>
        /// Created in InitialUpDownload. It stays null if its constructor throws, because that
        /// failure is only logged.
        /// </summary>
        private QuamevikDownloadManager quamevikDownloadManager;

        private QuamevikUploadManager quamevikUploadManager;

        /// <summary>
        /// Root download item, built lazily by the DownloadItem getter and cleared by
        /// InitialUpDownload so that the getter rebuilds it.
        /// </summary>
        private DownloadItem deviceDownloadItem;

        private UploadItem deviceUploadItem;

        /// <summary>
        /// Filled only by InitialDownloadFunction, with EtherCAT first and Programming second.
        /// InitialControllerFunction clears it first, so running that setup again does not add
        /// duplicate entries.
        /// </summary>
        private List<IQuamevikDownloadFunction> downloadFunctions = new List<IQuamevikDownloadFunction>();

        private List<IQuamevikUploadFunction> uploadFunctions = new List<IQuamevikUploadFunction>();

        #region Properties

        #region internal property
        /// <summary>
        /// Created in InitialControllerFunction. Both ScopeSearchLogic instances, the one for the
        /// oscilloscope and the one for the import search tag manager, are built on it. It stays
        /// null if its constructor throws.
        /// </summary>
        internal PelreLin.DranoVel.IntelliSense.Function.IntelliSenseFunction
            intelliSenseFunction
        { get; private set; }

        #endregion internal property

        /// <summary>
        /// The controller subscribes to this event itself, in InitialControllerFunction, to react
        /// to State changes. It unsubscribes in Dispose.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public event System.Action CompileFinish;

        /// <summary>
        /// Like most members below, this reads through Programming, so it relies on the
        /// "QuamevikProgramming" tool node registered in InitialControllerFunction.
        /// </summary>
        public AddressFunction AddressFunction
        {
            get { return this.Programming.AddressFunction; }
        }

        public string AvgScanTime
        {
            get { return "0"; }
        }

        /// <summary>
        /// Compilation is allowed exactly when the shared DeviceInfoObject does not report
        /// CanNotEdit.
        /// </summary>
        public bool CanCompile
        {
            get { return !this.Programming.DeviceInfoObject.CanNotEdit; }
        }

        /// <summary>
        /// Explicit interface implementation. After InitialPlcProgrammingProjectFunction,
        /// Programming.DeviceInfoObject is the controller's own DeviceInfoObject, so both paths
        /// return the same object.
        /// </summary>
        DeviceInfoObject IProgrammingDevice.DeviceInfoObject
        {
            get { return this.Programming.DeviceInfoObject; }
        }

        public DeviceNotCompileEnum DeviceNotCompileEnum
        {
            get
            {
                // Returns this constant whatever the device state is.
                return DeviceNotCompileEnum.NotHaveMCPS05HMI;
            }
        }

        public ushort ErrInfor { get { return 0; } }

        public bool IsActiveControllerFucntion
        {
            get { return true; }
        }

        public override bool IsCompiled
        {
            get
            {
                // Both parts must report compiled. A successful programming compile alone still
                // reads as not compiled while EtherCAT is not compiled.
                return this.Programming.CompileFunction.IsCompiled
                    && EtherCAT.IsCompiled;
            }
        }

        public bool IsOnline
        {
            // Reads Offline, Online, MonitorAdaptor_CommErrorEvent and both communication-failure
            // handlers base their decisions on this flag.
            get { return this.Programming.DeviceInfoObject.IsOnline; }
        }

        public LibraryFunction LibraryFunction
        {
            get { return this.Programming.LibraryFunction; }
        }

        public MonitorFunction MonitorFunction
        {
            get
            {
                // There is no separate monitor function. Monitoring goes through the
                // MonitorAdaptor that InitialPlcOnlineManager attaches to DeviceInfoObject.
                return null;
            }
        }

        string IProgrammingDevice.Name
        {
            get { return this.Name; }
        }

        public override string ProductType
        {
            get { return null; }
        }

        public ProgrammingProjectFunction ProgrammingProjectFunction
        {
            get { return this.Programming.ProgrammingProjectFunction; }
        }

        public IEnumerable<PelreLin.DranoVel.Programming.Compilation.Function.Resource.ProgResourceItem>
            ProgResourceList
        {
            // Returns an empty sequence rather than null, so callers can enumerate it without a
            // null check.
            get { return Enumerable.Empty<PelreLin.DranoVel.Programming.Compilation.Function.Resource.ProgResourceItem>(); }
        }

        public virtual List<string> GetILCodeForUser()
        {
            return null;
        }

        #region IProgrammingProjectInfo
        /// <summary>
        /// ProjectName is compared with "Corner" in the Loaded branch of the State handler.
        /// ProjectDriectory is combined there with Name to form the device file path. ProjectType
        /// is assigned in InitialControllerFunction from the runtime type.
        /// </summary>
        public string ProjectName { get; set; }
        public string ProjectDriectory { get; set; }
        public ProgrammingProjectType ProjectType { get; set; }
        #endregion

        /// <summary>
        /// Backing field for State. Only the State setter assigns it.
        /// </summary>
        private StateOfCreateProgrammingProject state;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged,
        /// so each one reruns QuamevikController_PropertyChanged.
        /// </summary>
        public StateOfCreateProgrammingProject State
        {
            get { return state; }
            set
            {
                state = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("State"));
            }
        }

        public override DownloadItem DownloadItem
        {
            get
            {
                // The cache is built once. Tool nodes registered later are not added as children
                // unless deviceDownloadItem is set back to null, as InitialUpDownload does, so the
                // next read rebuilds the tree.
                if (deviceDownloadItem == null)
                {
                    deviceDownloadItem = new DownloadItem(Name, string.Empty, false, "");
                    if (FunctionNode != null && FunctionNode.Count > 0)
                    {
                        foreach (IToolNode toolNode in FunctionNode.Values)
                        {
                            if (toolNode.DownloadItem != null)
                            {
                                // The link is made in both directions, so each child can find this
                                // root through ParentNode.
                                deviceDownloadItem.SetChildItem(toolNode.DownloadItem);
                                toolNode.DownloadItem.ParentNode = deviceDownloadItem;
                            }
                        }
                    }
                }

                return deviceDownloadItem;
            }
            set
            {
                // A null assignment is ignored and the cached item is kept. Only InitialUpDownload
                // clears the cache.
                if (value != null)
                {
                    deviceDownloadItem = value;
                }
            }
        }

        public override UploadItem UploadItem
        {
            get
            {
                // Unlike DownloadItem, no child items are attached here. Each QuamevikNodeBase
                // tool node handles its own upload item in InitialUploadItem.
                if (deviceUploadItem == null)
                {
                    deviceUploadItem = new UploadItem(Name, string.Empty, false, "");
                }

                return deviceUploadItem;
            }
            set
            {
                if (value != null)
                {
                    deviceUploadItem = value;
                }
            }
        }

        public List<IQuamevikDownloadFunction> DownloadFunctions
        {
            // Returns the live list, so anything a caller adds or removes changes what this
            // controller holds.
            get { return downloadFunctions; }
        }

        public List<IQuamevikUploadFunction> UploadFunctions
        {
            get { return uploadFunctions; }
        }

        /// <summary>
        /// Maps a product code to a library type name, using one table for the MCS-QUAMEVIK series and
        /// another for all other series. Some codes map to an empty string. An unknown code returns
        /// null, because FirstOrDefault yields a default pair whose Value is null.
        /// </summary>
        public string GetPlcVariableType(string qipCode)
        {
            // The table is built again on every call. Both series share the axis, motion and
            // empty-string entries and differ only in the driver and physical axis types.
            Dictionary<string, string> plcVariableTypes;

            if (this.DeviceDescription.Product.ProdSeries == "MCS-QUAMEVIK")
            {
                // For example, on this series "000A000005110010" gives
                // "DL_QUAMEVIK.QuamevikDriver". The same code is not a key in the other table, so
                // there it gives null.
                plcVariableTypes = new Dictionary<string, string>
                {
                    { "000A000005110010", "DL_QUAMEVIK.QuamevikDriver" },
                    { "0003000102210310", "" },
                    { "000A000006030000", "DL_QUAMEVIK.PhysicalLocalAxisDriver" },
                    { "000A000101210100", "" },
                    { "000A000106080000", "" },
                    { "000A000006000000", "DL_MC.DMC_MOK_REF" },
                    { "000A000006010000", "DL_MC.AXIS_REF" },
                };
            }
            else
            {
                // For example, "000A000006010000" gives "DL_MC.AXIS_REF" here as well as in the
                // MCS-QUAMEVIK table.
                plcVariableTypes = new Dictionary<string, string>
                {
                    { "000A000005110000", "DL_VH3000.DMC_VH3000_REF" },
                    { "0003000102210310", "" },
                    { "000A000006030000", "DL_VH3000.DMC_VH_AXIS_REF" },
                    { "000A000101210100", "" },
                    { "000A000106080000", "" },
                    { "000A000006000000", "DL_MC.DMC_MOK_REF" },
                    { "000A000006010000", "DL_MC.AXIS_REF" },
                };
            }

            // A linear search over the pairs, compared with == and therefore case-sensitive.
            return plcVariableTypes.FirstOrDefault(pair => pair.Key == qipCode).Value;
        }

        /// <summary>
        /// Assumes the hardware configuration is an QuamevikHardwareConfiguration, which exists only
        /// after a standard project has finished initializing.
        /// </summary>
        public List<PelreLin.DranoVel.Tag.Variable> SetPlcVariables(string qipCode, string varName, GlobalVarSheetType varSheetType)
        {
            return (this.HardwareConfiguration as QuamevikHardwareConfiguration).IOMappingTableManager.SetPLCVariables(qipCode, varName, varSheetType);
        }

        /// <summary>
        /// Each property in this group reads and writes the FunctionNode entry under a fixed string
        /// key. The Append*TreeNode methods and FunctionNode checks look up the same key strings,
        /// so a key changed here must change there too.
        /// </summary>
        public override IDeviceCommunication Communication
        {
            get { return this.GetToolNode<QuamevikCommunication>("QUAMEVIKCommunication"); }
            // The value is cast with as. A communication object of any other type is therefore
            // registered as null under this key.
            protected set { this.AddToolNode("QUAMEVIKCommunication", value as QuamevikCommunication); }
        }

        public IQuamevikParameterSetting ParameterSetting
        {
            get { return this.GetToolNode<QuamevikParameterSetting>("ParameterSetting"); }
            protected set { this.AddToolNode("ParameterSetting", value as QuamevikParameterSetting); }
        }

        /// <summary>
        /// Nothing is registered under "QuamevikHWConfig" until State becomes Created in a standard
        /// project. Before that, and in library projects, this property has no registered node
        /// behind it.
        /// </summary>
        public IQuamevikHardwareConfiguration HardwareConfiguration
        {
            get { return this.GetToolNode<QuamevikHardwareConfiguration>("QuamevikHWConfig"); }
            protected set { this.AddToolNode("QuamevikHWConfig", value as QuamevikHardwareConfiguration); }
        }

        /// <summary>
        /// AvailabilityChanged and MasterSlaveList.CollectionChanged are hooked right after this
        /// node is assigned in InitialControllerFunction.
        /// </summary>
        public IQuamevikEtherCAT EtherCAT
        {
            get { return this.GetToolNode<QuamevikEtherCAT>("EtherCAT"); }
            protected set { this.AddToolNode("EtherCAT", value as QuamevikEtherCAT); }
        }

        /// <summary>
        /// Registered only by InitialIOMappingManager, which runs from the Created state handler
        /// and only when EtherCAT is present. EtherCAT_AvailabilityChanged and Dispose both use it.
        /// </summary>
        public IOMappingManager IOMappingManager
        {
            get { return this.GetToolNode<IOMappingManager>("HWC_IOMAP_IOMAPPING"); }
            protected set { this.AddToolNode("HWC_IOMAP_IOMAPPING", value); }
        }

        public QuamevikOscilloscope Oscilloscope
        {
            get { return this.GetToolNode<QuamevikOscilloscope>("QuamevikOscilloscope"); }
            protected set { this.AddToolNode("QuamevikOscilloscope", value); }
        }

        public QuamevikProgramming Programming
        {
            get { return this.GetToolNode<QuamevikProgramming>("QuamevikProgramming"); }
            // The setter is internal. InitialControllerFunction assigns either a
            // LibQuamevikProgramming or a QuamevikProgramming here.
            internal set { this.AddToolNode("QuamevikProgramming", value); }
        }

        public QuamevikDownloadManager DownloadManager
        {
            get { return quamevikDownloadManager; }
        }

        public QuamevikUploadManager UploadManager
        {
            get { return quamevikUploadManager; }
        }

        #endregion Properties

        #region Constructors and Destructors

        /// <summary>
        /// Runs none of the Initial* steps, so no resource, subsystem, tool node or transfer
        /// manager is created.
        /// </summary>
        public QuamevikController()
        {
        }

        /// <summary>
        /// The order matters. The EtherCAT database is initialized before InitialControllerFunction
        /// builds QuamevikEtherCAT. Communication is created there before InitialToolFunction hooks its
        /// events. InitialUpDownload runs last, because DownloadItem collects the children of tool
        /// nodes that must already be registered.
        /// </summary>
        public QuamevikController(QuamevikDdf ddf)
            : base(ddf)
        {
            InitialEtherCATModel();
            InitialControllerFunction();
            InitialToolFunction();
            InitialUpDownload();
        }

        ~QuamevikController()
        {
            // Relies on disposedValue, so a controller that has already been disposed does nothing
            // more here.
            this.Dispose();
        }

        /// <summary>
        /// The teardown order is: stop the communication functions, detach communication events,
        /// own State handler and compile-success handler, dispose I/O mapping and motion, detach
        /// the library handler, dispose communication, then run the base teardown.
        /// </summary>
        public override void Dispose()
        {
            if (!this.disposedValue)
            {
                // The cast is with as, so a communication of another type skips both the stop call
                // and the event detaching.
                var communication = this.Communication as QuamevikCommunication;

                if (communication != null)
                {
                    communication.ProcessManager?.ExeStopAllCommunicationFunction();
                    communication.UnpredictedFailOccurred -= OnCommunicationUnpredictedFailOccurred;
                    communication.Disconnecting -= OnCommunicationDisconnecting;
                }
                PropertyChanged -= QuamevikController_PropertyChanged;

                this.Programming.CompileFunction.CompileSuccesEvent -=
                    Compiler_CompileSucess;

                this.IOMappingManager?.Dispose();
                this.MotionManager?.Dispose();

                if (this.ProgrammingProjectFunction?.ProgrammingProject?.LibraryManager != null)
                {
                    this.ProgrammingProjectFunction.ProgrammingProject.LibraryManager.DataModified
                        -= LibraryManagerDataModifiedHandler;
                }

                // Communication is disposed after the other subsystems and their handlers have
                // been released, and before the base class tears down.
                if (this.Communication != null && this.Communication != null)
                {
                    this.Communication.Dispose();
                }

                base.Dispose();

                this.disposedValue = true;
                System.GC.Collect();
            }
        }

        #endregion Constructors and Destructors

        #region Initial Functions

        private void InitialUpDownload()
        {
            // Clearing both caches makes the getters below rebuild the root items from the tool
            // nodes registered by now. That is why this step runs last in the constructor.
            deviceDownloadItem = null;
            deviceUploadItem = null;
            UpDownloadInfo = new UpDownloadInfoBase();
            // Each manager is built in its own try, so a failure in the download manager still
            // lets the upload manager be created. The field of a failed manager stays null.
            try
            {
                var downloadItem = DownloadItem;
                quamevikDownloadManager = new QuamevikDownloadManager(quamevikControllerResource, Programming.CompileFunction, downloadItem);
            }
            catch (Exception e)
            {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "QuamevikDownloadManager Initial Error.", e);
            }

            try
            {
                var uploadItem = UploadItem;
                quamevikUploadManager = new QuamevikUploadManager(quamevikControllerResource, uploadItem);
            }
            catch (Exception e)
            {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "QuamevikUploadManager Initial Error.", e);
            }
        }

        /// <summary>
        /// Each subsystem is built inside its own try, and a failure is only logged. Later steps
        /// still run and may find that subsystem's tool node missing. Communication comes first
        /// because it supplies CommunicationProcessMgr, which the programming and EtherCAT
        /// constructors take.
        /// </summary>
        private void InitialControllerFunction()
        {
            if (DDF == null)
            {
                // Returning here leaves quamevikControllerResource and every subsystem unset.
                QuamevikDeviceBase.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "DDF is null");
                return;
            }

            quamevikControllerResource = new QuamevikControllerResource(this);

            DownloadFunctions.Clear();
            try
            {
                var spec = QuamevikCommunicationSpec.CreateWithResource(quamevikControllerResource);
                this.Communication = new QuamevikCommunication(quamevikControllerResource, spec);
                // Stores the communication's process manager for the programming, EtherCAT and
                // online setup below. InitialCommunicationFunction later reads it again from the
                // same object.
                this.CommunicationProcessMgr = ((QuamevikCommunication)Communication).ProcessManager;
            }
            catch (Exception e)
            {
                LogService.Error("QuamevikCommunication Initial Error.", e);
            }

            try
            {
                this.ParameterSetting = new QuamevikParameterSetting(quamevikControllerResource);

            }
            catch (Exception e)
            {
                LogService.Error("QuamevikParameterSetting Initial Error.", e);
            }

            try
            {
                // The project kind follows the runtime type. An QuamevikLibrary instance is a library
                // project and gets LibQuamevikProgramming.
                ProjectType = (this is QuamevikLibrary) ? ProgrammingProjectType.LibraryProject : ProgrammingProjectType.StandardProject;
                // Read once before the branch, so both programming variants receive the same
                // compiler configuration path.
                string cornerConfigFilePath = this.DeviceDescription.GetCornerContent().CompilerConfigPath;

                if (this is QuamevikLibrary)
                {
                    this.Programming = new LibQuamevikProgramming(
                        CommunicationProcessMgr,
                        quamevikControllerResource,
                        this.DeviceOperationHolder,
                        this.DeviceInfoObject,
                        this,
                        controllerDeviceNode as DeviceTreeNode,
                        cornerConfigFilePath);
                }
                else
                {
                    this.Programming = new QuamevikProgramming(
                        CommunicationProcessMgr,
                        quamevikControllerResource,
                        this.DeviceOperationHolder,
                        this.DeviceInfoObject,
                        this,
                        controllerDeviceNode as DeviceTreeNode,
                        cornerConfigFilePath);
                }

                // The three view managers learn whether this is a standard project. The POU view
                // receives the access specifiers supported for FUNCTION_BLOCK and the method view
                // those for METHOD. The DUT view gets only the flag.
                ProgrammingProjectFunction.PouViewManager.IsStandardProject = this.ProjectType == ProgrammingProjectType.StandardProject;
                ProgrammingProjectFunction.PouViewManager.AccessSpecifierSupportList =
                    ProgrammingProjectFunction.PouOptionManager.GetAccessSpecifierSupport(PouType.FUNCTION_BLOCK);

                ProgrammingProjectFunction.MethodViewManager.IsStandardProject = this.ProjectType == ProgrammingProjectType.StandardProject;
                ProgrammingProjectFunction.MethodViewManager.AccessSpecifierSupportList =
                    ProgrammingProjectFunction.PouOptionManager.GetAccessSpecifierSupport(PouType.METHOD);

                ProgrammingProjectFunction.DutViewManager.IsStandardProject = this.ProjectType == ProgrammingProjectType.StandardProject;

                // Programming data changes are forwarded as device data changes under this
                // controller's Name, tagged with SourceId.Programming.
                Programming.OnDataChanged += (s, e) =>
                {
                    OnDataChanged(Name, SourceId.Programming);
                };

                // Registered under "QuamevikMonitorTable", the key AppendCommissionNode looks for.
                // If the returned object is not an IToolNode, the cast throws and the shared catch
                // logs it as a programming initialization error.
                AddToolNode("QuamevikMonitorTable", (IToolNode)this.Programming.InitialQuamevikMonitorFunction());
            }
            catch (Exception e)
            {
                LogService.Error("QuamevikProgramming Initial Error.", e);
            }

            try
            {
                // Built after Programming, because both take CommunicationProcessMgr and the
                // EtherCAT handlers assume the programming project exists.
                this.EtherCAT = new QuamevikEtherCAT(
                    this.quamevikControllerResource,
                    this.CommunicationProcessMgr);
                // EtherCAT_AvailabilityChanged toggles tag tables, I/O mapping and servo mappings.
                // The collection handler keeps axis worksheets and servo mappings in step as
                // EtherCAT modules are added or removed.
                this.EtherCAT.AvailabilityChanged += EtherCAT_AvailabilityChanged;
                this.EtherCAT.MasterSlaveList.CollectionChanged += EtherCAT_MasterSlave_CollectionChanged;
            }
            catch (Exception e)
            {
                LogService.Error("QuamevikEtherCAT Initial Error.", e);
            }

            // Hooked after the subsystems exist, because the State handler uses
            // quamevikControllerResource and EtherCAT.
            this.PropertyChanged += QuamevikController_PropertyChanged;

            try
            {
                // Built on the current programming project. The second constructor argument is
                // passed as null.
                this.intelliSenseFunction =
                    new PelreLin.DranoVel.IntelliSense.Function.IntelliSenseFunction(
                        this.ProgrammingProjectFunction.ProgrammingProject, null);

                // The oscilloscope gets its own ScopeSearchLogic instance, with Guid.Empty and
                // function block members shown. InitialPlcProgrammingProjectFunction creates a
                // separate instance with the same settings for the import search tag manager.
                var searchLogic =
                    new ScopeSearchLogic(
                        this.intelliSenseFunction,
                        Guid.Empty)
                    {
                        CanShowFbMember = true,
                    };

                this.Oscilloscope = new QuamevikOscilloscope(quamevikControllerResource)
                {
                    ProgrammingVariableSearchLogic = searchLogic,
                    ProgrProject = this.ProgrammingProjectFunction.ProgrammingProject,
                    VarAddrManager = this.Programming.ProgrammingProjectFunction.VarAddressManager,
                    SearchBaseTypes =
                        this.ProgrammingProjectFunction
                            .VariableOptionManager
                            .GetBaseTypeList
                            .Where(x =>
                            {
                                // Only elementary types whose DataType is
                                // OSCILLOSCOPE_SHIFT_INITIAL are dropped. Elementary types of any
                                // other data type, and all non-elementary types, are kept.
                                var type = x as ElementaryType;

                                if (x is ElementaryType)
                                {
                                    return !(type.DataType == ElementaryDataType.OSCILLOSCOPE_SHIFT_INITIAL);
                                }

                                return true;
                            }),
                };
            }
            catch (Exception e)
            {
                LogService.Error("QuamevikOscilloscope Initial Error.", e);
            }

            #region Motion
            try
            {
                // Registered under "MotionControl" through the MotionManager setter. Compile, the
                // EtherCAT handlers and the axis handlers all reach motion through that key.
                this.MotionManager =
                    new QuamevikMotionManager(
                        this.quamevikControllerResource,
                        this.Programming.DeviceInfoObject);
            }
            catch (Exception e)
            {
                LogService.Error("QuamevikMotionControl Initial Error.", e);
            }
            #endregion

            // These four run outside any try, after every subsystem above has been attempted. An
            // exception from them propagates out of the constructor.
            this.InitialDownloadFunction();
            this.InitialPlcProgrammingProjectFunction();
            this.InitialPlcMonitorFunction();
            this.InitialPlcOnlineManager();
        }

        private void InitialDownloadFunction()
        {
            // The order of the list is EtherCAT first, then Programming.
            this.DownloadFunctions.Add((IQuamevikDownloadFunction)this.EtherCAT);
            this.DownloadFunctions.Add((IQuamevikDownloadFunction)this.Programming);
        }

        private void InitialEtherCATModel()
        {
            // Runs first in the constructor, ahead of the QuamevikEtherCAT model built in
            // InitialControllerFunction.
            DatabaseEnvironmentManager.InitializeDatabase();
        }

        private void InitialPlcProgrammingProjectFunction()
        {
            // From here on, Programming.DeviceInfoObject and the controller's DeviceInfoObject are
            // the same object. IsOnline, CanCompile and the online setup all read that one object.
            this.Programming.DeviceInfoObject = this.DeviceInfoObject;

            var searchLogic =
                new ScopeSearchLogic(
                    this.intelliSenseFunction,
                    Guid.Empty)
                {
                    CanShowFbMember = true,
                };

            // Product type and series come from the now-shared DeviceInfoObject. SearchBaseTypes
            // receives the unfiltered base type list, unlike the oscilloscope's filtered one.
            ProgrammingProjectFunction.ImportSearchTagManager = new CornerImportSearchTagManager()
            {
                ProductType = this.Programming.DeviceInfoObject.ProductType,
                ProductSeries = this.Programming.DeviceInfoObject.ProductSeries,
                ProgrammingProject = ProgrammingProjectFunction.ProgrammingProject,
                KeyWordManager = ProgrammingProjectFunction.KeyWordManager,
                ProgrammingVariableSearchLogic = searchLogic,
                SearchBaseTypes =
                        ProgrammingProjectFunction
                            .VariableOptionManager
                            .GetBaseTypeList
            };

            // Dispose detaches this handler. On each successful compile it raises
            // IsCompiledSuccess and saves the cache.
            this.Programming.CompileFunction.CompileSuccesEvent +=
                this.Compiler_CompileSucess;

            // Dispose detaches this handler through a null-checked chain. The handler refreshes
            // the library toolbox only when the event asks for a UI update.
            ProgrammingProjectFunction.ProgrammingProject.LibraryManager.DataModified += LibraryManagerDataModifiedHandler;
        }

        /// <summary>
        /// Called only from the Created branch of the State handler, and only when EtherCAT exists.
        /// A failure is logged, and IOMappingManager then has no registered node.
        /// </summary>
        private void InitialIOMappingManager()
        {
            try
            {
                var mappingManager = new IOMappingManager(this.quamevikControllerResource);
                this.IOMappingManager = mappingManager;
            }
            catch (Exception e)
            {
                LogService.Error("QuamevikIOMapping Initial Error.", e);
            }
        }

        /// <summary>
        /// Because the State setter always raises, each assignment of Created builds and registers
        /// a new hardware configuration again. Each assignment of Loaded runs the library and cache
        /// steps again. Other property names and other State values fall through without action.
        /// </summary>
        private void QuamevikController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(State))
            {
                if (State == StateOfCreateProgrammingProject.Created)
                {
                    // Library projects get no hardware configuration, no I/O mapping and no module
                    // variables.
                    if (ProjectType != ProgrammingProjectType.StandardProject)
                    {
                        return;
                    }

                    try
                    {
                        var hardwareConfiguration = new QuamevikHardwareConfiguration(quamevikControllerResource);
                        // The node is registered first and only then read back through the
                        // property, so the Axes handler is attached to the registered instance.
                        HardwareConfiguration = hardwareConfiguration;
                        HardwareConfiguration.AxisSettingResource.Axes.CollectionChanged += Axes_CollectionChanged;
                        // UpdateOnlineChangeId runs on every hardware configuration data change.
                        // Load detaches it while loading and reattaches it afterwards.
                        hardwareConfiguration.OnDataChanged += UpdateOnlineChangeId;

                        if (this.EtherCAT != null)
                        {
                            InitialIOMappingManager();
                        }

                        // Creates the module variables for product code "000A000006000000" under
                        // the name "Mok" in the MC global variable sheet. GetPlcVariableType maps
                        // that code to "DL_MC.DMC_MOK_REF".
                        quamevikControllerResource.SetModuleVariables("000A000006000000", "Mok", GlobalVarSheetType.MC);

                    }
                    catch (Exception ex)
                    {
                        LogService.Error("QuamevikHWConfig Initial Error.", ex);
                    }
                }
                else if (State == StateOfCreateProgrammingProject.Loaded)
                {
                    ReadOnlyObservableCollection<ILibraryObject> libList = null;
                    // Only the first repository is consulted. With no repositories, libList stays
                    // null and neither project type installs anything.
                    if (ProgrammingProjectFunction.ProgrammingProject.LibraryManager.LibRepositoryManager.LibraryRepositories.Count > 0)
                    {
                        libList = ProgrammingProjectFunction.ProgrammingProject.LibraryManager.LibRepositoryManager.LibraryRepositories[0].Libraries;
                    }

                    var libraryManager = ProgrammingProjectFunction.ProgrammingProject.LibraryManager;

                    switch (ProjectType)
                    {
                        case ProgrammingProjectType.StandardProject:
                            if (libList != null)
                            {
                                AddStandardDefaultLibraries(libList, libraryManager);
                            }
                            break;
                        case ProgrammingProjectType.LibraryProject:
                            // A library project named "Corner" is excluded, so it never adds a
                            // library with its own display name. Other library projects add the
                            // "Corner" library, as non-system, when the repository has it and it
                            // is not installed yet.
                            if (libList != null && ProjectName != "Corner")
                            {
                                var cornerLib = libList.FirstOrDefault(lib => lib.DisplayName == "Corner");
                                if (cornerLib != null && !libraryManager.Libraries.Any(l => l.DisplayName == cornerLib.DisplayName))
                                {
                                    libraryManager.AddLibrary(libraryManager.GetProgrammingLibrary(cornerLib.FilePath, libraryManager.LibRepositoryManager, false));
                                }
                            }
                            break;
                    }

                    // 專案載入時，DeviceStatusBarView.xaml 的下拉清單，無資料或顯示錯誤資料
                    // 因此增加這段程式碼，當專案載入時，更新自定義函式庫清單
                    UpdateLibraryToolBox();

                    // For example, ProjectDriectory "P" and Name "Dev" give "P\Dev\Dev" on
                    // Windows. Path.Combine throws ArgumentNullException if ProjectDriectory is
                    // still null.
                    var devicePath = System.IO.Path.Combine(ProjectDriectory, Name, Name);
                    this.File.ChangePath(devicePath);
                    // Runs after the file path has moved to the loaded project's device path.
                    this.Programming.PrepareCache();
                }
            }
        }

        /// <summary>
        /// Installs the default libraries of a standard project. When the dependency file from the
        /// device description exists, each line is split on commas. The first field is the library
        /// display name. A last field containing "(System)" marks it as a system library, and on
        /// the MCS-QUAMEVIK series every library counts as system. A line without commas serves as both
        /// the name and the flag field. Names not found in the repository are skipped. Without the
        /// file, a fixed list per series is installed, all as system libraries.
        /// </summary>
        private void AddStandardDefaultLibraries(
            ReadOnlyObservableCollection<ILibraryObject> libList,
            PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibraryManager libraryManager)
        {
            // The series test uses the same exact string comparison as GetPlcVariableType.
            bool isQuamevikSeries = this.DeviceDescription.Product.ProdSeries == "MCS-QUAMEVIK";

            string dependencyFile = string.Empty;
            (this.DeviceDescription as QuamevikDdf).Parser.GetValueofAttrByXpath(
                this.DeviceDescription.CurrentVersion,
                "//UserDefine//VFD//Corner//Content//RequiredLib",
                "DependencyPath",
                out dependencyFile,
                default(LanguageType));

            string dependencyPath = System.IO.Path.Combine(FileUtility.GetSysRepositoryFolderPath(), "Contoso Company", "Dependency", dependencyFile);

            if (System.IO.File.Exists(dependencyPath))
            {
                foreach (var fileInfo in System.IO.File.ReadAllLines(dependencyPath))
                {
                    var fields = fileInfo.Split(',');
                    // Split always returns at least one element, so First and Last never throw.
                    // For example, "DL_MC,1.0,(System)" looks up "DL_MC", and its last field marks
                    // it as system.
                    var defaultLib = libList.FirstOrDefault(lib => lib.DisplayName == fields.First());
                    bool isSystem = isQuamevikSeries || fields.Last().Contains("(System)");

                    // A library name missing from the repository arrives here as null and is
                    // skipped by AddDefaultLibrary.
                    AddDefaultLibrary(libraryManager, defaultLib, isSystem);
                }
            }
            else
            {
                // The fallback lists name the libraries that every standard project of each series
                // receives.
                var defaultNames = isQuamevikSeries
                    ? new[] { "DL_Corner", "DL_QUAMEVIK", "DL_MC", "DL_EtherCAT" }
                    : new[] { "DL_Corner", "DL_MC", "DL_VH3000" };

                foreach (var defaultName in defaultNames)
                {
                    AddDefaultLibrary(libraryManager, libList.FirstOrDefault(lib => lib.DisplayName == defaultName), true);
                }
            }
        }

        /// <summary>
        /// Skips a null entry or one whose display name is already installed, so repeated Loaded
        /// states add nothing twice. Before adding, it marks the repository entry CanNotUninstall.
        /// </summary>
        private void AddDefaultLibrary(
            PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibraryManager libraryManager,
            ILibraryObject defaultLib,
            bool isSystem)
        {
            if (defaultLib != null && !libraryManager.Libraries.Any(l => l.DisplayName == defaultLib.DisplayName))
            {
                defaultLib.CanNotUninstall = true;
                libraryManager.AddLibrary(libraryManager.GetProgrammingLibrary(defaultLib.FilePath, libraryManager.LibRepositoryManager, isSystem));
            }
        }

        private void InitialPlcMonitorFunction()
        {
        }

        /// <summary>
        /// Invokes the continuation at once, so the debug adaptor's check always proceeds.
        /// </summary>
        private void CheckContainDebugInfo(Action continueWith)
        {
            continueWith();
        }

        /// <summary>
        /// Attaches a Corner monitor adaptor to DeviceInfoObject and subscribes to its status,
        /// error and address-translation events. It shares Programming's address manager with the
        /// adaptor and builds the register-write adaptor on that same pair. It also links the
        /// breakpoint collection to the debug adaptor, POU lookup and editor navigation.
        /// </summary>
        private void InitialPlcOnlineManager()
        {
            MonitorAdaptor monitorAdaptor = new MonitorAdaptorCorner();
            monitorAdaptor.PropertyChanged += MonitorAdaptor_PropertyChanged;
            monitorAdaptor.CommErrorEvent += MonitorAdaptor_CommErrorEvent;
            monitorAdaptor.OnGetIecAddressToAhAddressEvent +=
                MonitorAdaptor_TryGetIecAddressToAhAddress;

            this.DeviceInfoObject.MonitorAdaptor = monitorAdaptor;
            this.DeviceInfoObject.MonitorAdaptor.AddressManager = this.Programming.AddressFunction.AddressManager;
            // This subscription is on Programming's address manager, which was assigned to the
            // adaptor just above.
            this.DeviceInfoObject.MonitorAdaptor.AddressManager.OnTryGetDataTypeFromAddressEvent +=
                MonitorAdaptor_TryGetDataTypeFromAddress;

            // Without a process manager, for example when communication setup failed, the adaptor
            // is left without one.
            if (CommunicationProcessMgr != null)
            {
                this.DeviceInfoObject.MonitorAdaptor.CommunicationProcessMgr = CommunicationProcessMgr;
            }

            this.DeviceInfoObject.WriteRegAdaptor =
                new WriteRegValueAdaptorCorner(
                    this.DeviceInfoObject.MonitorAdaptor,
                    this.Programming.AddressFunction.AddressManager);

            this.DeviceInfoObject.DebugAdaptor.CheckIfContainDebugInfo += this.CheckContainDebugInfo;
            this.DeviceInfoObject.BreakPointCollection.DebugAdaptor = this.DeviceInfoObject.DebugAdaptor;

            // The POU lookup and editor callbacks are wired only when their sources exist.
            // Otherwise the breakpoint collection keeps whatever it already had.
            if (ProgrammingProjectFunction?.ProgrammingProject?.PouManager != null)
            {
                this.DeviceInfoObject.BreakPointCollection.PouManager_TryGetPouByName =
                    new TryGetPouHandler<string, PelreLin.DranoVel.Programming.Project.Type.POU>(
                        ProgrammingProjectFunction.ProgrammingProject.TryGetPouByName);
            }

            if (ProgrammingProjectFunction?.PouViewManager != null)
            {
                this.DeviceInfoObject.BreakPointCollection.PouViewManager_OpenEditorAtProgramLocation =
                    ProgrammingProjectFunction.PouViewManager.OpenEditorAtProgramLocation;
            }
        }

        private void LibraryManagerDataModifiedHandler(object sender, PelreLin.DranoVel.Programming.LibraryDeveloper.Event.LibraryModifiedEventArgs args)
        {
            if (args.bNeedToUpdateUI)
            {
                UpdateLibraryToolBox();
            }
        }

        /// <summary>
        /// Maps each monitored property to device state. A CpuStatus other than RUN or STOP leaves
        /// DeviceStatus unchanged. AvgScanTime only raises a data-changed notification, while the
        /// AvgScanTime property still returns "0".
        /// </summary>
        private void MonitorAdaptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MonitorAdaptor monitorAdaptor = sender as MonitorAdaptor;
            if (e.PropertyName.Equals("CpuStatus"))
            {
                if (monitorAdaptor.CpuStatus == CPUStatus.RUN)   //PLC_RUN
                {
                    this.DeviceStatus = DeviceStatus.Online;
                }
                else if (monitorAdaptor.CpuStatus == CPUStatus.STOP)//PLC_STOP
                {
                    this.DeviceStatus = DeviceStatus.Offline;
                }
            }
            else if (e.PropertyName.Equals("EtherNetIPMSStatus"))
            {
                // The status goes through byte into the LED enum with Enum.ToObject. A byte value
                // with no named member still yields an enum value and does not throw.
                this.EIPMSLedStatus = (EIPMSLedStatus)Enum.ToObject(
                    typeof(EIPMSLedStatus), (byte)monitorAdaptor.EtherNetIPMSStatus);
            }
            else if (e.PropertyName.Equals("EtherNetIPNSStatus"))
            {
                this.EIPNSLedStatus = (EIPNSLedStatus)Enum.ToObject(
                    typeof(EIPNSLedStatus), (byte)monitorAdaptor.EtherNetIPNSStatus);
            }
            else if (e.PropertyName.Equals("HasError"))
            {
                this.HasDeviceError = monitorAdaptor.HasError;
            }
            else if (e.PropertyName.Equals("HasWarning"))
            {
                this.HasDeviceWarning = monitorAdaptor.HasWarning;
            }
            else if (e.PropertyName.Equals("AvgScanTime"))
            {
                this.OnDataChanged("AvgScanTime", SourceId.Networking);
            }
        }

        /// <summary>
        /// Acts only while online: it takes the device offline, then adds an error entry made of
        /// Name and two localized strings, and shows the Compiler layout. When the device is
        /// already offline the error is ignored.
        /// </summary>
        private void MonitorAdaptor_CommErrorEvent(VerifyCommgrResultType resultType)
        {
            if (this.IsOnline == true)
            {
                this.Offline();
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error,
                    this.Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
            }
        }

        private void Compiler_CompileSucess(object sender, CornerCompileSuccessEvenArgs e)
        {
            // Raised with null event args, before the cache is saved.
            IsCompiledSuccess?.Invoke(this, null);

            // The cache is saved with a null path only when the device file's directory already
            // exists.
            if (Directory.Exists(File.Directory))
            {
                this.Programming.SaveCache(null);
            }
        }

        /// <summary>
        /// The first call builds the tree, and later calls return the cached node. A tool node
        /// registered after the first call, such as hardware configuration or I/O mapping created
        /// at the Created state, is not appended by this method.
        /// </summary>
        protected override DeviceTreeNode ConfigureTreeNodes()
        {
            if (controllerDeviceNode == null)
            {
                DeviceTreeNode productTreeNode = CreateDeviceMainNodes();
                productTreeNode.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_Controller_16x16.png"));
                // The product type is shown in parentheses. For example, ProdType "X" gives "(X)".
                productTreeNode.ExtensionName = $"({this.DeviceDescription.Product.ProdType})";

                // Children appear in this order: communication, EtherCAT, hardware configuration,
                // I/O mapping, programming, motion, commissioning. Each Append method adds nothing
                // when its key is not registered.
                this.AppendCommunicationTreeNode(productTreeNode);
                this.AppendEtherCATTreeNode(productTreeNode);
                this.AppendHWConfigTreeNode(productTreeNode);
                this.AppendIOMappingTreeNode(productTreeNode);
                this.AppendProgrammingTreeNode(productTreeNode);
                this.AppendMotionTreeNode(productTreeNode);
                this.AppendCommissionNode(productTreeNode);

                controllerDeviceNode = productTreeNode;
            }

            return controllerDeviceNode as DeviceTreeNode;
        }

        private void AppendCommunicationTreeNode(DeviceTreeNode deviceNode)
        {
            this.FunctionNode["QUAMEVIKCommunication"]?.AppendTreeNode(deviceNode);
        }

        private void AppendEtherCATTreeNode(DeviceTreeNode deviceNode)
        {
            if (this.FunctionNode.ContainsKey("EtherCAT"))
            {
                this.FunctionNode["EtherCAT"]?.AppendTreeNode(deviceNode);
            }
        }

        private void AppendHWConfigTreeNode(DeviceTreeNode deviceNode)
        {
            if (this.FunctionNode.ContainsKey("QuamevikHWConfig"))
            {
                this.FunctionNode["QuamevikHWConfig"]?.AppendTreeNode(deviceNode);
            }
        }

        private void AppendIOMappingTreeNode(DeviceTreeNode deviceNode)
        {
            if (this.FunctionNode.ContainsKey("HWC_IOMAP_IOMAPPING"))
            {
                this.FunctionNode["HWC_IOMAP_IOMAPPING"]?.AppendTreeNode(deviceNode);
            }
        }

        /// <summary>
        /// Adds a commissioning child keyed "CMS_Commission" and places the oscilloscope and
        /// monitor table nodes beneath it, not directly under the device.
        /// </summary>
        private void AppendCommissionNode(DeviceTreeNode deviceNode)
        {
            ITreeNodeItem commissionTreeNode = deviceNode.AppendChildNode(
                this.ID.ToString(),
                string.Empty,
                null,
                string.Empty);

            commissionTreeNode.Key = "CMS_Commission";
            commissionTreeNode.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/CMS_Commission.ico"));

            if (this.FunctionNode.ContainsKey("QuamevikOscilloscope"))
            {
                this.FunctionNode["QuamevikOscilloscope"]?.AppendTreeNode(commissionTreeNode);
            }
            if (this.FunctionNode.ContainsKey("QuamevikMonitorTable"))
            {
                this.FunctionNode["QuamevikMonitorTable"]?.AppendTreeNode(commissionTreeNode);
            }
        }

        protected void AppendProgrammingTreeNode(DeviceTreeNode deviceNode)
        {
            if (this.FunctionNode.ContainsKey("QuamevikProgramming"))
            {
                this.FunctionNode["QuamevikProgramming"]?.AppendTreeNode(deviceNode);
            }
        }

        private void InitialToolFunction()
        {
            // Only the communication hookup runs here. It needs the Communication node that
            // InitialControllerFunction registered earlier.
            InitialCommunicationFunction();
        }

        public override void Online()
        {
            // Every path that leaves this method stops the loading indicator it starts here.
            UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.START, "BOP_Loading"));

            if (this.Communication.IsConnected)
            {
                bool plcIdMatch = false;


                // Returning false here aborts the transition with no state change. When it returns
                // true, CheckPlcIdConsistent and CheckCodeIsTheSame are evaluated, but the method
                // continues to the online steps whatever they return. Because of &&,
                // CheckCodeIsTheSame runs only when the first check is true.
                if (this.CheckDeviceIsTheSame(out plcIdMatch))
                {
                    if (this.CheckPlcIdConsistent(plcIdMatch) && this.CheckCodeIsTheSame())
                    {
                        //Do nothing...
                    }
                }
                else
                {
                    UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                    return;
                }
            }
            else
            {
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(
                    UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), "", MessageBoxButton.OK, MessageBoxImage.Error, UIFramework.Modules.MessageBox.ButtonType.IDevMoreInfor);

                return;
            }

            UIFrameworkManager.LoadingDecoratorManager.Stop(null);

            // The icon changes first, then the device becomes monitorable, then online.
            this.ChangeToOnlineIcon();
            this.SetToMonitorable();
            this.SetToOnline();
        }

        /// <summary>
        /// Asks the device for its memory allocation table and uploads it, each step blocking. It
        /// then joins TargetPath and FileName with exactly one backslash, so "T" and "T\" both give
        /// "T\name". It returns whether that file exists.
        /// </summary>
        private bool GetMeromyAllocationTable(out string pathAndName)
        {
            pathAndName = string.Empty;
            string allUserFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // The local folder is per device: it ends in the resource's DeviceID under the common
            // application data folder.
            MemoryAllocation memoryTable = new MemoryAllocation(Path.Combine(allUserFolder, "Fabrikam Works", "DranoVel", "BribeLor", "Quamevik", quamevikControllerResource.DeviceID.ToString()));
            RequestMemoryAllocationTable(memoryTable);
            GetDataMemoryAllocationTable(memoryTable);

            pathAndName = memoryTable.TargetPath.EndsWith("\\") ? memoryTable.TargetPath : memoryTable.TargetPath + "\\";
            pathAndName = pathAndName + memoryTable.FileName;
            return System.IO.File.Exists(pathAndName);
        }

        private void RequestMemoryAllocationTable(MemoryAllocation memoryTable)
        {
            // The worker is background and joined at once, so the caller blocks until the download
            // of this single-item list finishes. Only memoryTable is sent.
            Thread t = new Thread(
                () =>
                {
                    List<IQuamevikDownloadFunction> targetFunctions = new List<IQuamevikDownloadFunction>();
                    targetFunctions.Add(memoryTable);
                    quamevikDownloadManager.DownloadRequirementToDevice(targetFunctions);
                })
            {
                IsBackground = true,
            };

            t.Start();
            t.Join();
        }

        private void GetDataMemoryAllocationTable(MemoryAllocation memoryTable)
        {
            // Joined at once like the request above, so the upload has finished before the caller
            // builds the file path.
            Thread t = new Thread(
                () =>
                {
                    quamevikUploadManager.UploadFeatureFromDevice(memoryTable);
                })
            {
                IsBackground = true,
            };

            t.Start();
            t.Join();
        }

        /// <summary>
        /// True only when a process manager exists and its verification returns VERIFY_COMM_OK.
        /// Every other result counts as disconnected.
        /// </summary>
        private bool IsCommgrConnected()
        {
            if (this.CommunicationProcessMgr != null &&
                this.CommunicationProcessMgr.VerifyCommgrCommunication() == VerifyCommgrResultType.VERIFY_COMM_OK)
            {
                return true;
            }

            return false;
        }

        public override void Offline()
        {
            // In debug mode with a live connection, the debugger ends debugging and goes offline
            // itself. Without a connection, the controller goes offline locally first and then
            // tells the debugger.
            if (this.DeviceInfoObject.IsDebugMode == true)
            {
                if (IsCommgrConnected() == true)
                {
                    this.Programming.Debugger.StopDebugAndOffline();
                }
                else
                {
                    this.SetToOffline();
                    this.ChangeToOfflineIcon();

                    this.Programming.Debugger.StopDebugWhenDisconnected();
                }
            }
            else if (this.DeviceInfoObject.IsOnlineEditMode == true)
            {
                // In online edit mode, nothing happens while the connection is still up. The
                // device goes offline only once the connection is gone.
                if (IsCommgrConnected() == false)
                {
                    this.SetToOffline();
                    this.ChangeToOfflineIcon();
                }
            }
            else
            {
                this.SetToOffline();
                this.ChangeToOfflineIcon();
            }
        }

        public override void StartDownloadToDevice()
        {
            // Each transfer runs on a new foreground thread, and the method returns before the
            // work is done. Foreground threads keep the process alive until they finish.
            Thread t = new Thread(
                () =>
                {
                    quamevikDownloadManager.StartDownloadToDevice(null);
                });
            t.Start();
        }

        public override void StopDownloadToDevice()
        {
            Thread t = new Thread(
                () =>
                {
                    quamevikDownloadManager.StopDownloadToDevice();
                });
            t.Start();
        }

        public override void StartUploadFromDevice()
        {
            Thread t = new Thread(
                () =>
                {
                    quamevikUploadManager.StartUploadFromDevice(null);
                });
            t.Start();
        }

        public override void StopUploadFromDevice()
        {
            Thread t = new Thread(
                () =>
                {
                    quamevikUploadManager.StopUploadFromDevice();
                });
            t.Start();
        }

        /// <summary>
        /// Stores the process manager again from the same communication, then hooks the two failure
        /// events that Dispose unhooks. Both handlers go offline only while the device is online.
        /// </summary>
        private void InitialCommunicationFunction()
        {
            var communication = this.Communication as QuamevikCommunication;

            this.CommunicationProcessMgr = communication.ProcessManager;

            communication.UnpredictedFailOccurred += OnCommunicationUnpredictedFailOccurred;
            communication.Disconnecting += OnCommunicationDisconnecting;
        }

        #endregion Initial Functions

        /// <summary>
        /// Resets every upload status, then marks the device pass or fail by connection state. Each
        /// QuamevikNodeBase tool node then initializes its own item. Nodes of another type are only
        /// logged. Exceptions are logged and not rethrown.
        /// </summary>
        public override void InitialUploadItem()
        {
            // The upload status reset covers the whole item tree, starting from the root field
            // that the UploadItem getter fills.
            try
            {
                if (deviceUploadItem == null)
                {
                    deviceUploadItem = UploadItem;
                }
                UploadItem.ResetAllUploadItemAllStatus(deviceUploadItem);
                if (IsConnected)
                {
                    deviceUploadItem.Description = string.Empty;
                    deviceUploadItem.CheckStatus = CheckStatus.Success;
                }
                else
                {
                    deviceUploadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                    deviceUploadItem.CheckStatus = CheckStatus.Failure;
                }

                if (FunctionNode != null && FunctionNode.Count > 0)
                {
                    foreach (var functionNode in FunctionNode)
                    {
                        if (functionNode.Value is QuamevikNodeBase)
                        {
                            (functionNode.Value as QuamevikNodeBase)?.InitialUploadItem();
                        }
                        else
                        {
                            QuamevikDeviceBase.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "functionNode.Value is null, Node Key:" + functionNode.Key);
                        }
                    }
                }
                else
                {
                    if (FunctionNode == null)
                    {
                        QuamevikDeviceBase.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "FunctionNode is null");
                    }
                }
            }
            catch (Exception ex)
            {
                QuamevikDeviceBase.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        /// <summary>
        /// Mirrors InitialUploadItem for downloads. It also adds a bypass warning on a connected
        /// device and collapses the root item.
        /// </summary>
        public override void InitialDownloadItem()
        {
            try
            {
                if (deviceDownloadItem == null)
                {
                    deviceDownloadItem = DownloadItem;
                }
                DownloadItem.ResetAllDownloadItemAllStatus(deviceDownloadItem);

                if (IsConnected)
                {
                    deviceDownloadItem.Description = string.Empty;

                    // The non-short-circuit & evaluates both sides, so CommgrSetup.SetupData is
                    // read even when the interface is not DNET. The result is true only for DNET
                    // with bypass enabled.
                    bool isEtherCatUsingBypass =
                        this.Communication.Setup.ConnectorInterface == ConnectorInterfaceType.DNET &
                        this.Communication.Setup.CommgrSetup.SetupData.EnableBypass;

                    if (isEtherCatUsingBypass)
                    {
                        // With bypass, the status still becomes Success. Only the description
                        // carries the warning.
                        deviceDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_PROJECT_DOWLOAD_BYPASS_WARNING_MESSAGE");
                    }

                    deviceDownloadItem.CheckStatus = CheckStatus.Success;
                }
                else
                {
                    deviceDownloadItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                    deviceDownloadItem.CheckStatus = CheckStatus.Failure;
                }

                deviceDownloadItem.IsExpanded = false;
                if (FunctionNode != null && FunctionNode.Count > 0)
                {
                    foreach (var functionNode in FunctionNode)
                    {
                        // Nodes of any other type are logged with the key. The message text says
                        // the value is null, even when the node is present but of another type.
                        if (functionNode.Value is QuamevikNodeBase)
                        {
                            (functionNode.Value as QuamevikNodeBase)?.InitialDownloadItem();
                        }
                        else
                        {
                            QuamevikDeviceBase.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "functionNode.Value is null, Node Key:" + functionNode.Key);
                        }
                    }
                }
                else
                {
                    if (FunctionNode == null)
                    {
                        QuamevikDeviceBase.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "FunctionNode is null");
                    }
                }
            }
            catch (Exception ex)
            {
                QuamevikDeviceBase.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        private void ChangeToOnlineIcon()
        {
            // Dispatcher.Invoke runs the glyph change on the UI thread and makes the caller wait
            // for it. A missing tree node leaves the icon unchanged.
            Application.Current.Dispatcher.Invoke(() =>
            {
                string patch = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Green_16x16.png";
                BitmapImage bitmap = string.IsNullOrEmpty(patch) ? null : new BitmapImage(new Uri(patch));
                var deviceTreeNode = this.DeviceTreeNode;
                if (deviceTreeNode != null)
                {
                    deviceTreeNode.Glyph = bitmap;
                }
            });
        }

        private void ChangeToOfflineIcon()
        {
            // The offline glyph uses the same product list image that ConfigureTreeNodes sets when
            // it builds the node.
            Application.Current.Dispatcher.Invoke(() =>
            {
                string patch = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_Controller_16x16.png";
                BitmapImage bitmap = string.IsNullOrEmpty(patch) ? null : new BitmapImage(new Uri(patch));
                var deviceTreeNode = this.DeviceTreeNode;
                if (deviceTreeNode != null)
                {
                    deviceTreeNode.Glyph = bitmap;
                }
            });
        }

        private bool CheckCodeIsTheSame()
        {
            return true;
        }

        #region IProgrammingDevice members
        public virtual event EventHandler IsCompiledSuccess;

        public bool UpdateLibraryToolBox()
        {
            // Returns false without touching the tabs when the library chain is incomplete. With
            // an empty library list, it returns false after clearing both tabs, and the tab item
            // is not re-added.
            if (this.Programming.LibraryFunction == null ||
                this.Programming.LibraryFunction.ProgrammingLibraryManager == null ||
                this.Programming.LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem == null)
            {
                return false;
            }

            this.Programming.LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.RemoveAllNode();
            this.Programming.LibraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.RemoveAllNode();

            // The double-click handlers are cleared along with the nodes, so both tabs start empty
            // with no handlers before they are refilled.
            this.Programming.LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.OnLibraryItemDoubleClickEvent = null;
            this.Programming.LibraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.OnLibraryItemDoubleClickEvent = null;

            if (this.Programming.LibraryFunction.LibraryManager != null)
            {
                if (this.Programming.LibraryFunction.LibraryManager.Libraries.Count == 0)
                {
                    return false;
                }

                foreach (var progLibrary in this.Programming.LibraryFunction.LibraryManager.Libraries)
                {
                    // Libraries that cannot be uninstalled go to the SyvoNia tab. The rest go to
                    // the user-defined tab only when enabled, so disabled removable libraries are
                    // not shown.
                    if (progLibrary.CanNotUninstall == true)
                    {
                        this.Programming.LibraryFunction.ProgrammingLibraryManager.AddSyvoNia((progLibrary as ProgrammingLibrary).Project, progLibrary);
                    }
                    else if ((progLibrary as ProgrammingLibrary).IsEnabled == true)
                    {
                        this.Programming.LibraryFunction.ProgrammingLibraryManager.AddUserDefinedLibrary((progLibrary as ProgrammingLibrary).Project, progLibrary);
                    }
                }
            }

            // The tab is registered even when LibraryManager is null. In that case the tabs stay
            // empty and the method returns true.
            ILibraryNodeManager libraryNodeManager = Caliburn.Micro.IoC.Get<ILibraryNodeManager>();
            libraryNodeManager?.AddLibraryTabItem(this.Programming.LibraryFunction.ProgrammingLibraryManager, this.deviceInfoObject);
            libraryNodeManager.IsEnable = true;
            return true;
        }

        public bool UpdateSelectLibrary(string Company, string Title, string Version, string Series, string FileName, bool? IsEnableChanged, bool InstallLib = false)
        {
            return ProgrammingProjectFunction.LibraryViewManager.UpdateSelectLibrary(Company, Title, Version, Series, FileName, Programming.LibraryManager, IsEnableChanged, InstallLib);
        }

        public void Check()
        {
        }

        /// <summary>
        /// A standard project builds the device tree. A library project compiles with an empty
        /// device list. Either way the target platform, motion data and EtherCAT flag are set
        /// before compiling. The loading indicator is stopped afterwards, although this method
        /// never starts it.
        /// </summary>
        public override void Compile()
        {
            var devices = new List<Corner.Device>();

            if (this.ProjectType == ProgrammingProjectType.StandardProject)
            {
                Corner.Device controller = null;
                List<Corner.Device> deviceList = null;
                // The assignment inside the expression stores the hardware device in controller
                // and then tests its PlcVariableName.
                var hasCornerDevice = (controller = this.HardwareConfiguration.GetHWCornerDevice()).PlcVariableName != null;

                // With a named hardware device, it becomes the single root and motion and EtherCAT
                // devices go under its SubDevices. Without one, deviceList is devices itself, so
                // they become roots.
                if (hasCornerDevice == true)
                {
                    devices.Add(controller);
                    deviceList = controller.SubDevices;
                }
                else
                {
                    deviceList = devices;
                }

                deviceList.Add(this.MotionManager?.GetMotionDevice());

                if (this.EtherCAT != null)
                {
                    if (this.EtherCAT.IsEnable == true)
                    {
                        // The EtherCAT device is included only when EtherCAT is enabled.
                        deviceList.Add(this.EtherCAT.GetEtherCATCornerDevice());
                    }
                }
            }

            // Types must be filled in before compiling. Entries the hardware configuration already
            // typed are kept as they are.
            this.SetPlcVariableTypePropertyForEachDevice(devices);

            // The simulator check decides the build target: Simulator when connected to the
            // simulator driver, ControlCard otherwise.
            bool isConnetedSimualtor = quamevikControllerResource.Communication.CheckIsConnectedQuamevikSimulatorDriver();

            if (isConnetedSimualtor)
            {
                this.Programming.CompileFunction.CornerBuildPath.CornerPlatform = Corner.TargetPlatforms.Simulator;
                LogService.Info($"CheckIsConnectedQuamevikSimulatorDriver == true, CornerSupportedPlatforms == {this.Programming.CompileFunction.CornerBuildPath.CornerPlatform.ToString()}");
            }
            else
            {
                this.Programming.CompileFunction.CornerBuildPath.CornerPlatform = Corner.TargetPlatforms.ControlCard;
                LogService.Info($"CheckIsConnectedQuamevikSimulatorDriver == false, CornerSupportedPlatforms == {this.Programming.CompileFunction.CornerBuildPath.CornerPlatform.ToString()}");
            }

            // Motion compile data and both axis callbacks are prepared before Compile, so the
            // compiler can call back into the axis setting during the build.
            this.MotionManager.SetCompileData();
            this.Programming.CompileFunction.SetAxisCompileEvent(this.MotionManager.QuamevikAxisSetting.OnAxisCompile);
            this.Programming.CompileFunction.SetEncoderAxisAddresAsciiEvent(this.MotionManager.QuamevikAxisSetting.UpdateMotionDevice);
            this.Programming.CompileFunction.IsEtherCATEnabled = this.EtherCAT?.IsEnable ?? false;
            this.Programming.CompileFunction.Compile(devices);

            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
        }

        /// <summary>
        /// Only devices with an empty type are typed, and only their sub-devices are visited. A
        /// device whose type is already set keeps its whole sub-tree unchanged.
        /// </summary>
        public void SetPlcVariableTypePropertyForEachDevice(List<Corner.Device> deviceList)
        {
            foreach (var device in deviceList)
            {
                // 只有入口點會直接給定，因此在這邊初始，中間階層不再給定 PlcVariableType，
                // 一律經過此方法設定，自己判斷是哪個產品的 PlcVariableType
                if (string.IsNullOrEmpty(device.PlcVariableType))
                {
                    // When the lookup gives "" or null, the device stays untyped, but its
                    // sub-devices are still visited.
                    device.PlcVariableType = this.GetPlcVariableType(device.ProductCode);

                    if (device.SubDevices.Any())
                    {
                        SetPlcVariableTypePropertyForEachDevice(device.SubDevices);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a fixed two-root tree: a controller holding one card with two physical axes, and
        /// a motion root holding two axes. Each motion axis has parameter 1 as hex text equal to
        /// one physical axis Id. For example, Axis1 gets "0x0011", the Id of PhyAxis1.
        /// </summary>
        public List<Corner.Device> GenerateMockCornerDeviceList()
        {
            List<Corner.Device> deviceList = new List<Corner.Device>();

            var quamevikDevice =
                new Corner.Device
                {
                    PlcVariableName = "Quamevik",
                    Id = 0x0000_0000,
                    ProductCode = "000A000005110010",
                };

            var pci_680E =
                new Corner.Device
                {
                    PlcVariableName = "",
                    Id = 0x0000_0010,
                    ProductCode = "003000102210310",
                };

            var phyAxis1 =
                new Corner.Device
                {
                    PlcVariableName = "PhyAxis1",
                    Id = 0x0000_0011,
                    ProductCode = "000A000006030000",
                };

            var phyAxis2 =
                new Corner.Device
                {
                    PlcVariableName = "PhyAxis2",
                    Id = 0x0000_0012,
                    ProductCode = "000A000006030000",
                };

            pci_680E.SubDevices.Add(phyAxis1);
            pci_680E.SubDevices.Add(phyAxis2);

            quamevikDevice.SubDevices.Add(pci_680E);

            // MotionConfiguration

            var motionManager =
                new Corner.Device
                {
                    PlcVariableName = "Mk",
                    Id = 0x0000_1000,
                    ProductCode = "000A000006000000",
                };

            var axis1 =
                new Corner.Device
                {
                    PlcVariableName = "Axis1",
                    Id = 0x0000_1001,
                    ProductCode = "000A000006010000",
                };

            axis1.Parameters.Add(
                new Corner.Parameter()
                {
                    Id = 0x0000_0001,
                    Value = "0x0011",
                });

            var axis2 =
                new Corner.Device
                {
                    PlcVariableName = "Axis2",
                    Id = 0x0000_1002,
                    ProductCode = "000A000006010000",
                };

            axis2.Parameters.Add(
                new Corner.Parameter()
                {
                    Id = 0x0000_0001,
                    Value = "0x0012",
                });

            motionManager.SubDevices.Add(axis1);
            motionManager.SubDevices.Add(axis2);

            deviceList.Add(quamevikDevice);
            deviceList.Add(motionManager);

            return deviceList;
        }

        /// <summary>
        /// Unlike the parameterless Compile, this passes an empty device list. It sets no platform,
        /// motion data or EtherCAT flag before compiling.
        /// </summary>
        public void Compile(Action continueWith)
        {
            this.Programming.CompileFunction.Compile(new List<Corner.Device>(), continueWith);

            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
        }

        public string GetTagDeviceTypeIdx()
        {
            return "8";
        }

        /// <summary>
        /// Writes the tag configuration for this device, sizing types with CornerVarTypeSizer.
        /// </summary>
        void IProgrammingDevice.GenerateSymbolConfigFile(string filePath, string projectName, string extFileName, bool saveFileNameAsID)
        {
            var generator = new PelreLin.DranoVel.Programming.Project.Function.TagConfiguration.TagConfigurationGenerator(
                ProgrammingProjectFunction.ProgrammingProject,
                new CornerVarTypeSizer(ProgrammingProjectFunction.ProgrammingProject));

            if (!IO.File.IsExist_Folder(filePath))
            {
                IO.File.CreateFolder(filePath);
            }

            string fullPath = "";
            // For example, filePath "out", Name "Dev" and extension "xml" give "out\Dev.xml". With
            // saveFileNameAsID, the device ID replaces the name.
            if (saveFileNameAsID)
            {
                fullPath = filePath + "\\" + this.ID.ToString() + "." + extFileName;
            }
            else
            {
                fullPath = filePath + "\\" + this.Name + "." + extFileName;
            }

            generator.GenerateTagConfigurationFile(
                this.Name,
                projectName,
                fullPath,
                true,
                GetTagDeviceTypeIdx());
        }

        void IProgrammingDevice.ImportCsvToProjectTree(string filePath, IEnumerable<Programming.Modules.General.Node> importList)
        {
        }

        public void ImportToProjectTree(XDocument doc, IEnumerable<Programming.Modules.General.Node> importList)
        {
        }

        public void ImportIspToProjectTree(XDocument doc, IEnumerable<Programming.Modules.General.Node> importList)
        {
        }

        /// <summary>
        /// Switches the compiler to a synchronous run with no popup and no clearing of earlier
        /// messages, then compiles. The finally block sets all three back to true, not to their
        /// previous values, even when Compile throws.
        /// </summary>
        public void ProjectCompile()
        {
            try
            {
                this.Programming.CompileFunction.ClearMsgBeforeStart = false;
                this.Programming.CompileFunction.UsingThread = false;
                this.Programming.CompileFunction.ShowCompilingPopupMessage = false;

                this.Compile();
            }
            finally
            {
                this.Programming.CompileFunction.ClearMsgBeforeStart = true;
                this.Programming.CompileFunction.UsingThread = true;
                this.Programming.CompileFunction.ShowCompilingPopupMessage = true;
            }
        }

        public override void Run()
        {
            // The controller receives the run command only after the user confirms with OK. Cancel
            // does nothing.
            if (MessageBoxService.Show(
                    this.Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_MENU_RUN") + "?",
                    UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Question, UIFramework.Modules.MessageBox.ButtonType.IDevMoreInfor) == MessageBoxResult.OK)
            {
                CommunicationProcessMgr.ExeControllerRun();
            }
        }

        public override void Stop()
        {
            // Same confirmation as Run, but sends the stop command.
            if (MessageBoxService.Show(
                    this.Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_MENU_STOP") + "?",
                    UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Question, UIFramework.Modules.MessageBox.ButtonType.IDevMoreInfor) == MessageBoxResult.OK)
            {
                CommunicationProcessMgr.ExeControllerStop();
            }
        }

        public override void StopCompileCheck()
        {
        }

        /// <summary>
        /// Toggles the EtherCAT tag table and the EtherCAT I/O mapping. For every module that is
        /// not a master, it then adds or removes servo mappings for the module and each right
        /// module that supports an axis. It reads IOMappingManager, which is registered only after
        /// State reaches Created in a standard project.
        /// </summary>
        private void EtherCAT_AvailabilityChanged(bool isEnable)
        {
            this.ProgrammingProjectFunction.GlobalVarTreeNodeManager.SetAvailability(
                "EtherCAT_Tag_Table",
                isEnable);

            this.IOMappingManager.EtherCATIOMappingManager.SetAvailable(isEnable);

            // The query is deferred, so it filters MasterSlaveList as it stands when the loop
            // runs.
            var etherCATSlaveModules =
                from modules
                in EtherCAT.MasterSlaveList
                where modules.VariableType != "ECAT_MASTER"
                select modules;

            foreach (var module in etherCATSlaveModules)
            {
                if (isEnable)
                {
                    if (module.HasSupportedAxis)
                    {
                        this.MotionManager.SetServoeDeviceIoMapping(
                            new Component.Motion.Axis.Model.ExternalDevice.EtherCATServoDevice(
                                module.Variable, module.DeviceName, module.Id, module.StationAddress));
                    }
                    foreach (var rightModule in module.RightModules)
                    {
                        if (rightModule.ModuleInfo.HasSupportedAxis)
                        {
                            // A right module is registered under its own Variable and module Id,
                            // but with the parent's DeviceName and StationAddress.
                            this.MotionManager.SetServoeDeviceIoMapping(
                                new Component.Motion.Axis.Model.ExternalDevice.EtherCATServoDevice(
                                    rightModule.Variable, module.DeviceName, rightModule.ModuleInfo.Id, module.StationAddress));
                        }
                    }
                }
                else
                {
                    // Mappings are removed by variable name, the same key they were registered
                    // under.
                    if (module.HasSupportedAxis)
                    {
                        // 移除軸卡
                        this.MotionManager.RemoveServoeDeviceIoMapping(module.Variable);
                    }
                    foreach (var rightModule in module.RightModules)
                    {
                        if (rightModule.ModuleInfo.HasSupportedAxis)
                        {
                            this.MotionManager.RemoveServoeDeviceIoMapping(rightModule.Variable);
                        }
                    }
                }
            }
        }

        private void OnCommunicationDisconnecting(object sender, EventArgs e)
        {
            // Does nothing when the device is already offline.
            if (this.IsOnline == true)
            {
                this.Offline();
            }
        }

        private void OnCommunicationUnpredictedFailOccurred(IDeviceCommunication communication)
        {
            if (this.IsOnline == true)
            {
                this.Offline();
            }
        }

        /// <summary>
        /// Hooked to the hardware configuration's data changes, so every edit there refreshes the
        /// programming online-change id.
        /// </summary>
        private void UpdateOnlineChangeId(object s, EventArgs e)
        {
            this.Programming.UpdateOnlineChangeId();
        }
        #endregion

        #region FindReplace ,BatchReplaceRegister
        public override IFindReplace FindReplace
        {
            get { return this; }
        }

        public override IBatchReplaceRegister BatchReplaceRegister
        {
            get { return this; }
        }

        /// <summary>
        /// LookAt mode All searches global variables, DUTs and POUs. LocalGlobal searches global
        /// variables and POUs. Any other mode searches POUs only. The false flag makes the search
        /// find without replacing.
        /// </summary>
        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            List<IFindResultInfo> findResultList = new List<IFindResultInfo>();

            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All || info.ProgrammingLookAtMode == ProgrammingLookAtMode.LocalGlobal)
            {
                //搜尋目前專案的GlobalVar
                findResultList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllGlobalVarWorkSheet(info, this.ProgrammingProjectFunction, this.Name, false));
            }

            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All)
            {
                //搜尋目前專案的Dut
                findResultList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllDut(info, this.ProgrammingProjectFunction, this.Name, false));
            }

            //搜尋目前專案的Pou
            findResultList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllPou(info, this.ProgrammingProjectFunction, this.Name, false));

            return findResultList;
        }

        public bool FindNext(IFindReplaceInfo info)
        {
            return false;
        }

        public bool Replace(IFindReplaceInfo info)
        {
            return false;
        }

        /// <summary>
        /// Uses the same scope rules as FindAll, with the replace flag set to true.
        /// </summary>
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            #region 判斷是否可取代
            bool isReplaceText = true;
            #endregion

            List<IFindResultInfo> findResultList = new List<IFindResultInfo>();

            #region 搜尋GVL l取代
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All || info.ProgrammingLookAtMode == ProgrammingLookAtMode.LocalGlobal)
            {
                //搜尋目前專案的GlobalVar
                findResultList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllGlobalVarWorkSheet(info, this.ProgrammingProjectFunction, this.Name, isReplaceText));
            }
            #endregion

            #region 搜尋DUT 以左取代
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All)
            {
                //搜尋目前專案的Dut
                findResultList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllDut(info, this.ProgrammingProjectFunction, this.Name, isReplaceText));
            }
            #endregion

            #region 搜尋Pou和Method 以左取代
            //搜尋目前專案的Pou
            findResultList.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllPou(info, this.ProgrammingProjectFunction, this.Name, isReplaceText));
            #endregion

            return findResultList;
        }

        /// <summary>
        /// The returned list is always empty, and ReplaceAll's results are discarded. Only
        /// SearchDocumentMode is copied from info, so the look-at mode is whatever
        /// GetReplaceAllTextStrategy set.
        /// </summary>
        public IEnumerable<IFindResultInfo> BatchReplaceAll(IFindReplaceInfo info, IEnumerable<IBatchInfo> batchList)
        {
            IEnumerable<IFindResultInfo> resultList = new List<IFindResultInfo>();

            // The null-conditional passes null to the strategy when AddressFunction is null.
            var registerPairs = new BatchReplaceRegisterStrategy(this.Programming.AddressFunction?.AddressManager).GetRegisterPairs(batchList);

            var info2 = BatchReplaceRegisterStrategy.GetReplaceAllTextStrategy(string.Empty, string.Empty);
            info2.SearchDocumentMode = info.SearchDocumentMode;
            info2.CurrentDevice = this.Name;
            info2.ActionMode = FindReplaceActionMode.BatchReplace;
            // The pairs are added only when BatchRegisterPairs is not null.
            info2.BatchRegisterPairs?.AddRange(registerPairs);
            this.ReplaceAll(info2);
            return resultList;
        }
        #endregion FindReplace ,BatchReplaceRegister

        #region New Variant

        #region Hardware Setting (Motion)

        /// <summary>
        /// Registered under "MotionControl". AppendMotionTreeNode and the axis and EtherCAT
        /// handlers all read it through this property.
        /// </summary>
        public QuamevikMotionManager MotionManager
        {
            get
            {
                return this.GetToolNode<QuamevikMotionManager>("MotionControl");
            }
            internal set
            {
                this.AddToolNode("MotionControl", value);
            }
        }

        private void AppendMotionTreeNode(DeviceTreeNode deviceNode)
        {
            if (this.FunctionNode.ContainsKey("MotionControl"))
            {
                this.FunctionNode["MotionControl"]?.AppendTreeNode(deviceNode);
            }
        }

        /// <summary>
        /// Add registers a servo mapping for each new axis, with a new Guid every time. Remove
        /// deletes mappings by display name. Both cases then refresh motion from the full axes
        /// collection. Replace, Move and Reset are ignored and trigger no refresh.
        /// </summary>
        private void Axes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        if (item is IAxis axis)
                        {
                            this.MotionManager.SetServoeDeviceIoMapping(new Component.Motion.Axis.Model.ExternalDevice.ServoDevice(
                            axis.AxisDisplayName, axis.ProductName, Guid.NewGuid()
                            ));
                        }
                    }
                    MotionManager.UpdateHWAxes(this.HardwareConfiguration.AxisSettingResource.Axes);
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        if (item is IAxis axis)
                        {
                            this.MotionManager.RemoveServoeDeviceIoMapping(axis.AxisDisplayName);
                        }
                    }
                    MotionManager.UpdateHWAxes(this.HardwareConfiguration.AxisSettingResource.Axes);
                    break;
            }
        }

        /// <summary>
        /// For each device or right module that supports an axis, Add creates an axis worksheet and
        /// a servo mapping. Remove deletes both. Other collection actions are ignored.
        /// </summary>
        private void EtherCAT_MasterSlave_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems?.Count > 0)
                    {
                        foreach (var item in e.NewItems)
                        {
                            if (item is IODevice dev)
                            {
                                if (dev.HasSupportedAxis)
                                {
                                    this.InitialAxisVarWorkSheet(dev.Variable);

                                    // VariableChange is hooked only on devices that support an
                                    // axis. Right-module renames are handled through the parent's
                                    // handler, so right modules of a device without axis support
                                    // are never renamed.
                                    dev.VariableChange += Device_VariableChange;

                                    this.MotionManager.SetServoeDeviceIoMapping(
                                        new Component.Motion.Axis.Model.ExternalDevice.EtherCATServoDevice(
                                            dev.Variable, dev.DeviceName, dev.Id, dev.StationAddress));
                                }
                                foreach (var axis in dev.RightModules)
                                {
                                    if (axis.ModuleInfo.HasSupportedAxis)
                                    {
                                        this.InitialAxisVarWorkSheet(axis.Variable);

                                        this.MotionManager.SetServoeDeviceIoMapping(
                                            new Component.Motion.Axis.Model.ExternalDevice.EtherCATServoDevice(
                                                axis.Variable, dev.DeviceName, axis.ModuleInfo.Id, dev.StationAddress));
                                    }
                                }
                            }
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems?.Count > 0)
                    {
                        foreach (var item in e.OldItems)
                        {
                            if (item is IODevice dev)
                            {
                                if (dev.HasSupportedAxis)
                                {
                                    this.RemoveAxesWorkSheet(dev.Variable);
                                    this.MotionManager.RemoveServoeDeviceIoMapping(dev.Variable);

                                    dev.VariableChange -= Device_VariableChange;
                                }
                                foreach (var axis in dev.RightModules)
                                {
                                    if (axis.ModuleInfo.HasSupportedAxis)
                                    {
                                        this.RemoveAxesWorkSheet(axis.Variable);
                                        this.MotionManager.RemoveServoeDeviceIoMapping(axis.Variable);
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Renames the motion axis matched by the old variable and re-keys its servo mapping. It
        /// then repeats this for each right module and refreshes all mappings once at the end.
        /// </summary>
        private void Device_VariableChange(object sender, VariableEventArgs e)
        {
            if (sender is IODevice dev)
            {
                var worksheet = this.MotionManager.QuamevikAxisSetting
                                .MotionProjectFunction.MotionOptionManager
                                .ControlAxesList.FirstOrDefault(x => x.Name == e.OldDevVar);
                if (worksheet != null)
                {
                    worksheet.Name = dev.Variable;
                }

                // The mapping is replaced even when no worksheet matched the old name.
                this.MotionManager.ReplaceServoeDeviceIoMapping(
                                e.OldDevVar,
                                new Component.Motion.Axis.Model.ExternalDevice.EtherCATServoDevice(
                                    dev.Variable, dev.DeviceName, dev.Id, dev.StationAddress));
                // Zip pairs right modules with the old names by position and stops at the shorter
                // list. For example, modules [M1,M2] and names ["A","B"] give (M1,"A") and
                // (M2,"B").
                foreach (var module in dev.RightModules.Zip(e.OldModulesVar, (a, b) => Tuple.Create(a, b)))
                {
                    var moduleAxis = this.MotionManager.QuamevikAxisSetting
                        .MotionProjectFunction.MotionOptionManager
                        .ControlAxesList.FirstOrDefault(x => x.Name == module.Item2);
                    if (moduleAxis != null)
                    {
                        // The project axis is looked up by the old name before moduleAxis is
                        // renamed. After the rename the lookup would no longer match.
                        var moduleProjectAxis = this.MotionManager.QuamevikAxisSetting
                        .MotionProjectFunction.MotionProject.AxesVarManager.AxesVarWorkSheetList
                        .FirstOrDefault(x => x.AxisDisplayNameNodeID == moduleAxis.Name);
                        moduleAxis.Name = module.Item1.Variable;
                        if (moduleProjectAxis != null)
                        {
                            moduleProjectAxis.AxisDisplayNameNodeID = moduleAxis.Name;
                        }

                        this.MotionManager.ReplaceServoeDeviceIoMapping(
                                module.Item2,
                                new Component.Motion.Axis.Model.ExternalDevice.EtherCATServoDevice(
                                    module.Item1.Variable, dev.DeviceName, module.Item1.ModuleInfo.Id, dev.StationAddress));
                    }
                }
                this.MotionManager.UpdateServoeDeviceIoMapping();
            }
        }

        /// <summary>
        /// Detaches the position-code callback that InitialAxisVarWorkSheet attached, then removes
        /// the axis. A name with no match does nothing.
        /// </summary>
        private void RemoveAxesWorkSheet(string var)
        {
            var worksheet = this.MotionManager.QuamevikAxisSetting
                                .MotionProjectFunction.MotionOptionManager
                                .ControlAxesList.FirstOrDefault(axis => axis.Name == var);
            if (worksheet != null)
            {
                worksheet.LazyInitialPositionCode -= this.EtherCAT.GetPositionCode;
                this.MotionManager.QuamevikAxisSetting.MotionProjectFunction.MotionOptionManager
                                .RemoveDriveAxisFromDriveList(worksheet);
            }
        }

        /// <summary>
        /// Creates an EtherCAT drive axis named after the variable and attaches
        /// EtherCAT.GetPositionCode as its lazy position-code source. RemoveAxesWorkSheet detaches
        /// it.
        /// </summary>
        private AxesVarWorkSheet InitialAxisVarWorkSheet(string var)
        {
            var workSheet = this.MotionManager.QuamevikAxisSetting
                .MotionProjectFunction.MotionProject.MotionFactory
                .GetDriveAxis(var, 0u, AxisType.Ethercat, string.Empty);
            workSheet.LazyInitialPositionCode += EtherCAT.GetPositionCode;
            return workSheet;
        }

        /// <summary>
        /// Returns null when the address manager is not a CornerVarAddressManager. Otherwise it
        /// returns whatever the lookup wrote to type.
        /// </summary>
        private BaseType MonitorAdaptor_TryGetDataTypeFromAddress(string address)
        {
            BaseType type = null;

            var manager = this.ProgrammingProjectFunction.VarAddressManager as CornerVarAddressManager;
            if (manager != null)
            {
                manager.TryGetDataTypeFromAddress(address, out type);
            }

            return type;
        }

        private string MonitorAdaptor_TryGetIecAddressToAhAddress(string iecAddress)
        {
            string ahaddress = string.Empty;
            BaseType type = null;

            var manager = this.ProgrammingProjectFunction.VarAddressManager as CornerVarAddressManager;
            // The address falls back to the input unchanged. For example, "X" with no mapping
            // returns "X".
            if (manager == null ||
                manager.TryGetIecAddressToAhAddressInLocalAndGlobalScope(null, iecAddress, out ahaddress, out type) == false)
            {
                // 入口本身就可能直接是AH...
                ahaddress = iecAddress;
            }

            return ahaddress;
        }
        #endregion

        #endregion

        #region Save/Load All
        /// <summary>
        /// 執行 DB 存檔功能
        /// </summary>
        public override void Save(string fullPath)
        {
            // The base class saves first, then hardware configuration, EtherCAT and motion, each
            // skipped when null. The programming cache and monitor table come last.
            base.Save(fullPath);

            this.HardwareConfiguration?.SaveHardwareConfig(fullPath);
            this.EtherCAT?.Save(fullPath);
            this.MotionManager?.Save(fullPath);
            this.Programming.SaveCache(fullPath);
            this.Programming.SaveMonitorTable(fullPath);
        }

        /// <summary>
        /// 執行 DB 讀檔功能
        /// </summary>
        public override void Load(string fullPath)
        {
            base.Load(fullPath);
            // Captured before the try, so the finally block reattaches the handler to the same
            // node that was detached. The cast is with as, so a missing or different node skips
            // both steps.
            QuamevikNodeBase mNode = this.HardwareConfiguration as QuamevikNodeBase;

            try
            {
                if (mNode != null)
                {
                    mNode.OnDataChanged -= UpdateOnlineChangeId;
                }

                // While the handler is detached, loading the hardware configuration does not
                // change the online-change id.
                this.HardwareConfiguration?.LoadHardwareConfig(fullPath);
                this.EtherCAT?.Load(fullPath);
                this.MotionManager?.Load(fullPath);
                // No cache is read here. The Loaded state handler calls PrepareCache after the
                // path has changed.
                this.Programming.LoadMonitorTable(fullPath);
            }
            finally
            {
                if (mNode != null)
                {
                    // Runs even when a load step throws, so the handler is always restored.
                    mNode.OnDataChanged += UpdateOnlineChangeId;
                }
            }
        }
        #endregion
    }
}
