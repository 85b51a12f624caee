/*
 * Builds and owns the programming side of one Quamevik device, wiring the project model,
 * libraries, addresses, IntelliSense, variable worksheets, compiler, debugger, monitor, and upload
 * and download managers around one shared ProgrammingProjectFunction. The constructor runs the
 * setup steps in a fixed order, because each step reads objects that earlier steps put on that
 * shared hub or on the library and address functions. Project and monitor-table change events are
 * forwarded through OnDataChanged with the device name as sender. The rest of the class carries
 * the built project in and out: XML save and load, encrypted monitor-table files, compiled
 * download files, and build caches that are copied between the build output and the device
 * directory.
 */
using System;
using PelreLin.DIAStudio.Programming.Address.Comment;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Xml.Linq;
using Caliburn.Micro;

using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.Tag.Parser;

using PelreLin.DranoVel.CornerProgramming.Function;
using PelreLin.DranoVel.CornerProgramming.Compilation;
using PelreLin.DranoVel.CornerProgramming.Debugger;
using PelreLin.DranoVel.CornerProgramming.Project;
using PelreLin.DranoVel.CornerProgramming.Project.UI;
using PelreLin.DranoVel.CornerProgramming.Address;
using PelreLin.DranoVel.CornerProgramming.Checker.Tag;
using PelreLin.DranoVel.CornerProgramming.Checker.KeyWord;
using PelreLin.DranoVel.CornerProgramming.Checker.Checker;

using PelreLin.DranoVel.Quamevik.Function.Communication.Download;
using PelreLin.DranoVel.Quamevik.Function.Programming.UploadDownload;
using PelreLin.DranoVel.Quamevik.Function.Programming.ImportExport;
using PelreLin.DranoVel.Quamevik.Function.Programming.Task;
using PelreLin.DranoVel.Quamevik.Function.Programming.Options;

using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Project.BaseProject.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Header;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.IspProject;
using PelreLin.DranoVel.Programming.Project.Library;

using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.Parser;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Programming.Library.Operator;
using PelreLin.DranoVel.Programming.Library.Project;
using PelreLin.DranoVel.Programming.Library.Device;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Monitor.GUI;
using PelreLin.DranoVel.Programming.Monitor.TreeNode;
using PelreLin.DranoVel.Programming.Checker.Usage;
using PelreLin.DranoVel.Programming.Checker.Loop;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PLCLibraryItem = PelreLin.DranoVel.Programming.Library.LibraryManager.PLCLibraryItem;

namespace PelreLin.DranoVel.Quamevik.Function.Programming
{
    /// <summary>
    /// Tree node for the device's programming tool, implementing the download and import contracts;
    /// most upload and download members pass straight through to the managers created in the
    /// constructor.
    /// </summary>
    public class QuamevikProgramming : QuamevikNodeBase, IDisposable, IQuamevikDownloadFunction, IImportOperations
    {
        #region  Parameters
        /// <summary>
        /// Written first in the manifest entry built by ManifestText.
        /// </summary>
        private const string PROGRAMMING_MANIFEST_INDEX = "2"; //2:PROGRAMMING
        /// <summary>
        /// Checksum field of the manifest entry; ManifestText writes its decimal ToString after a
        /// literal "0x", which reads as intended only while the value is below 10.
        /// </summary>
        private const int PROGRAMMING_CHECKSUM = 0;
        private const String PROGRAMMING_FILE_NAME = "upg.tar.gz";
        public const string NODE_NAME = "QuamevikProgramming";
        /// <summary>
        /// Device resource the whole node reads from: device ID and name, device description, PLC
        /// variable types, and the name and ID change events.
        /// </summary>
        IQuamevikControllerResource quamevikResource;
        public override event EventHandler OnDataChanged;
        /// <summary>
        /// Project information handed to the compiler and used nowhere else in this class.
        /// </summary>
        IProgrammingProjectInfo projInfo;
        DeviceInfoObject deviceInfoObject;
        ProgrammingProjectFunction programmingProjectFunction;
        AddressFunction addressFunction;
        LibraryFunction libraryFunction;
        InstructionWizardManager instructionWizardManager;
        MonitorFunction monitorFunction;
        IntelliSenseFunction intelliSenseFunction;
        CommProcessManager communicationProcessMgr;
        /// <summary>
        /// Created in InitialProgrammingProjectFunction and disposed in Dispose; it reacts to
        /// project notifications for views that CheckIsViewExisted reports as open.
        /// </summary>
        VarModifiedUpateCenter varModifiedUpateCenter;
        FunctionModifiedUpateCenter functionModifiedUpateCenter;
        /// <summary>
        /// Created in InitialDeviceInfo before the compiler, which takes it as its first argument;
        /// its task manager is set again whenever a project is parsed.
        /// </summary>
        CornerDebugger debugger;
        CornerCompilationManager compiler;
        ImportManager importManager;
        ExportManager exportManager;
        UploadManager uploadManager;
        DownloadManager downloadManager;
        DeviceOperationHolder deviceOperationHolder;
        DeviceTreeNode deviceTreeNode;
        /// <summary>
        /// Relative name combined under the Corner folder of the program data path to form
        /// CornerBuildPath.CcAdvJsonPath.
        /// </summary>
        string compilerConfigPath;
        /// <summary>
        /// Null until InitailCompilationFunction runs; SaveCache, PrepareCache and the compiler all
        /// work from this path object.
        /// </summary>
        public CornerBuildPath CornerBuildPath { get => cornerBuildPath; }
        /// <summary>
        /// Backs up every *.cache file in the build output folder into the device directory, adding
        /// the device name as a prefix so caches of several devices can share one folder; existing
        /// backups are overwritten.
        /// </summary>
        public void SaveCache(string fullPath = null)
        {
            // With no build output folder there is nothing to back up, so the method returns
            // without touching the device directory.
            if (Directory.Exists(CornerBuildPath.OutputFilePath))
            {
                var files = Directory.EnumerateFiles(CornerBuildPath.OutputFilePath, "*.cache");
                // The device directory is created only when at least one cache file exists.
                if(files.Count() != 0)
                {
                    if(!Directory.Exists(deviceInfo.DeviceDirectory))
                        Directory.CreateDirectory(deviceInfo.DeviceDirectory);
                    foreach (var file in files)
                    {
                        // Example: output file "build.cache" for device "Dev1" becomes
                        // "Dev1.build.cache" in the device directory; PrepareCache strips the same
                        // prefix.
                        var backUpFile = Path.Combine(deviceInfo.DeviceDirectory,$"{deviceInfo.DeviceName}.{Path.GetFileName(file)}");
                        File.Copy(file, backUpFile, true);
                    }
                }
            }
        }
        /// <summary>
        /// Reverse of SaveCache: restores the device's backed-up *.cache files into the build
        /// output folder, so a later compile can reuse them.
        /// </summary>
        public void PrepareCache()
        {
            // A device with no directory has no backups; the method returns before it even creates
            // the output folder.
            if (deviceInfo.DeviceDirectory == null) return;
            // The output folder is created even when no cache is found, so the copy target always
            // exists.
            if (!Directory.Exists(CornerBuildPath.OutputFilePath))
                Directory.CreateDirectory(CornerBuildPath.OutputFilePath);
            if (Directory.Exists(deviceInfo.DeviceDirectory))
            {
                var caches = Directory.EnumerateFiles(deviceInfo.DeviceDirectory, "*.cache");
                if (caches.Count() != 0)
                {
                    foreach (var file in caches)
                    {
                        // Removes the "DeviceName." prefix that SaveCache added, e.g.
                        // "Dev1.build.cache" back to "build.cache"; Replace removes every
                        // occurrence of that text in the file name, not only the leading one.
                        var fileName = Path.GetFileName(file).Replace(deviceInfo.DeviceName + ".", "");
                        File.Copy(file, Path.Combine(CornerBuildPath.OutputFilePath, fileName), true);
                    }
                }
            }
        }
        /// <summary>
        /// Read through the compiler's CornerBuildPath, so it is usable only after
        /// InitailCompilationFunction has created the compiler.
        /// </summary>
        public string GetCompiledResultPath
        {
            get
            {
                return CompileFunction.CornerBuildPath.OutputFilePath;
            }
        }               
        public PelreLin.DranoVel.CornerProgramming.Compilation.CornerCompilationManager CompileFunction { get => compiler; }        
        public MonitorFunction MonitorFunction 
        { 
            get => monitorFunction;
            set =>  monitorFunction = value;
        }
        public CornerDebugger Debugger { get => debugger; }
        public DeviceInfoObject DeviceInfoObject { get => deviceInfoObject; set => deviceInfoObject = value; }
        public ProgrammingProjectFunction ProgrammingProjectFunction
        {
            get => programmingProjectFunction;
            set => programmingProjectFunction = value;
        }
        public AddressFunction AddressFunction
        {
            get => addressFunction; 
            set => addressFunction = value; 
        }
        public LibraryFunction LibraryFunction
        {
            get => libraryFunction;
            set => libraryFunction = value;
        }
        public InstructionWizardManager InstructionWizardManager
        {
            get => instructionWizardManager;
            set => instructionWizardManager = value;
        }
        public IntelliSenseFunction IntelliSenseFunction
        {
            get => intelliSenseFunction;
            set => intelliSenseFunction = value;
        }
        /// <summary>
        /// Read by InitialQuamevikMonitorFunction, which passes it to the monitor only when it is
        /// non-null; only this class or a subclass can replace it.
        /// </summary>
        public CommProcessManager CommunicationProcessMgr
        {
            get => communicationProcessMgr;
            protected set
            {
                communicationProcessMgr = value;
            }
        }      
        /// <summary>
        /// Both items come from the managers built during construction, so these properties are
        /// valid as soon as the constructor returns.
        /// </summary>
        public override UploadItem UploadItem => uploadManager.GetUploadItem();
        public override DownloadItem DownloadItem =>  downloadManager.GetDownloadItem();
        public DownloadManager DownloadManager { get => downloadManager; }
        /// <summary>
        /// for manifast file
        /// </summary>
        public string ManifestText
        {
            get => PROGRAMMING_MANIFEST_INDEX + ",0x" + PROGRAMMING_CHECKSUM.ToString() + "," + PROGRAMMING_FILE_NAME + ",";
        }

