/*
 * Sets up the tool functions of a DVP PLC device and routes its compile, library and
 * online-monitor work. The Initial* methods build the monitor, hardware configuration, EtherCAT,
 * IO mapping, oscilloscope, address, IntelliSense and library functions, and they share state held
 * on the device: ProgrammingProjectFunction, AddressFunction, LibraryFunction, PlcResource,
 * CommunicationProcessMgr and ispCompilationFunction. Order matters because later steps read what
 * earlier ones built: the monitor and online setup read AddressFunction, IntelliSense and the
 * library manager read LibraryFunction, and EtherCAT setup reads IOMappingManager. Change events
 * from sub-functions are passed up through OnDataChanged, and the compile entry points all call
 * into ispCompilationFunction.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.DevExpressExtension;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Plc.Function.Programming;
using PelreLin.DranoVel.Plc.Function.EtherCAT;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.IOMapping;
using PelreLin.DranoVel.Plc.Function.Oscilloscope;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.Operator;
using PelreLin.DranoVel.Programming.Library.Parser;
using PelreLin.DranoVel.Programming.Library.Project;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Monitor.GUI;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Monitor.TreeNode;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.OnlineEdit;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.VariableTable;
using System;
using ProgrammingLibraryManager = PelreLin.DranoVel.Programming.Library.LibraryManager.ProgrammingLibraryManager;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;


namespace PelreLin.DranoVel.PLC
{
    public abstract partial class DVP : PLCDeviceBase, IGnuCCompile, IBuildEvent, IFindReplace, IBatchReplaceRegister
    {
        #region InitialPlcMonitorFunction

        /// <summary>
        /// Creates the monitor tool node and its MonitorFunction, then builds the table, view and
        /// tree-node managers in that order. The view manager takes the MonitorFunction and the
        /// tree-node manager takes both the table and view managers, so reordering these steps
        /// would hand them nulls. AddressFunction must already exist, because its managers are read
        /// below.
        /// </summary>
        protected void InitialPlcMonitorFunction()
        {
            PlcMonitorFunction plcMonitorFunction = new PlcMonitorFunction(PlcResource);
            this.AddToolNode(plcMonitorFunction.Name, plcMonitorFunction);

            // The tool node and the device hold the same MonitorFunction instance, so setup done
            // through this.MonitorFunction applies to the node's function as well.
            plcMonitorFunction.MonitorFunction = new MonitorFunction();
            this.MonitorFunction = plcMonitorFunction.MonitorFunction;
            MonitorFunction.DeviceInfoObject = this.DeviceInfoObject;
            MonitorFunction.ProgrammingProjectFunction = this.ProgrammingProjectFunction;
            MonitorFunction.DeviceOperationHolder = this.DeviceOperationHolder;

            MonitorFunction.MonitorTableManager = new MonitorTableManager(this.ProgrammingProjectFunction.ProgrammingProject);
            MonitorFunction.MonitorViewManager = new MonitorViewManager(MonitorFunction);
            MonitorFunction.MonitorTreeNodeManager = new MonitorTreeNodeManager(MonitorFunction.MonitorTableManager, MonitorFunction.MonitorViewManager, DeviceOperationHolder);

            // The monitor uses the address and comment managers of the address function, so
            // monitored addresses resolve the same way as in the editors.
            MonitorFunction.AddressManager = this.AddressFunction.AddressManager;
            MonitorFunction.AddressCommentManager = this.AddressFunction.AddressCommentManager;


            // Monitor table edits go to the same ProgrammingModifiedEvent handler as address
            // comment and address edit changes.
            MonitorFunction.MonitorTableManager.ProjectModified += new EventHandler<ProjectModifiedEventArgs>(this.ProgrammingModifiedEvent);

            // CommunicationProcessMgr can be null at this point; the monitor's manager is then
            // left unassigned.
            if (this.CommunicationProcessMgr != null)
            {
                MonitorFunction.CommunicationProcessMgr = CommunicationProcessMgr;
            }

            // All four editor view managers (global variables, POU, SFC element, FB instance) send
            // their "add to monitor table" requests to the one monitor view manager.
            ProgrammingProjectFunction.GlobalVarViewManager.AddVariableToMonitorTableDelegate = new Action<List<VariableModel>>(MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable);
            ProgrammingProjectFunction.PouViewManager.AddVariableToMonitorTableDelegate = new Action<List<VariableModel>>(MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable);
            ProgrammingProjectFunction.SfcElementViewManager.AddVariableToMonitorTableDelegate = new Action<List<VariableModel>>(MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable);
            ProgrammingProjectFunction.FbInstanceViewManager.AddVariableToMonitorTableDelegate = new Action<List<VariableModel>>(MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable);
        }

        #endregion
        #region InitialHardwareConfigFunction

        /// <summary>
        /// Creates the hardware configuration tool node and passes its data changes to the device
        /// through Method_HWConfig_Change.
        /// </summary>
        protected void InitialHWConfigFunction()
        {
            var hwConfig = new HardwareConfiguration(PlcResource, this.extraToolGenerator);
            HardwareConfiguration = hwConfig;
            this.AddToolNode(hwConfig.Name, HardwareConfiguration);
            HardwareConfiguration.Event_DataChange += Method_HWConfig_Change;
        }

        /// <summary>
        /// Raises the device's change notification with this device's Name and the SourceId carried
        /// by the hardware configuration event.
        /// </summary>
        protected void Method_HWConfig_Change(DeviceEventArgs arg)
        {
            this.OnDataChanged(this.Name, arg.SourceId);
        }
        #endregion
      
        #region InitialPlcEtherCAT
        /// <summary>
        /// Only products whose DDF serial number passes IsSupportPlcECATByDdfSerialNumber get an
        /// EtherCAT function; for the rest PlcEtherCAT stays null, and the compile methods check
        /// for that null.
        /// </summary>
        private void InitialPlcEtherCAT()
        {
            if (PlcEtherCAT.IsSupportPlcECATByDdfSerialNumber(this.DDF.Product.SerialNumber))
            {
                // The save and load lambdas read IOMappingManager.EtherCATIOMappingManager each
                // time they are called, and through ?. they do nothing when it is null at that
                // moment.
                PlcEtherCAT = new PlcEtherCAT(EtherCATMasterModuleType.RESTRICTED_DVP_TEC, null, saveIoMapping: () => IOMappingManager.EtherCATIOMappingManager?.SaveIoMapping(), loadIoMapping: () => IOMappingManager.EtherCATIOMappingManager?.LoadIoMapping(), PlcResource, CommunicationProcessMgr, this.ProgrammingProjectFunction.DeviceInfoObject.MonitorAdaptor);
                PlcEtherCAT.Initial();
                ParameterSetting.GetParameterById(string.Format("Param-{0}", 601), false);

                // IOMappingManager is null when InitialIOMappingManager has not run yet, and then
                // no EtherCAT IO mapping is created. Both methods use the same serial-number test,
                // so for a supported product that runs the IO mapping setup first, the manager
                // exists here.
                IOMappingManager?.CreateEtherCATIOMapping(PlcEtherCAT);

                // The EtherCAT instance also handles topology error messages for the programming
                // project.
                this.ProgrammingProjectFunction.EtherCatTopology_ErrorMessageHandler = PlcEtherCAT;

                // 加入nodeItem
                this.AddToolNode(PlcEtherCAT.NODE_NAME, PlcEtherCAT);
            }
        }
        #endregion

        #region Initial IOMapping Manager
        /// <summary>
        /// Uses the same serial-number test as InitialPlcEtherCAT, so either both functions exist
        /// or neither does; the manager is built on the monitor adaptor of deviceInfoObject.
        /// </summary>
        private void InitialIOMappingManager()
        {
            if (PlcEtherCAT.IsSupportPlcECATByDdfSerialNumber(this.DDF.Product.SerialNumber))
            {
                IOMappingManager = new IOMappingManager(PlcResource, deviceInfoObject.MonitorAdaptor);
                this.AddToolNode("HWC_IOMAP_IOMAPPING", IOMappingManager);
            }
        }
        #endregion

        #region InitialOscilloscopeFunction

        /// <summary>
        /// Creates the data tracer and data logger. Both send changes through
        /// Method_Oscilloscope_Change, and the four editor view managers each get an "add to
        /// tracer" and an "add to logger" delegate.
        /// </summary>
        protected void InitialOscilloscopeFunction()
        {
            DataTracer = new PlcDataTracer(PlcResource);
            DataLogger = new PlcDataLogger(PlcResource);

            DataTracer.Event_DataChange += Method_Oscilloscope_Change;
            DataLogger.Event_DataChange += Method_Oscilloscope_Change;

            ProgrammingProjectFunction.GlobalVarViewManager.AddVariableToDataTracerDelegate = new Action<List<VariableModel>>(DataTracer.OnAddVariableToDataTracer);
            ProgrammingProjectFunction.PouViewManager.AddVariableToDataTracerDelegate = new Action<List<VariableModel>>(DataTracer.OnAddVariableToDataTracer);
            ProgrammingProjectFunction.FbInstanceViewManager.AddVariableToDataTracerDelegate = new Action<List<VariableModel>>(DataTracer.OnAddVariableToDataTracer);
            ProgrammingProjectFunction.SfcElementViewManager.AddVariableToDataTracerDelegate = new Action<List<VariableModel>>(DataTracer.OnAddVariableToDataTracer);

            ProgrammingProjectFunction.GlobalVarViewManager.AddVariableToDataLoggerDelegate = new Action<List<VariableModel>>(DataLogger.OnAddVariableToDataLogger);
            ProgrammingProjectFunction.PouViewManager.AddVariableToDataLoggerDelegate = new Action<List<VariableModel>>(DataLogger.OnAddVariableToDataLogger);
            ProgrammingProjectFunction.FbInstanceViewManager.AddVariableToDataLoggerDelegate = new Action<List<VariableModel>>(DataLogger.OnAddVariableToDataLogger);
            ProgrammingProjectFunction.SfcElementViewManager.AddVariableToDataLoggerDelegate = new Action<List<VariableModel>>(DataLogger.OnAddVariableToDataLogger);
        }

        /// <summary>
        /// Same relay as the hardware configuration handler: device Name plus the event's SourceId.
        /// </summary>
        protected void Method_Oscilloscope_Change(DeviceEventArgs arg)
        {
            this.OnDataChanged(this.Name, arg.SourceId);
        }

        #endregion

        #region InitialPlcAddressFunction

        /// <summary>
        /// DVP_Series AddressLibrary (ex: DVP-20EP00R3)
        /// </summary>
        protected override void InitialPlcAddressFunction()
        {
            // The path is built from the process's current working directory, which is not always
            // the executable's folder, so the resources are found only when the working directory
            // points at the install.
            string AddressLibraryPath = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\DVP_Series");

            // The address comment and edit managers are used only after the core setup, so the
            // subscriptions below have to come after this call.
            InitialPlcAddressFunctionCore(AddressLibraryPath);

            this.AddressFunction.AddressCommentManager.ProjectModified += new EventHandler<ProjectModifiedEventArgs>(this.ProgrammingModifiedEvent);
            this.AddressFunction.AddressEditManager.ProjectModified += new EventHandler<ProjectModifiedEventArgs>(this.ProgrammingModifiedEvent);
        }

        #endregion
        #region InitialIntelliSenseFunction
        /// <summary>
        /// IntelliSense is built from the current programming project and LibraryFunction, so
        /// InitialLibraryFunction has to run first or a null library is passed in.
        /// </summary>
        protected void InitialIntelliSenseFunction()
        {
            ProgrammingProject PrProject = ProgrammingProjectFunction.ProgrammingProject;
            IntelliSenseFunction = new IntelliSenseFunction(PrProject, LibraryFunction);
            IntelliSenseFunction.CanShowFbMember = true;
        }
        #endregion

        #region InitialLibraryFunction

        /// <summary>
        /// Derives the product series from DDF.Product.ProdType and loads that series' API file and
        /// the three language API index files into a new ApiLibraryManager. It then builds the
        /// toolbox and command managers on top of that manager.
        /// </summary>
        protected override void InitialLibraryFunction()
        {
            LibraryFunction = new LibraryFunction();

            LibraryFunction.ApiLibraryManager = new ApiLibraryManager();

            LibraryFunction.ApiFileReader = IoC.Get<ApiFileReader>();
            string productSeries = DDF.Product.ProdType;
            // For a "DVP-" name the prefix is stripped and a trailing "(TEC)" becomes "-TEC"; for
            // example "DVP-AB(TEC)" gives "AB-TEC" and "DVP-AB" gives "AB".
            if (DDF.Product.ProdType.StartsWith("DVP-"))
            {
                var raw = DDF.Product.ProdType.Substring("DVP-".Length);
                if (raw.EndsWith("(TEC)"))
                {
                    raw = raw.Substring(0, raw.Length - "(TEC)".Length);
                    raw += "-TEC";
                }
                productSeries = raw;
            }
            else
            {
                if (productSeries.Contains("-"))
                {
                    // Other names are cut at their last dash: "XY-12-R" gives "XY-12", and a name
                    // with no dash is kept as it is.
                    productSeries = productSeries.Remove(productSeries.LastIndexOf("-"));
                }
            }

            // With the series "AB" this points to DVP_Series\AB\AB_API.xml, with AB_ExcludeAPI.txt
            // next to it. Only the API file's existence is checked before reading; the exclude
            // path is passed on as it is.
            string apiFilePath = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\DVP_Series", productSeries, $"{productSeries}_API.xml");
            string excludeApiFilePath = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\DVP_Series", productSeries, $"{productSeries}_ExcludeAPI.txt");


            string apiIndex_USFilePath = string.Empty, apiIndex_TWFilePath = string.Empty, apiIndex_CNFilePath = string.Empty;
            var IndexFile = "APIIndex_DVP";
            // ES3 has index files of its own; every other series reads the DVP ones. The three
            // language index paths below are built from this prefix.
            if (this.IsES3Series) // ES3特别处理：因为ES3和ES2的API index file是不一样的
            {
                IndexFile = "APIIndex_DVP_ES3_Series";
            }

            // With the default prefix these names are APIIndex_DVP_en_us.txt, _zh_cn.txt and
            // _zh_tw.txt; for ES3 they are APIIndex_DVP_ES3_Series_*.txt.
            apiIndex_USFilePath = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\DVP_Series", $"{IndexFile}_en_us.txt");
            apiIndex_CNFilePath = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\DVP_Series", $"{IndexFile}_zh_cn.txt");
            apiIndex_TWFilePath = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\DVP_Series", $"{IndexFile}_zh_tw.txt");

            // Each file is optional and a missing one is skipped without any message, so the API
            // manager can end up empty.
            if (System.IO.File.Exists(apiFilePath))
            {
                // The full ProdType is passed here, not the derived series.
                LibraryFunction.ApiFileReader.ReadApiFileToManager(apiFilePath, excludeApiFilePath, DDF.Product.ProdType, LibraryFunction.ApiLibraryManager);
            }

            if (System.IO.File.Exists(apiIndex_USFilePath))
            {
                LibraryFunction.ApiFileReader.ReadAPIIndexFile(apiIndex_USFilePath, LibraryFunction.ApiLibraryManager, LanguageType.EN_US);
            }

            if (System.IO.File.Exists(apiIndex_CNFilePath))
            {
                LibraryFunction.ApiFileReader.ReadAPIIndexFile(apiIndex_CNFilePath, LibraryFunction.ApiLibraryManager, LanguageType.ZH_CN);
            }

            if(System.IO.File.Exists(apiIndex_TWFilePath))
            {
                LibraryFunction.ApiFileReader.ReadAPIIndexFile(apiIndex_TWFilePath, LibraryFunction.ApiLibraryManager, LanguageType.ZH_TW);
            }

            // The toolbox manager is created after all reads and takes the filled
            // ApiLibraryManager.
            LibraryFunction.LibraryToolboxManager = new ProgrammingToolboxManager(LibraryFunction.ApiLibraryManager, DeviceInfoObject);

            LibraryFunction.CompareCommandManager = new CompareCommandManager(DeviceInfoObject);
            LibraryFunction.LogicCommandManager = new LogicCommandManager();
        }

        /// <summary>
        /// Needs LibraryFunction from InitialLibraryFunction and the project file reader and
        /// DutBuilder of ProgrammingProjectFunction. CreateProgrammingProject is passed as a
        /// factory that the project library manager uses to make projects.
        /// </summary>
        protected void InitialLibraryManager()
        {
            LibraryFunction.SyvoNiaFileReader = IoC.Get<SyvoNiaFileReader>();
            LibraryFunction.ProjectLibraryManager = new ProjectLibraryManager(CreateProgrammingProject);
            LibraryFunction.ProgrammingLibraryManager = new ProgrammingLibraryManager(deviceInfoObject,
                LibraryFunction.ProjectLibraryManager, DeviceLibraryUtility,
                ProgrammingProjectFunction.ProgrammingProjectFileReader, ProgrammingProjectFunction.DutBuilder);

            // Both library tabs need the device info object.
            LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.DeviceInfoObject = deviceInfoObject;
            LibraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.DeviceInfoObject = deviceInfoObject;

            // Product type requests from the library manager are answered by
            // GetProductTypeHandler.
            LibraryFunction.ProgrammingLibraryManager.GetProductTypeEvent += GetProductTypeHandler;

            // The Syvonia index is optional and is read only when the file exists.
            string DelibraryIndexFilePath = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\DVP_Series", "DFBIndex_DVP.txt");
            if (System.IO.File.Exists(DelibraryIndexFilePath))
            {
                LibraryFunction.SyvoNiaFileReader.ReadSyvoNiaIndexFile(DelibraryIndexFilePath, LibraryFunction.ProjectLibraryManager);
            }
        }

        /// <summary>
        /// Loads every entry in the ES3 resource folder whose path contains ".EXPORT" as a Syvonia
        /// library: one new project per file, added as a tree named after the file without
        /// ".EXPORT" ("Timer.EXPORT" gives "Timer"). The folder must exist, because
        /// Directory.GetFileSystemEntries throws when it does not.
        /// </summary>
        protected void LoadSyvoNia()
        {
            string SyvoNiaFolderPath = System.IO.Directory.GetCurrentDirectory() + @"\Programming\Resource\DVP_Series\ES3";
            foreach (var path in System.IO.Directory.GetFileSystemEntries(SyvoNiaFolderPath))
            {
                // The match is on the whole path, and IndexOf > 0 rules out only a match at
                // position 0.
                if (path.IndexOf(".EXPORT") > 0)
                {
                    // XDocument.Load throws on malformed XML, which stops the loop for the
                    // remaining files.
                    XDocument doc = XDocument.Load(path);
                    string syvoNiaFileName = System.IO.Path.GetFileName(path).Replace(".EXPORT", "");
                    ProgrammingProject project = CreateProgrammingProject();
                    ProgrammingProjectFunction.ProgrammingProjectFileReader.LoadXDocumentIntoProject(project, doc, true);
                    // The tree is created first and the function-block POUs of the same project
                    // are locked after that.
                    LibraryFunction.ProgrammingLibraryManager.CreateSyvoNiaTree(project, syvoNiaFileName);
                    // Function-block POUs from these libraries are locked for good, cannot be
                    // renamed, and are flagged as Syvonia POUs.
                    foreach (POU pou in project.PouManager.GetFbPouList())
                    {
                        pou.ForeverLock = true;
                        pou.IsEnableRename = false;
                        pou.IsDeltaLib = true;
                    }
                }
            }
        }

        /// <summary>
        /// Loads user-defined libraries from the user file directory's Library\DVP_Series folder,
        /// but only when that folder exists. Each entry containing "_LIB.xml" is decrypted, loaded
        /// into a new project and added as a tree named without the suffix ("Motion_LIB.xml" gives
        /// "Motion").
        /// </summary>
        protected void LoadUserDefinedLibrary()
        {
            if (PelreLin.DranoVel.IO.File.IsExist_Folder(Path.Combine(FileUtility.GetUserFileDirPath(), @"Library\DVP_Series")))
            {
                foreach (var path in Directory.GetFileSystemEntries(FileUtility.GetUserFileDirPath() + @"\Library\DVP_Series"))
                {
                    if (path.IndexOf("_LIB.xml") > 0)
                    {
                        // decrypt file
                        XDocument doc = CryptionService.DecryptXml(path, null);

                        // A null result from decryption skips that file and leaves the other files
                        // unaffected.
                        if (doc != null)
                        {
                            string userDefinedLibraryFileName = System.IO.Path.GetFileName(path).Replace("_LIB.xml", "");
                            ProgrammingProject project = CreateProgrammingProject();
                            ProgrammingProjectFunction.ProgrammingProjectFileReader.LoadXDocumentIntoProject(project, doc, true);
                            LibraryFunction.ProgrammingLibraryManager.CreateUserDefinedLibraryTree(project, userDefinedLibraryFileName);
                        }
                    }
                }
            }
            
        }

        #endregion

        /// <summary>
        /// Hooked to DebugAdaptor.CheckIfContainDebugInfo. If the current compilation already holds
        /// debug info, the continuation runs at once; otherwise it compiles through
        /// Compile(Action), which runs the continuation and does not raise CompileFinish.
        /// </summary>
        protected void CheckContainDebugInfo(Action continueWith)
        {
            if (ispCompilationFunction.IspCompilationManager.ContainDebugInfo)
            {
                continueWith();
                return;
            }

            Compile(continueWith);
        }

        #region InitialPlcOnlineManager
        /// <summary>
        /// Builds the online-side adaptors in dependency order: first the monitor adaptor, then the
        /// write-register adaptor and the debug manager that use it, then the debug adaptor that
        /// wraps the debug manager. AddressFunction and ispCompilationFunction must already be set
        /// up.
        /// </summary>
        protected void InitialPlcOnlineManager()
        {
            MonitorAdaptor monitorAdaptor = new MonitorAdaptor();
            // The handlers are attached before the adaptor is stored on DeviceInfoObject.
            monitorAdaptor.PropertyChanged += MonitorAdaptor_PropertyChanged;
            monitorAdaptor.CommErrorEvent += MonitorAdaptor_CommErrorEvent;
            DeviceInfoObject.MonitorAdaptor = monitorAdaptor;
            DeviceInfoObject.MonitorAdaptor.AddressManager = AddressFunction.AddressManager;
            if (CommunicationProcessMgr != null)
            {
                DeviceInfoObject.MonitorAdaptor.CommunicationProcessMgr = CommunicationProcessMgr;
            }

            DeviceInfoObject.WriteRegAdaptor = new WriteRegValueAdaptor(DeviceInfoObject.MonitorAdaptor, AddressFunction.AddressManager);

            // The "as" cast passes null when the compilation manager is of another type.
            debugManager = new DebugManager(DeviceInfoObject, ispCompilationFunction.DebugFunction, CommunicationProcessMgr, ispCompilationFunction.IspCompilationManager as IspCompilationManager);
            debugManager.GetProgramLocationLanguageEvent = GetProgramLocationLanguageHandler;

            // The breakpoint collection gets the same debug adaptor, so breakpoints and debug-info
            // checks go through one DebugManager.
            DeviceInfoObject.DebugAdaptor = new DebugAdaptor(debugManager);
            DeviceInfoObject.DebugAdaptor.CheckIfContainDebugInfo += CheckContainDebugInfo;
            DeviceInfoObject.BreakPointCollection.DebugAdaptor = DeviceInfoObject.DebugAdaptor;

            // 斷點區集合連結到專案裡，確認各項斷點所屬的位號，當程式中元件被刪除則會自動刪除斷點
            if (this.ProgrammingProjectFunction?.ProgrammingProject?.PouManager is not null)
                DeviceInfoObject.BreakPointCollection.PouManager_TryGetPouByName = this.ProgrammingProjectFunction.ProgrammingProject.TryGetPouByName;
            // These callbacks let the breakpoint collection open the POU or SFC editor at a
            // breakpoint's program location.
            if (this.ProgrammingProjectFunction?.PouViewManager is not null)
            {
                DeviceInfoObject.BreakPointCollection.PouViewManager_OpenEditorAtProgramLocation = this.ProgrammingProjectFunction.PouViewManager.OpenEditorAtProgramLocation;
                DeviceInfoObject.BreakPointCollection.SfcElementViewManager_OpenEditorAtProgramLocation = this.ProgrammingProjectFunction.SfcElementViewManager.OpenEditorAtProgramLocation;
            }

            DeviceInfoObject.OnlineEditFunction = ispCompilationFunction.OnlineEditFunction;
        }

        /// <summary>
        /// Finds the POU named by location.SourceName, then looks for an action, then a transition,
        /// named by MemberName, and uses the first language found, otherwise the POU's own
        /// language. For example, an SFC POU "Main" with an action "Act1" written in ST gives ST
        /// for MemberName "Act1". An unknown POU gives LADDER.
        /// </summary>
        public ProgrammingLanguage GetProgramLocationLanguageHandler(ProgramLocation location)
        {
            ProgrammingLanguage language = ProgrammingLanguage.LADDER;
            if (ProgrammingProjectFunction.ProgrammingProject.PouManager.TryGetPouByName(location.SourceName, out POU pou))
            {
                if (pou.ActionManager is not null && pou.ActionManager.TryGetActionByName(location.MemberName, out SfcAction action))
                {
                    language = action.CodeLanguage;
                }
                else if (pou.TransitionManager is not null && pou.TransitionManager.TryGetTransitionByName(location.MemberName, out Transition transition))
                {
                    language = transition.CodeLanguage;
                }
                else
                {
                    language = pou.CodeLanguage;
                }
            }
            return language;
        }

        /// <summary>   Handles communication error events. </summary>
        protected void MonitorAdaptor_CommErrorEvent(VerifyCommgrResultType resultType)
        {
            // Acts only while online: the device goes offline and an Information entry "<Name>
            // <BOP_Online text> <BOP_FAILED text>" is shown in the Build error list. Errors that
            // arrive while offline are ignored.
            if (IsOnline)
            {
                this.Offline();
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
            }
        }

        /// <summary>   Monitor adaptor property changed. </summary>

        protected void MonitorAdaptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MonitorAdaptor monitorAdaptor = sender as MonitorAdaptor;
            // Turns adaptor property changes into device state. A ControllerState other than Run
            // or Stop leaves DeviceStatus unchanged.
            if (e.PropertyName.Equals("ControllerState"))
            {
                if (monitorAdaptor.ControllerState == ControllerState.Run)
                {
                    DeviceStatus = DeviceStatus.RUN;
                }
                else if (monitorAdaptor.ControllerState == ControllerState.Stop)
                {
                    DeviceStatus = DeviceStatus.STOP;
                }
            }
            else if (e.PropertyName.Equals("EtherNetIPMSStatus"))
            {
                // Enum.ToObject converts by numeric value and does not check it, so a status
                // number with no named member is still stored.
                EIPMSLedStatus = (EIPMSLedStatus)Enum.ToObject(typeof(EIPMSLedStatus), monitorAdaptor.EtherNetIPMSStatus);
            }
            else if (e.PropertyName.Equals("EtherNetIPNSStatus"))
            {
                EIPNSLedStatus = (EIPNSLedStatus)Enum.ToObject(typeof(EIPNSLedStatus), monitorAdaptor.EtherNetIPNSStatus);
            }
            else if (e.PropertyName.Equals("HasError"))
            {
                HasDeviceError = monitorAdaptor.HasError;
            }
            else if (e.PropertyName.Equals("HasWarning"))
            {
                HasDeviceWarning = monitorAdaptor.HasWarning;
            }
            else if (e.PropertyName.Equals("AvgScanTime"))
            {
                // Scan time is not copied to the device; only a change notification with
                // SourceId.System is raised.
                OnDataChanged("AvgScanTime", SourceId.System);
            }
        }

        #endregion

        /// <summary>
        /// Lets the current document finish its edits through its IPreCheck handler, checks the
        /// EtherCAT topology when EtherCAT is present and enabled, then compiles and passes on the
        /// finish event once through CompileFinished.
        /// </summary>
        public override void Compile()
        {
            // 在成功compile之前算作save
            (UIFrameworkManager.LayoutManager.CurrentDocument as IPreCheck)?.PreCompileHandler();

            if (PlcEtherCAT != null && PlcEtherCAT.IsEnable)
            {
                this.PlcEtherCAT.CheckTopologyIsInorderAndAskReorder();
            }

            // subscribe the event raise from compilation, and ready to fire CompileFinish to notify main application.
            ispCompilationFunction.IspCompilationManager.IsCompileFinish += CompileFinished;
            ispCompilationFunction.Compile();
        }

        private void CompileFinished()
        {
            // Unsubscribe the event to prevent raising more than once in case of silent re-compile triggering from download.
            ispCompilationFunction.IspCompilationManager.IsCompileFinish -= CompileFinished;
            // CompileFinish may have no subscribers, which the null-conditional call allows.
            CompileFinish?.Invoke();
        }

        /// <summary>
        /// Unlike Compile(), this version skips the document's PreCompileHandler and does not hook
        /// CompileFinished; the continuation goes straight to the compilation function.
        /// </summary>
        public override void Compile(Action continueWith)
        {
            // Not calling Compile(); (no need to fire CompileFinish again)

            if (PlcEtherCAT != null && PlcEtherCAT.IsEnable)
            {
                this.PlcEtherCAT.CheckTopologyIsInorderAndAskReorder();
            }

            ispCompilationFunction.Compile(continueWith);
        }

        /// <summary>
        /// 更新Toolbox
        /// </summary>
        /// <returns></returns>
        public override bool UpdateLibraryToolBox()
        {
            // Returns false, and changes nothing, when the library function, its manager or the
            // Syvonia tab is missing.
            if (this.LibraryFunction == null || this.LibraryFunction.ProgrammingLibraryManager == null || this.LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem == null)
            {
                return false;
            }

            // Both tabs and their double-click handlers are cleared before the rebuild. With an
            // empty library list the method returns false after this clearing, which leaves the
            // tabs empty.
            LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.RemoveAllNode();
            LibraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.RemoveAllNode();
            LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.OnLibraryItemDoubleClickEvent = null;
            LibraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.OnLibraryItemDoubleClickEvent = null;

            // With no LibraryManager the loop is skipped and the cleared tabs are still
            // registered, returning true.
            if (LibraryFunction.LibraryManager != null)
            {
                if (LibraryFunction.LibraryManager.Libraries.Count == 0)
                {
                    return false;
                }

                foreach (ILibraryObject ilibObj in LibraryFunction.LibraryManager.Libraries)
                {
                    // Libraries that cannot be uninstalled go to the Syvonia tab whether or not
                    // they are enabled; the others appear in the user tab only when enabled.
                    if (ilibObj.CanNotUninstall)
                    {
                        LibraryFunction.ProgrammingLibraryManager.AddSyvoNia(((ilibObj as ProgrammingLibrary).Project), ilibObj);
                    }
                    else if ((ilibObj as ProgrammingLibrary).IsEnabled)
                    {
                        LibraryFunction.ProgrammingLibraryManager.AddUserDefinedLibrary(((ilibObj as ProgrammingLibrary).Project), ilibObj);
                    }
                }
            }

            //建立Tree source end
            ILibraryNodeManager libraryNodeManager = IoC.Get<ILibraryNodeManager>();
            libraryNodeManager?.AddLibraryTabItem(LibraryFunction.ProgrammingLibraryManager, deviceInfoObject);
            libraryNodeManager.IsEnable = true;

            return true;
        }

        /// <summary>
        /// Passes the request on to the library view manager together with this device's
        /// libManager.
        /// </summary>
        public override bool UpdateSelectLibrary(string Company, string Title, string Version, string Series, string FileName, bool? IsEnableChanged, bool InstallLib = false)
        {
            return ProgrammingProjectFunction.LibraryViewManager.UpdateSelectLibrary(Company, Title, Version, Series, FileName, libManager, IsEnableChanged, InstallLib);
        }

        /// <summary>   Project compile. </summary>

        public override void ProjectCompile()
        {
            // Same EtherCAT topology check as Compile(), done before the loading indicator starts;
            // the indicator then covers the pre-compile handler and the project compile.
            if (PlcEtherCAT != null && PlcEtherCAT.IsEnable)
            {
                this.PlcEtherCAT.CheckTopologyIsInorderAndAskReorder();
            }

            UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.Loading, "BOP_Loading"));
            (UIFrameworkManager.LayoutManager.CurrentDocument as IPreCheck)?.PreCompileHandler();
            ispCompilationFunction.ProjectCompile();
            UIFrameworkManager.LoadingDecoratorManager.Stop();
        }

        /// <summary>
        /// 取得PLC程序IL Code
        /// </summary>
        /// <returns>IL Code</returns>
        public override List<string> GetILCodeForUser()
        {
            // Returns null when the compilation function or its manager is null.
            return ispCompilationFunction?.IspCompilationManager?.IlCodeForUser;
        }
    }
}