        /// <summary>
        /// Field initializers run before any constructor body, so the repository is already there
        /// when the constructor calls CreateProgrammingProject.
        /// </summary>
        private ILibRepositoryManager libraryRepository = IoC.Get<ILibRepositoryManager>();
        /// <summary>
        /// Returns the manager made by the most recent CreateProgrammingProject call, which each
        /// call replaces.
        /// </summary>
        public  ProgrammingLibraryManager LibraryManager => libManager;


        #endregion
        /// <summary>
        /// Stores the collaborators, then runs the three setup stages in order: device info creates
        /// the debugger, tool functions need it for the compiler, and the task manager stage needs
        /// the finished project function and compiler.
        /// </summary>
        public QuamevikProgramming(CommProcessManager communicationProcessMgr,IQuamevikControllerResource quamevikResource, DeviceOperationHolder deviceOperationHolder, DeviceInfoObject deviceInfoObject,IProgrammingProjectInfo projInfo, DeviceTreeNode deviceTreeNode,string compilerConfigPath)
            : base(quamevikResource)
        {          
            this.communicationProcessMgr = communicationProcessMgr;

            this.quamevikResource = quamevikResource;

            this.deviceOperationHolder = deviceOperationHolder;

            this.deviceInfoObject = deviceInfoObject;

            this.projInfo = projInfo;

            this.deviceTreeNode = deviceTreeNode;

            this.compilerConfigPath = compilerConfigPath;

            InitialDeviceInfo();

            InitialToolFunction();

            InitialTaskManager();

            // Runs last, so the library function points at the library manager of the project that
            // InitialProgrammingProjectFunction created; LoadSystemLibrary relies on this link.
            libraryFunction.LibraryManager = programmingProjectFunction.ProgrammingProject.LibraryManager;
        }

        /// <summary>
        /// Handler for the address manager's data-type lookup event: it asks the project's variable
        /// address manager for the type of an address string.
        /// </summary>
        private PelreLin.DranoVel.Tag.Type.BaseType QuamevikProgramming_TryGetDataTypeFromAddress(string address)
        {
            PelreLin.DranoVel.Tag.Type.BaseType type = null;
            // Returns null when the variable address manager is not a CornerVarAddressManager;
            // otherwise returns whatever the lookup writes to its out parameter, and the Boolean
            // result is not checked.
            if (programmingProjectFunction.VarAddressManager is CornerVarAddressManager manager)
            {
                manager.TryGetDataTypeFromAddress(address, out type);
            }
            return type;
        }

        /// <summary>
        /// Each call stores a fresh Guid in the project's content header, so two calls never leave
        /// the same ID.
        /// </summary>
        public void UpdateOnlineChangeId()
        {
            programmingProjectFunction.ProgrammingProject.ContentHeader.OnlineChangedId = Guid.NewGuid();
        }

        /// <summary>
        /// Used by the breakpoint collection to describe a breakpoint position: a location with no
        /// member name goes to the POU view manager, one with a member name to the SFC element view
        /// manager.
        /// </summary>
        private string getPosDescription(ProgramLocation location)
        {
            if (string.IsNullOrEmpty(location.MemberName))
                return ProgrammingProjectFunction.PouViewManager.GetPosDescriptionByProgramLocation(location);

            return ProgrammingProjectFunction.SfcElementViewManager.GetPosDescriptionByProgramLocation(location);
        }
        #region 初始化

        CornerBuildPath cornerBuildPath;
        private ProgrammingLibraryManager libManager;

        /// <summary>
        /// Copies the device ID and name from the resource and keeps them in step through the
        /// change events; it also creates the breakpoint collection, the debugger and the debug
        /// adaptor they share.
        /// </summary>
        private void InitialDeviceInfo()
        {
            DeviceInfoObject.ID = quamevikResource.DeviceID;
            DeviceInfoObject.Name = quamevikResource.DeviceName;

            quamevikResource.DeviceNameChanged += DeviceNameChanged;

            quamevikResource.DeviceIdChanged += DeviIdChanged;

            // The lambda is evaluated only when a description is requested, so it may call
            // getPosDescription even though the project function that method needs does not exist
            // yet.
            DeviceInfoObject.BreakPointCollection = new BreakPointCollection(DeviceInfoObject, p => getPosDescription(p));

            // The debugger has to exist before InitailCompilationFunction, which passes it into
            // the compiler.
            debugger = new CornerDebugger(DeviceInfoObject, communicationProcessMgr);
            deviceInfoObject.DebugAdaptor = new DebugAdaptor(debugger);
            // The breakpoint collection and the device info share one DebugAdaptor instance, so
            // both reach the same debugger.
            DeviceInfoObject.BreakPointCollection.DebugAdaptor = DeviceInfoObject.DebugAdaptor;
        }

        void DeviceNameChanged(object s, EventArgs e)
        {
            DeviceInfoObject.Name = quamevikResource.DeviceName;
        }

        private void DeviIdChanged(object s, EventArgs e)
        {
            DeviceInfoObject.ID = quamevikResource.DeviceID;
        }

        /// <summary>
        /// The order matters: the library function supplies the API manager and toolbox, the
        /// address function supplies the address manager, the project function supplies the project
        /// and readers, the compiler step supplies the DutBuilder that InitialLibraryManager needs,
        /// and the download manager wraps the compiler.
        /// </summary>
        private void InitialToolFunction()
        {
            InitialLibraryFunction();
            InitialAddressFunction();
            InitialProgrammingProjectFunction();
            InitailCompilationFunction();
            InitialLibraryManager();


            InitalUploadManager();
            InitialDownloadManager();
            // Worksheets are added to the global variable manager's list in call order, so the
            // default sheet comes first and EtherCAT comes last.
            programmingProjectFunction.InitialDefaultGlobalVariableWorkSheet();
            programmingProjectFunction.InitialEipProducedTagGlobalVariableWorkSheet();
            programmingProjectFunction.InitialEipConsumedTagGlobalVariableWorkSheet();
            InitialHwConfigGlobalVariableWorkSheet();
            InitialMotionGlobalVariableWorkSheet();
            InitialEcamGlobalVarWorkSheet();
            InitialEtherCATGlobalVarWorkSheet();
        }

        /// <summary>
        /// Points the debugger and the breakpoint collection at the project's task manager, then
        /// connects the compiler to the task view manager.
        /// </summary>
        private void InitialTaskManager()
        {
            this.debugger.ProgrammingProjectFunction = this.ProgrammingProjectFunction;
            // The null-conditional chain gives null when there is no project; the as-cast gives
            // null for any task manager that is not a CornerTaskManager, and SelectFirstTask is
            // then skipped.
            TaskManager manager = programmingProjectFunction?.ProgrammingProject?.TaskManager;
            this.DeviceInfoObject.BreakPointCollection.TaskManager = manager;
            this.debugger.TaskManager = manager as CornerTaskManager;
            this.debugger.TaskManager?.SelectFirstTask();

            // The task view manager is cast without a check and must be an QuamevikTaskViewManager, as
            // set at line 534. Otherwise the next line throws.
            var taskViewManager = this.programmingProjectFunction?.TaskViewManager;
            (taskViewManager as QuamevikTaskViewManager).CornerCompilationManager = this.CompileFunction;
            (taskViewManager as QuamevikTaskViewManager).CornerCompilationManager.CompileFinishEvent += () =>
            {
                (taskViewManager as QuamevikTaskViewManager).IsAnyCompileFinish = true;
            };

        }
        /// <summary>
        /// 初始化马达变量表
        /// </summary>
        private void InitialMotionGlobalVariableWorkSheet()
        {
            // Each system sheet is flagged as a default that cannot be renamed and shares the
            // global variable manager's duplicate-name check, so names are checked across every
            // sheet.
            var varWorksheet = new MotionGlobalVarWorksheet();
            varWorksheet.Name = "Motion_Tag_Table";
            varWorksheet.IsSystemDefault = true;
            varWorksheet.IsEnableRename = false;
            varWorksheet.CheckNameDuplicated = programmingProjectFunction.ProgrammingProject.GlobalVarManager.CheckNameDuplicated;
            programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(varWorksheet);
        }

        private void InitialHwConfigGlobalVariableWorkSheet()
        {
            var varWorksheet = new HwConfigGlobalVarWorkSheet();
            // Unlike the other system sheets, this one has sheet-level save and load switched off.
            varWorksheet.SetSaveLoadBySheet(false);
            varWorksheet.Name = "HwConfig_Tag_Table";
            varWorksheet.IsSystemDefault = true;
            varWorksheet.IsEnableRename = false;
            varWorksheet.CheckNameDuplicated = programmingProjectFunction.ProgrammingProject.GlobalVarManager.CheckNameDuplicated;

            programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(varWorksheet);
        }
        /// <summary>
        /// 初始化电子凸轮变量表
        /// </summary>
        private void InitialEcamGlobalVarWorkSheet()
        {
            var varWorksheet = new EcamGlobalVarWorksheet();
            varWorksheet.Name = "ECAM_Tag_Table";
            varWorksheet.IsSystemDefault = true;
            varWorksheet.IsEnableRename = false;
            varWorksheet.CheckNameDuplicated = programmingProjectFunction.ProgrammingProject.GlobalVarManager.CheckNameDuplicated;
            programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(varWorksheet);
        }
        /// <summary>
        /// 初始化总线轴变量表
        /// </summary>
        private void InitialEtherCATGlobalVarWorkSheet()
        {
            var varWorksheet = new EtherCATGlobalVarWorkSheet();
            varWorksheet.Name = "EtherCAT_Tag_Table";
            varWorksheet.IsSystemDefault = true;
            varWorksheet.IsEnableRename = false;
            varWorksheet.CheckNameDuplicated = programmingProjectFunction.ProgrammingProject.GlobalVarManager.CheckNameDuplicated;
            programmingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.Add(varWorksheet);
        }

        /// <summary>
        /// Builds the DUT builder, the variable checker, the build paths and the compilation
        /// manager, then builds every DUT in the current project.
        /// </summary>
        private void InitailCompilationFunction()
        {
            // One circular checker instance is shared by the DUT builder and the compiler.
            var circularChecker = new ProjectCircularChecker();
            // The semantic analyzer reads the keyword manager, the DUT base-type list and the type
            // parser from the project function, so InitialProgrammingProjectFunction has to run
            // first.
            var builder = new DutBuilder(new CornerDutSemanticAnalyzer(programmingProjectFunction.KeyWordManager, programmingProjectFunction.VariableOptionManager.GetDutBaseTypeList, programmingProjectFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser), circularChecker);
            programmingProjectFunction.DutBuilder = builder;
            var checker = new CornerVariableChecker(addressFunction.AddressManager, programmingProjectFunction.VarNameChecker, programmingProjectFunction.VarTypeChecker, programmingProjectFunction.VariableOptionManager, programmingProjectFunction.VarInitialValueChecker,programmingProjectFunction.KeyWordManager);
            // All paths except ProgramDataPath are rooted in the industrial-automation program
            // data folder; CcAdvJsonPath puts compilerConfigPath under its Corner subfolder, and
            // if compilerConfigPath is an absolute path, Path.Combine returns it unchanged.
            cornerBuildPath = new CornerBuildPath()
            {
                DeviceInfo = deviceInfoObject,
                ProgramDataPath = Path.Combine(FileUtility.GetProgramDataPath(), "Quamevik"),
                CMakeInstallationPath = FileUtility.GetDeltaIndustrialAutomationProgramDataPath(),
                ToolChainPath = Path.Combine(FileUtility.GetDeltaIndustrialAutomationProgramDataPath(), "MinGW"),
                CornerPlatform = Corner.TargetPlatforms.Linux,
                CcAdvJsonPath = Path.Combine(FileUtility.GetDeltaIndustrialAutomationProgramDataPath(), "Corner", compilerConfigPath),
                
            };

            // The instance method CreateProgrammingProjectByXml is passed as a callback. Its first
            // argument must be this QuamevikProgramming, because the callback casts it back.
            compiler = new CornerCompilationManager(debugger, programmingProjectFunction.ProgrammingProject,deviceInfoObject, checker,new CornerAddressChecker(addressFunction.AddressManager),programmingProjectFunction.DutBuilder, circularChecker, quamevikResource.GetPlcVariableType, cornerBuildPath,IoC.Get<IErrorClickEventManager>(),projInfo, CreateProgrammingProjectByXml);

            (programmingProjectFunction.VarAddressManager as CornerVarAddressManager).Compiler = this.compiler;
            // Builds all DUTs of the project as it is at this point, before the system worksheets
            // are added.
            builder?.BuildAll(programmingProjectFunction.ProgrammingProject);
        }

        /// <summary>
        /// Creates the address function around a Corner address manager whose options come from the
        /// device resource, plus a comment manager tied to that address manager.
        /// </summary>
        private void InitialAddressFunction()
        {
            addressFunction = new AddressFunction();
            addressFunction.DeviceInfoObject = DeviceInfoObject;

            addressFunction.AddressManager = new CornerAddressManager(new QuamevikAddressOptionManager(quamevikResource));
            (addressFunction.AddressManager as CornerAddressManager).OnTryGetDataTypeFromAddressEvent += QuamevikProgramming_TryGetDataTypeFromAddress;
            addressFunction.AddressCommentManager = new AddressCommentManager(addressFunction.AddressManager);
        }

        /// <summary>
        /// Called from InitialProgrammingProjectFunction once the project exists, and before the
        /// view managers that take IntelliSenseFunction as an argument.
        /// </summary>
        private void InitialIntelliSenseFunction()
        {
            var proj = ProgrammingProjectFunction.ProgrammingProject;
            IntelliSenseFunction = new IntelliSenseFunction(proj, LibraryFunction);
            IntelliSenseFunction.CanShowFbMember = true;
        }

        /// <summary>
        /// 初始化程式库功能
        /// </summary>
        private void InitialLibraryFunction()
        {
            // Runs first among the tool setups, because the project function, the instruction
            // wizard and the LD options all read members of this library function.
            libraryFunction = new LibraryFunction();

            libraryFunction.ApiLibraryManager = new ApiLibraryManager();
            libraryFunction.ApiFileReader = IoC.Get<ApiFileReader>();
            string productType = quamevikResource.DeviceDescription.Product.ProdType;
            // Path of the product's API file, built from the product type in the device
            // description.
            string apiFileFullPathName = Path.Combine(Directory.GetCurrentDirectory(),"Programming\\Resource\\QUAMEVIK_Series", productType,productType + "_API.xml");//API檔路徑及檔名
            // Paths are relative to the process's current directory, so a different working
            // directory makes this file seem missing.
            string apiIndexFilePath = Path.Combine(Directory.GetCurrentDirectory(), "Programming\\Resource\\QUAMEVIK_Series", "APIIndex_QUAMEVIK.txt");
            // A missing index file is skipped silently, leaving the API library manager without
            // entries from it; the index is read in English.
            if(File.Exists(apiIndexFilePath))
                libraryFunction.ApiFileReader.ReadAPIIndexFile(apiIndexFilePath, libraryFunction.ApiLibraryManager, LanguageType.EN_US);

            libraryFunction.LibraryToolboxManager = new ProgrammingToolboxManager(libraryFunction.ApiLibraryManager, DeviceInfoObject );
            libraryFunction.CompareCommandManager = new CompareCommandManager(DeviceInfoObject);
            // Built with no types; InitialProgrammingProjectFunction later assigns LogicCmdToTypes
            // from the LD editor options.
            libraryFunction.LogicCommandManager = new LogicCommandManager(null);
        }
      
        /// <summary>
        /// 載入流程編輯器的函數對話盒會使用到的物件
        /// </summary>
        private void LoadInstructionWizardManager()
        {
            //宣告
            string productType = ProgrammingProjectFunction.DeviceInfoObject.ProductType;
            string productSeries = ProgrammingProjectFunction.DeviceInfoObject.ProductSeries;
            ApiLibraryManager apiLibManager = ProgrammingProjectFunction.ApiLibraryManager;
            KeyWordManager keyWordManager = ProgrammingProjectFunction.KeyWordManager;
            PouManager pouManager = ProgrammingProjectFunction.ProgrammingProject.PouManager;
            // This local shadows the libManager field and takes the project's own library manager
            // instead.
            ProgrammingLibraryManager libManager = ProgrammingProjectFunction.ProgrammingProject.LibraryManager;
            AddressManager addressManager = addressFunction.AddressManager;
            string apiCommentMappingFileName = @"Programming\Resource\AS_Series\ApiCommentMapping_AS.ini";
            string resultCoilDement_XmlFolder = @"Programming\Resource\API_Info\API_Param\PLC";                        
            var lbrToolboxManager = libraryFunction.LibraryToolboxManager;
            var comparer = libraryFunction.CompareCommandManager; 
            bool CanNotUninstall = false;
            bool CanFunctionSupportBit = true;
            bool CanFbSupportBit = false;
            bool CanBus = false;

            //實例化
            instructionWizardManager = new InstructionWizardManager(DeviceInfoObject,
                                                               productType,
                                                               productSeries,
                                                               apiLibManager,
                                                               keyWordManager,
                                                               pouManager,
                                                               libManager,
                                                               addressManager,
                                                               apiCommentMappingFileName,
                                                               resultCoilDement_XmlFolder,
                                                               lbrToolboxManager,
                                                               comparer,
                                                               CanNotUninstall,
                                                               CanFunctionSupportBit,
                                                               CanFbSupportBit,
                                                               CanBus,
                                                               true);
            // Lets the wizard ask for the FB node layout on demand; Dispose removes this handler.
            instructionWizardManager.OnGetFbNodeLayoutXml += GetFbNodeLayoutXml;
        }
        /// <summary>
        /// Returns null while no POU tree node manager is set; InitialProgrammingRootNodeManager
        /// sets it.
        /// </summary>
        private XElement GetFbNodeLayoutXml()
        {
            if (ProgrammingProjectFunction.PouTreeNodeManager != null)
                return ProgrammingProjectFunction.PouTreeNodeManager.GetFbNodeLayoutXml();

            return null;
        }

        /// <summary>
        /// Needs the project file reader and the DutBuilder, so it runs after both
        /// InitialProgrammingProjectFunction and InitailCompilationFunction.
        /// </summary>
        private void InitialLibraryManager()
        {
            libraryFunction.SyvoNiaFileReader = IoC.Get<SyvoNiaFileReader>();
            // The project library manager gets CreateProgrammingProject as a factory; each call it
            // makes replaces the libManager field.
            libraryFunction.ProjectLibraryManager = new ProjectLibraryManager(CreateProgrammingProject);
            libraryFunction.ProgrammingLibraryManager = new PelreLin.DranoVel.Programming.Library.LibraryManager.ProgrammingLibraryManager(DeviceInfoObject, libraryFunction.ProjectLibraryManager, new DeviceLibraryUtility(), ProgrammingProjectFunction.ProgrammingProjectFileReader, programmingProjectFunction.DutBuilder);
            libraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.DeviceInfoObject = DeviceInfoObject;

            libraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.DeviceInfoObject = DeviceInfoObject;
        }

        /// <summary>
        /// 初始化程式功能
        /// </summary>
        private void InitialProgrammingProjectFunction()
        {
            // One security data instance is shared by the POU and FB view managers and the POU
            // tree node manager, and stored on the project function.
            PlcSecurityData sec = new PlcSecurityData();
            programmingProjectFunction = new ProgrammingProjectFunction();
            programmingProjectFunction.DeviceOperationHolder = deviceOperationHolder;
            DeviceInfoObject.DeviceOperationHolder = programmingProjectFunction.DeviceOperationHolder;
            programmingProjectFunction.DeviceInfoObject = DeviceInfoObject;
            // Also sets the libManager field; because ProgrammingLibraryReader is still null here,
            // its binding is done explicitly at the end of this method.
            programmingProjectFunction.ProgrammingProject = CreateProgrammingProject();
            programmingProjectFunction.ProgrammingProject.SupportOOP = true;
            programmingProjectFunction.InitialLibEvent();
            programmingProjectFunction.ProjectNotifyCenter = new ProjectNotifyCenter(programmingProjectFunction.ProgrammingProject);
            programmingProjectFunction.ApiLibraryManager = LibraryFunction.ApiLibraryManager;
            programmingProjectFunction.KeyWordManager = new CornerKeyWordManager();
            programmingProjectFunction.VariableOptionManager = new QuamevikVarOptionManager();
            programmingProjectFunction.CsvImportManager = new CornerTagImportManager(programmingProjectFunction.ProgrammingProject, programmingProjectFunction.VariableOptionManager);
            programmingProjectFunction.PouOptionManager = new QuamevikPouOptionManager();
            programmingProjectFunction.TaskOptionManager = new QuamevikTaskOptionManager();
            // Needs the project created above, and must run before the POU, FB and method view
            // managers, which take IntelliSenseFunction.
            InitialIntelliSenseFunction();
            programmingProjectFunction.TaskFileReader = new TaskFileReader(new TaskReader());
            // GetProjectReader reads the project's factory and task manager, so the project must
            // already exist.
            programmingProjectFunction.ProgrammingProjectFileReader = GetProjectReader();
            programmingProjectFunction.LdEditorOption = new PelreLin.DranoVel.QUAMEVIK.Device.Options.QuamevikLdEditorOption();
            LibraryFunction.LogicCommandManager.LogicCmdToTypes = programmingProjectFunction.LdEditorOption.LogicCmdToTypes;
            LoadInstructionWizardManager();
            programmingProjectFunction.PouViewManager = new CornerPouViewManager(programmingProjectFunction,this.AddressFunction,sec, LibraryFunction, IntelliSenseFunction, InstructionWizardManager)
            {
                CanShowNamespaceIntelliSense = true
            };
            programmingProjectFunction.TaskViewManager = new QuamevikTaskViewManager(programmingProjectFunction);
            programmingProjectFunction.GlobalVarViewManager = new GlobalVarViewManager(programmingProjectFunction, AddressFunction);
            programmingProjectFunction.DutViewManager = new DutViewManager(programmingProjectFunction, IoC.Get<IErrorClickEventManager>())
            {
                CanShowNamespaceIntelliSense = true
            };
            programmingProjectFunction.FbInstanceViewManager = new FbInstanceViewManager(programmingProjectFunction, AddressFunction, sec, LibraryFunction, IntelliSenseFunction, InstructionWizardManager)
            {
                CanShowNamespaceIntelliSense = true
            };
            programmingProjectFunction.MethodViewManager = new MethodViewManager(programmingProjectFunction, AddressFunction, sec, LibraryFunction, IntelliSenseFunction, InstructionWizardManager)
            {
                CanShowNamespaceIntelliSense = true
            };
            // Example: for product series "S" the device types are ["S", "MCS-QUAMEVIK"]; if the
            // series is "MCS-QUAMEVIK" itself, the duplicate is dropped and one entry remains.
            programmingProjectFunction.LibraryViewManager = new LibraryViewManager(programmingProjectFunction, new Func<ProgrammingProject>(CreateProgrammingProject), GetDeviceType(extendLibrary : new List<string>() { quamevikResource.DeviceDescription.Product.ProdSeries, "MCS-QUAMEVIK" }), true);
            InitialProgrammingRootNodeManager(sec);
            programmingProjectFunction.TaskTreeNodeManager = new TaskTreeNodeManager(programmingProjectFunction);
            programmingProjectFunction.GlobalVarTreeNodeManager = new GlobalVarTreeNodeManager(programmingProjectFunction, addressFunction.AddressManager);
            InitialDutTreeNodeManager();
            programmingProjectFunction.LibraryTreeNodeManager = new LibraryTreeNodeManager(programmingProjectFunction);
            programmingProjectFunction.ExtraToolManager = new ExtraToolManager();
            programmingProjectFunction.VarNameChecker = new VarNameChecker(programmingProjectFunction.ProgrammingProject);
            programmingProjectFunction.VarTypeChecker = new CornerVarTypeChecker(addressFunction.AddressManager,programmingProjectFunction.ProgrammingProject);
            programmingProjectFunction.VarInitialValueChecker = new VarInitialValueChecker(programmingProjectFunction.VariableOptionManager, programmingProjectFunction.ProgrammingProject);
            // Set on both the project function and the project; InitailCompilationFunction later
            // casts it to CornerVarAddressManager to attach the compiler.
            programmingProjectFunction.VarAddressManager = new CornerVarAddressManager(programmingProjectFunction.ProgrammingProject, addressFunction.AddressManager);
            programmingProjectFunction.ProgrammingProject.VarAddressManager = programmingProjectFunction.VarAddressManager;
            // Both update centers take PouViewManager.CheckIsViewExisted, so they must be created
            // after the POU view manager.
            varModifiedUpateCenter = new VarModifiedUpateCenter(
                programmingProjectFunction.ProgrammingProject,
                programmingProjectFunction.ProjectNotifyCenter,
                programmingProjectFunction.PouViewManager.CheckIsViewExisted);

            functionModifiedUpateCenter = new FunctionModifiedUpateCenter(
                programmingProjectFunction.ProgrammingProject,
                programmingProjectFunction.ProjectNotifyCenter,
                programmingProjectFunction.PouViewManager.CheckIsViewExisted);
            // Every project modification is forwarded through ProgrammingModifiedEvent to
            // OnDataChanged.
            programmingProjectFunction.ProjectNotifyCenter.ProjectModified += ProgrammingModifiedEvent;
            programmingProjectFunction.ProjectNotifyCenter.VarModified += programmingProjectFunction.ProgrammingProject.PouManager.VarModifiedEvent;
            programmingProjectFunction.PouVarsDiffManager = new PouVarsDiffManager(programmingProjectFunction.ProjectNotifyCenter, programmingProjectFunction.ProgrammingProject);
            programmingProjectFunction.PlcSecurityData = sec;
            (programmingProjectFunction.ProgrammingProject.ProgrammingFactory as CornerProgrammingFactory).ApiManager = LibraryFunction.ApiLibraryManager;
            (programmingProjectFunction.ProgrammingProject.ProgrammingFactory as CornerProgrammingFactory).PouLibraryManager = programmingProjectFunction.ProgrammingProject;
            // The library reader wraps the project file reader set earlier, and the library
            // manager binding just below needs it.
            programmingProjectFunction.ProgrammingLibraryReader = new ProgrammingLibraryReader(programmingProjectFunction.ProgrammingProjectFileReader);
            libManager.InitBindingProgrammingProjectFunction(programmingProjectFunction.ProgrammingLibraryReader, CreateProgrammingProject);

            // Folder libraries are loaded only when the repository exists and has no repositories;
            // with a null repository the comparison is null == 0, which is false, so nothing is
            // loaded.
            if (libraryRepository?.LibraryRepositories.Count() == 0)
            {
                libManager.LoadFolderLibrary();
            }
        }
        /// <summary>
        /// Returns the extra library names without duplicates, in the order they first appear, e.g.
        /// ["A","B","A"] gives ["A","B"]; a null list gives an empty list. This base version does
        /// not read DeviceGroup or DeviceType; subclasses can override it.
        /// </summary>
        public virtual List<string> GetDeviceType(string DeviceGroup = "", string DeviceType = "",List<string> extendLibrary = null)
        {
            List<string> types = new List<string>();
            if (extendLibrary != null)
            {
                foreach (var item in extendLibrary)
                {
                    if (!types.Contains(item))
                        types.Add(item);
                }
            }
            return types;
        }
        /// <summary>
        /// Only non-uninstallable libraries from the first repository that are named QUAMEVIK, MC or
        /// Corner are added, and only when no library with the same display name is already
        /// present.
        /// </summary>
        public void LoadSystemLibrary()
        {
            // Needs the link to the library manager made at the end of the constructor; with no
            // repository, or an empty one, nothing is added.
            if (libraryRepository?.LibraryRepositories.Count > 0)
            {
                var lbrs = libraryRepository.LibraryRepositories[0].Libraries.Where(lib => lib?.CanNotUninstall == true);
                using (var enu = lbrs.GetEnumerator())
                {
                    while (enu.MoveNext())
                    {
                        var lib = enu.Current;
                        // String.Equals here is ordinal and case-sensitive, so "mc" neither
                        // matches an existing "MC" nor passes the name filter below.
                        if (this.libraryFunction.LibraryManager.Libraries.Where(library => lib.DisplayName.Equals(library.DisplayName)).Count() == 0)
                        {
                            if (lib.DisplayName.Equals("QUAMEVIK") || lib.DisplayName.Equals("MC") || lib.DisplayName.Equals("Corner"))
                                this.libraryFunction.LibraryManager.AddSystemLibrary(lib);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Virtual so subclasses can supply other root and POU tree managers; the POU tree manager
        /// must exist before GetFbNodeLayoutXml can return a layout.
        /// </summary>
        protected virtual void InitialProgrammingRootNodeManager(PlcSecurityData sec)
        {
            programmingProjectFunction.ProgrammingRootNodeManager = new ProgrammingRootNodeManager(programmingProjectFunction.DeviceOperationHolder, programmingProjectFunction);
            programmingProjectFunction.PouTreeNodeManager = new CornerPouTreeNodeManager(programmingProjectFunction, sec);
        }
        protected virtual void InitialDutTreeNodeManager()
        {
            programmingProjectFunction.DutTreeNodeManager = new DutTreeNodeManager(programmingProjectFunction);
        }

        /// <summary>
        /// Adds three system STL functions from the project factory, each marked as a library POU
        /// that cannot be renamed, is locked and is a system default.
        /// </summary>
        public void AddDriverFb()
        {
            var mkdriver = programmingProjectFunction.ProgrammingProject.ProgrammingFactory.GetPOU("MkDriver", PouType.FUNCTION, ProgrammingLanguage.STL);
            mkdriver.IsDeltaLib = true;
            mkdriver.IsEnableRename = false;
            mkdriver.ForeverLock = true;
            mkdriver.IsSystemDefault = true;
            programmingProjectFunction.ProgrammingProject.PouManager.AddPou(mkdriver);
            var msdriver = programmingProjectFunction.ProgrammingProject.ProgrammingFactory.GetPOU("QuamevikDriver", PouType.FUNCTION, ProgrammingLanguage.STL);
            msdriver.IsDeltaLib = true;
            msdriver.IsEnableRename = false;
            msdriver.ForeverLock = true;
            msdriver.IsSystemDefault = true;
            programmingProjectFunction.ProgrammingProject.PouManager.AddPou(msdriver);
            var singledriver = programmingProjectFunction.ProgrammingProject.ProgrammingFactory.GetPOU("PhysicalLocalAxisDriver", PouType.FUNCTION, ProgrammingLanguage.STL);
            singledriver.IsDeltaLib = true;
            singledriver.IsEnableRename = false;
            singledriver.ForeverLock = true;
            singledriver.IsSystemDefault = true;
            programmingProjectFunction.ProgrammingProject.PouManager.AddPou(singledriver);
        }

        /// <summary>
        /// Creates a new MonitorFunction on each call and replaces the MonitorFunction property;
        /// SaveMonitorTable and LoadMonitorTable use that property, so it has to be set before they
        /// run.
        /// </summary>
        public QuamevikMonitorFunction InitialQuamevikMonitorFunction()
        {
            QuamevikMonitorFunction quamevikMonitorFunction = new QuamevikMonitorFunction(quamevikResource);
            quamevikMonitorFunction.MonitorFunction = new MonitorFunction();
            MonitorFunction = quamevikMonitorFunction.MonitorFunction;
            MonitorFunction.DeviceInfoObject = DeviceInfoObject;
            MonitorFunction.ProgrammingProjectFunction = programmingProjectFunction;
            MonitorFunction.DeviceOperationHolder = deviceOperationHolder;
            MonitorFunction.MonitorTableManager = new MonitorTableManager(programmingProjectFunction.ProgrammingProject);
            MonitorFunction.MonitorViewManager = new MonitorViewManager(MonitorFunction);
            MonitorFunction.MonitorTreeNodeManager = new MonitorTreeNodeManager(MonitorFunction.MonitorTableManager, MonitorFunction.MonitorViewManager, deviceOperationHolder);
            MonitorFunction.AddressManager = addressFunction.AddressManager;
            MonitorFunction.AddressCommentManager = addressFunction.AddressCommentManager;
            // Monitor table changes are reported through OnDataChanged in the same way as project
            // changes.
            MonitorFunction.MonitorTableManager.ProjectModified += ProgrammingModifiedEvent;
            if (CommunicationProcessMgr != null)
            {
                MonitorFunction.CommunicationProcessMgr = CommunicationProcessMgr;
            }
            // Each view manager that exists gets the monitor view's add-to-table handler, so "add
            // to monitor table" from any editor reaches this monitor; SFC and C resource view
            // managers are not created in this class and may be null.
            if (programmingProjectFunction.GlobalVarViewManager != null)
                programmingProjectFunction.GlobalVarViewManager.AddVariableToMonitorTableDelegate = this.MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;
            if (programmingProjectFunction.PouViewManager != null)
                programmingProjectFunction.PouViewManager.AddVariableToMonitorTableDelegate = this.MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;
            if (programmingProjectFunction.SfcElementViewManager != null)
                programmingProjectFunction.SfcElementViewManager.AddVariableToMonitorTableDelegate = this.MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;
            if (programmingProjectFunction.FbInstanceViewManager != null)
                programmingProjectFunction.FbInstanceViewManager.AddVariableToMonitorTableDelegate = this.MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;
            if (programmingProjectFunction.CResourceViewManager != null)
                programmingProjectFunction.CResourceViewManager.AddVariableToMonitorTableDelegate = this.MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;
            if (programmingProjectFunction.MethodViewManager != null)
                programmingProjectFunction.MethodViewManager.AddVariableToMonitorTableDelegate = this.MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;
            return quamevikMonitorFunction;
        }

        /// <summary>
        /// Builds the reader graph that loads project XML; the variable, type and initial-value
        /// readers are shared among the POU, DUT, worksheet, action, transition and method readers.
        /// </summary>
        private ProgrammingProjectFileReader GetProjectReader()
        {
            InitialValueReader initialValueReader = new InitialValueReader();
            VarTypeReader varTypeReader = new VarTypeReader();
            VariableReader variableReader = new VariableReader(initialValueReader);
            // The type reader and the variable reader each need the other, so they are linked
            // through properties after both are constructed.
            varTypeReader.VariableReader = variableReader;
            variableReader.VarTypeReader = varTypeReader;
            TextCodeReader textCodeReader = new TextCodeReader();
            PouReader pouReader = new PouReader(textCodeReader, new PouInterfaceReader(variableReader, varTypeReader));
            var projectFileReader = new ProgrammingProjectFileReader(programmingProjectFunction.ProgrammingProject.ProgrammingFactory, pouReader, new DataTypeReader(varTypeReader, initialValueReader), new QuamevikTaskReader(programmingProjectFunction.ProgrammingProject.TaskManager), new GlobalVarWorkSheetReader(variableReader), new ActionReader(textCodeReader, variableReader), new TransitionReader(textCodeReader, variableReader), new MethodReader(pouReader), new ContentHeaderReader(), new FileHeaderReader(), new FbInstanceReader() , variableReader);
            // The instruction check is attached only when the reader has no handler yet, so it is
            // never attached twice.
            if (projectFileReader.GraphicLangIsInstructionExistEventCount == 0)
                projectFileReader.OnIsInstructionExistEvent += IsInstructionExist;
            return projectFileReader;
        }

        /// <summary>
        /// A name counts as an instruction if the compare-instruction lookup returns anything other
        /// than the empty string; otherwise the API library is checked by name.
        /// </summary>
        private bool IsInstructionExist(string instructionName)
        {
            bool isExist = false;
            ProgrammingApi api = null;
            if (LibraryFunction.CompareCommandManager.TryGetCompareInstructionByInstructionName(instructionName) != string.Empty)
            {
                isExist = true;
            }
            else if (LibraryFunction.ApiLibraryManager.TryGetProgrammingApiByName(instructionName, out api))
            {
                isExist = true;
            }

            return isExist;
        }
        /// <summary>
        /// Static factory handed to the compiler: o must be a QuamevikProgramming, or the as-cast
        /// gives null and the next call throws.
        /// </summary>
        private static ProgrammingProject CreateProgrammingProjectByXml(object o,string filePath)
        {
            var programming = o as QuamevikProgramming;
            var project = programming.CreateProgrammingProject();
            // The whole file is loaded and every "project" element, at any depth, is loaded into
            // the same new project in document order.
            foreach (var element in XDocument.Load(filePath).Descendants("project"))
            {
                programming.ProgrammingProjectFunction.ProgrammingProjectFileReader.LoadFileIntoProject(project, element, false);
            }
            return project;

        }
        /// <summary>
        /// Each call also replaces the libManager field with a new library manager over the shared
        /// repository; that manager is bound to the library reader only once the reader exists.
        /// </summary>
        private ProgrammingProject CreateProgrammingProject()
        {
            libManager = new ProgrammingLibraryManager(libraryRepository);
            if (this.programmingProjectFunction.ProgrammingLibraryReader != null)
                libManager.InitBindingProgrammingProjectFunction(this.programmingProjectFunction.ProgrammingLibraryReader, CreateProgrammingProject);
            
            // Managers are created fresh for each project; POU and DUT managers allow external
            // implementations, and the factory is the CornerProgrammingFactory that later code
            // casts to.
            ProgrammingProject project = new CornerProgrammingProject(new PouManager() {CanExternalImplement = true}, new DutManager() { CanExternalImplement = true }, new GlobalVarManager() , new CornerTaskManager(), new CornerFbInstanceManager(32),new InterfaceManager(), new CornerProgrammingFactory(), libManager);
            project.ContentHeader = new ContentHeader("");
            project.FileHeader = new FileHeader("Example Devices Co.", string.Empty, string.Empty, DateTime.MinValue);
            return project;
        }
        /// <summary>
        /// Replaces the sender with the device name, so listeners can tell which device changed.
        /// </summary>
        private void ProgrammingModifiedEvent(object sender, ProjectModifiedEventArgs args)
        {
            this.OnDataChanged?.Invoke(quamevikResource.DeviceName, args);
        }

        /// <summary>
        /// Copies every file the compiler lists for download into a "bin" folder under path,
        /// overwriting existing files, e.g. "C:\out" gives "C:\out\bin\a.bin".
        /// </summary>
        public bool GenerateDownloadFile(string path)
        {
            var deviceDirectory = GetCompiledResultPath;
            var dest = path;

            List<string> binFileList = compiler.GetDownloadFiles();       

            string targetBinFile = Path.Combine(dest, "bin");
            // Created outside the try block, so a failure here throws instead of returning false.
            Directory.CreateDirectory(targetBinFile);
            try
            {

                foreach(var item in binFileList)
                {
                    File.Copy(item, Path.Combine(targetBinFile, Path.GetFileName(item)), true);
                }

            }
            catch
            {
                return false;
            }
            return true;
        }
        
        private void InitalUploadManager()
        {
            uploadManager = new UploadManager(communicationProcessMgr, quamevikResource, FileUtility.GetTempFilePath , ProgrammingProjectFunction); 
        }
        private void InitialDownloadManager()
        {
            // Needs the compiler, so it is created after InitailCompilationFunction.
            downloadManager = new DownloadManager(quamevikResource, CompileFunction);
        }

        #endregion
        #region 公开方法
        public override void InitialUploadItem() => uploadManager.InitialUploadItem();
        public override void InitialDownloadItem() => downloadManager.InitialDownloadItem();
        public override void StartUploadFromDevice(object information) => uploadManager.StartUploadFromDevice();
        public override void StopUploadFromDevice(object information) => uploadManager.StopUploadFromDevice();
        
        public override void StartDownloadToDevice(object information) => downloadManager.StartDownloadToDevice();
        public override void StopDownloadToDevice(object information) => downloadManager.StopDownloadToDevice();        
        #endregion
        #region 公有屬性
        public override bool Enable => true;
        
        public override IFindReplace FindReplace => null;

        public override bool IsOnline => false;
        public override string Name => NODE_NAME;

        public override object PasswordWindows => null;

        /// <summary>
        /// Writes the monitor tables as one XML document, encrypted with CryptionService, to
        /// fullPath plus ".mt", e.g. "proj" becomes "proj.mt".
        /// </summary>
        public void SaveMonitorTable(string fullPath)
        {
            XDocument xml = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            xml.Add(MonitorFunction.MonitorTableManager.GetXml());
            CryptionService.EncryptXml(xml, fullPath + ".mt", null);
        }

        /// <summary>
        /// Reads the file that SaveMonitorTable wrote; a missing file is ignored and the current
        /// tables stay.
        /// </summary>
        public void LoadMonitorTable(string fullPath)
        {
            string monitorTablePath = fullPath + ".mt";
            if (File.Exists(monitorTablePath))
            {
                var xml = CryptionService.DecryptXml(monitorTablePath, null);
                // A file that fails to decrypt is reported to the project exception manager, and
                // the monitor tables are left unchanged.
                if (xml == null)
                {
                    IoC.Get<IProjectExceptionManager>().AddException("Programming", new System.Exception("PositionPlanTable file error"), false);
                }
                else
                {
                    MonitorFunction.MonitorTableManager.LoadXml(xml.Root);
                }
            }
        }
        #endregion
        #region 公开方法

        /// <summary>
        /// Adds the programming root under mainNode, then adds the library, global variable, DUT,
        /// task and POU group nodes under that root in this order.
        /// </summary>
        public override void AppendTreeNode(ITreeNodeItem mainNode)
        {
            ProgrammingProjectFunction.ProgrammingRootNodeManager.AppendProgrammingRootNode(mainNode);
            TreeNodeItem programmingRootNode = ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode;
            ProgrammingProjectFunction.LibraryTreeNodeManager.AppendLibraryManagerNode(programmingRootNode);
            ProgrammingProjectFunction.GlobalVarTreeNodeManager.AppendProgrammingGlobalVarMotherNodes(programmingRootNode);
            ProgrammingProjectFunction.DutTreeNodeManager.AppendDutMotherNode(programmingRootNode);
            ProgrammingProjectFunction.TaskTreeNodeManager.AppendTaskManagerNode(programmingRootNode);
            ProgrammingProjectFunction.PouTreeNodeManager.AppendProgramPouMotherNode(programmingRootNode);
            ProgrammingProjectFunction.PouTreeNodeManager.AppendFbPouMotherNode(programmingRootNode);
            ProgrammingProjectFunction.PouTreeNodeManager.AppendFunctionPouMotherNode(programmingRootNode);
            ProgrammingProjectFunction.PouTreeNodeManager.AppendInterfacePouMotherNode(programmingRootNode);
        }

        /// <summary>
        /// Serializes the project, lets the POU tree node manager add its data for the product
        /// type, and adds the result to source.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            XElement xe = programmingProjectFunction.ProgrammingProject.GetXml();
            programmingProjectFunction.PouTreeNodeManager.AppendXml(xe, DeviceInfoObject.ProductType);
            FileUtility.TrySaveFileProgrammingProjectForAutoTest(xe.ToString(), false);

            source.Add(xe);
        }

        public override void CleanBeforeRemoveToolNode()
        {
        }
              
        public override FrameworkElement GetView()
        {
            return null;
        }

        /// <summary>
        /// Loads a saved project into the current project; a source with no project element changes
        /// nothing.
        /// </summary>
        public override void ParserXml(XElement source)
        {
            var proj = programmingProjectFunction.ProgrammingProject;

            var projectElement = source.Element(PLCopenXMLTag.Project);
            if (projectElement != null)
            {
                var folerLayout = projectElement.Element("FolderLayout");
                // The tree folder layout is set up before the content is loaded.
                if (folerLayout != null)
                {
                    ProgrammingProjectFunction.PouTreeNodeManager.InitialProgrammingTreeFolder(folerLayout);
                }
                programmingProjectFunction.ProgrammingProjectFileReader.LoadFileIntoProject(proj, projectElement, false);
                var manager = programmingProjectFunction?.ProgrammingProject?.TaskManager;
                // Loading can replace the tasks, so the debugger is pointed at the task manager
                // again and the first task is selected, as in InitialTaskManager.
                debugger.TaskManager = manager as CornerTaskManager;
                debugger.TaskManager?.SelectFirstTask();
            }
        }

        /// <summary>
        /// Disposes the compiler and the update centers, removes event handlers, deletes the
        /// device's build folder if it exists, disposes the project function and closes any monitor
        /// views.
        /// </summary>
        public override void Dispose()
        {
            compiler.Dispose();
            varModifiedUpateCenter?.Dispose();
            functionModifiedUpateCenter?.Dispose();
            if (programmingProjectFunction.PouTreeNodeManager != null)
            {
                this.instructionWizardManager.OnGetFbNodeLayoutXml -= this.GetFbNodeLayoutXml;
                programmingProjectFunction.PouTreeNodeManager.ProjectModified -= this.ProgrammingModifiedEvent;
            }
            if (Directory.Exists(CompileFunction.CornerBuildPath.GetDeviceFilePath))
            {
                FileUtility.DeleteDirectory(CompileFunction.CornerBuildPath.GetDeviceFilePath);
            }
            programmingProjectFunction?.Dispose();
            MonitorFunction?.MonitorViewManager?.CloseAllView();
        }

        /// <summary>
        /// Export manager built over the project factory, the project function and the device tree
        /// node.
        /// </summary>
        private void InitialExport()
        {
            exportManager = new ExportManager(CreateProgrammingProject,programmingProjectFunction, deviceTreeNode);
        }

        /// <summary>
        /// Needs exportManager, so InitialExport must run first; the import manager is then shared
        /// by the global variable, DUT and POU tree node managers.
        /// </summary>
        private void InitialImport()
        {
            importManager = new ImportManager(DeviceInfoObject.Name, programmingProjectFunction, libraryFunction, CreateProgrammingProject, exportManager.ExportTreeNodeInProjectTree);
            programmingProjectFunction.GlobalVarTreeNodeManager.GlobalVarAndDutImport = importManager;
            programmingProjectFunction.DutTreeNodeManager.GlobalVarAndDutImport = importManager;
            programmingProjectFunction.PouTreeNodeManager.GlobalVarAndDutImport = importManager;
        }

        public void ImportToProjectTree(XDocument doc, IEnumerable<Node> importList)
        {
        }

        public void ImportCsvToProjectTree(string filePath, IEnumerable<Node> importList)
        {
        }

        public void ImportToUserDefinedLibrary(IEnumerable<Node> importList, string fileName)
        {
        }

        public void ImportFileToUserDefinedLibrary(string filePath)
        {
        }

        public void ExportInProjectTree(IEnumerable<Node> exportList, string passowrd)
        {
        }

        public void ExportFileInUserDefinedLibrary(IEnumerable<PLCLibraryItem> exportList)
        {
        }
        #endregion
    }

}
