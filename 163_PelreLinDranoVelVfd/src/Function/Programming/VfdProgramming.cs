/*
 * Sets up and persists the programming workspace of one drive device. The constructor first fills
 * the shared DeviceInfoObject and then builds each function in a fixed order: library, address,
 * programming project, monitor, compilation, library manager, export, import, upload, download and
 * the online monitor adaptor. The order matters because each step reads objects that earlier steps
 * stored on _programmingProjectBase. The device name selects the address options, program size and
 * compiler allocation ranges by substring match. Save writes a headered, zipped .prog file plus
 * optional .diaobj, .diail, .mt and address edit files, and Load reads them back in the reverse
 * direction. AppendXml and ParserXml carry the same parts inside one XElement.
 */
using Directory = System.IO.Directory;
using Path = System.IO.Path;
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.IspProgramming.Address;
using PelreLin.DranoVel.IspProgramming.Api;
using PelreLin.DranoVel.IspProgramming.Checker.Tag;
using PelreLin.DranoVel.IspProgramming.Compilation.Vfd;
using PelreLin.DranoVel.IspProgramming.Device;
using PelreLin.DranoVel.IspProgramming.Function;
using PelreLin.DranoVel.IspProgramming.OnlineEdit;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Motion.Universal;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Usage;
using PelreLin.DranoVel.Programming.Compilation.Function.Allocation;
using PelreLin.DranoVel.Programming.Project.Function.Allocation;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.Operator;
using PelreLin.DranoVel.Programming.Library.Parser;
using PelreLin.DranoVel.Programming.Library.ToolboxManager;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Monitor.GUI;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Monitor.TreeNode;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Header;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.Security.UI.Utility;
using PelreLin.DranoVel.Security.Zip;
using Ionic.Zip;
using Ionic.Zlib;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Vfd.Device;
using PelreLin.DranoVel.Vfd.Function.Programming.AddressOption;
using PelreLin.DranoVel.Vfd.Function.Programming.DeviceResourceAssignSetting;
using PelreLin.DranoVel.Vfd.Function.Programming.ImportExport;
using PelreLin.DranoVel.Vfd.Function.Programming.UploadDownload;
using PelreLin.DranoVel.Vfd.Function.Security;
using File = System.IO.File;
using ImportManager = PelreLin.DranoVel.Plc.Devices.AS.ImportManager;

namespace PelreLin.DranoVel.Vfd.Function.Programming
{
    public partial class VfdProgramming : VfdNodeBase, IImportOperations
    {
        /// <summary>
        /// Error code definitions handed to the VfdCompilationManager when
        /// InitialVfdCompilationFunction builds it.
        /// </summary>
        private readonly ErrorCodeDefinitionManager errorCodeDefManager = new ErrorCodeDefinitionManager();
        /// <summary>
        /// Wrapper created in InitialVfdMonitorFunction. Its MonitorFunction is the same object
        /// that is stored on _programmingProjectBase.MonitorFunction.
        /// </summary>
        private VfdMonitorFunction _vfdMonitorFunction;
        /// <summary>
        /// The constructor switches this generator to default data and gives it the shared
        /// DeviceInfoObject.
        /// </summary>
        private ExtraToolGenerator extraToolGenerator = new ExtraToolGenerator();
        /// <summary>
        /// Set by InitialProgrammingTreeNode to the node passed to AppendTreeNode. Load searches
        /// its children for the Programming and Commission nodes, so AppendTreeNode must run before
        /// Load.
        /// </summary>
        private ITreeNodeItem plcFunctionNode;
        /// <summary>
        /// Hub that holds every sub-function (library, address, project, monitor, compilation side
        /// objects). Nearly every method here reads from or writes to it, and the constructor
        /// requires it to be non-null.
        /// </summary>
        private ProgrammingProjectBase _programmingProjectBase;

        // the global variables of the drive's program (read by 119 for its data exchange tables)
        public GlobalVarManager GlobalVarManager => _programmingProjectBase?.ProgrammingProjectFunction?.ProgrammingProject?.GlobalVarManager;
        /// <summary>
        /// Built in InitialVfdCompilationFunction and passed to the upload and download managers.
        /// It must therefore exist before InitalUploadManager and InitialDownloadManager run.
        /// </summary>
        private IspCompilationFunction ispCompilationFunction;
        private VarModifiedUpateCenter varModifiedUpateCenter;
        private FunctionModifiedUpateCenter functionModifiedUpateCenter;
        /// <summary>
        /// Device description. CreateProgrammingProject and CreateProgrammingProjectWithLibManager
        /// take the product type written into each new project's FileHeader from it.
        /// </summary>
        private VfdDdf _ddf;
        /// <summary>
        /// Change callback. It receives (DeviceResource.DeviceName, SourceId.Programming) on
        /// project modifications and ("Usage", SourceId.Programming) when the first program
        /// resource's Usage changes. It is null-checked at each call.
        /// </summary>
        private Action<string, SourceId> _onDataChanged;
        /// <summary>
        /// Matched by substring in AssignAddressManager, AssignCompileResource and
        /// LoadSystemLibrary. It is also used as the folder and file prefix for resources under
        /// Programming\Resource\VFD_Series.
        /// </summary>
        private string _deviceName;
        protected TreeNodeItem programmingRootNode;
        /// <summary>
        /// Created in the constructor before InitialToolFunction, because
        /// InitialVfdCompilationFunction hands it the allocation resource range.
        /// </summary>
        private DeviceResourceAssignSettingManager vfdDRAS;
        /// <summary>
        /// Stays null until CreateProgrammingProjectWithLibManager runs. That method replaces it on
        /// every call, and LoadSystemLibrary dereferences it.
        /// </summary>
        private PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibraryManager libManager;
        private bool _isDisposed;
        /// <summary>
        /// Delegate supplied by the constructor. MonitorAdaptor_CommErrorEvent invokes it to take
        /// the device offline after a communication error while online.
        /// </summary>
        public Action Offline { get; private set; }

        public event Action<DeviceStatus> DeviceStatusChanged;
        public event Action<EIPMSLedStatus> EIPMSLedStatusChagned;
        public event Action<EIPNSLedStatus> EIPNSLedStatusChanged;
        public event Action<bool> HasDeviceErrorChanged;
        public event Action<bool> HasDeviceWarningChanged;

        private bool isLibraryProject = false;
        /// <summary>
        /// The setter stores the value only when the compilation manager is a
        /// VfdCompilationManager, and then mirrors it into that manager. Otherwise the assignment
        /// is dropped and the getter keeps returning the previous value.
        /// </summary>
        public bool IsLibraryProject
        {
            get
            {
                return isLibraryProject;
            }
            set
            {
                var iscompilation = ispCompilationFunction?.IspCompilationManager as VfdCompilationManager;
                if (iscompilation != null)
                {
                    isLibraryProject = value;
                    iscompilation.IsLibraryProject = value;
                }
            }
        }
        /// <summary>
        /// May be null. The address function and the monitor adaptor receive it only when it is
        /// non-null.
        /// </summary>
        public CommProcessManager CommunicationProcessMgr { get; protected set; }

        public IspCompilationFunction IspCompilationFunction
        {
            get
            {
                return ispCompilationFunction;
            }
            set
            {
                ispCompilationFunction = value;
            }
        }

        /// <summary>
        /// Delegates to uploadManager, which exists only after the constructor has run
        /// InitalUploadManager.
        /// </summary>
        public override UploadItem UploadItem
        {
            get
            {
                return uploadManager.GetUploadItem();
            }
        }

        /// <summary>
        /// Delegates to downloadManager, which exists only after the constructor has run
        /// InitialDownloadManager.
        /// </summary>
        public override DownloadItem DownloadItem
        {
            get
            {
                return downloadManager.GetDownloadItem();
            }
        }

        /// <summary>
        /// Stored on _programmingProjectBase rather than on this class. The getter yields null and
        /// the setter does nothing while the base is null.
        /// </summary>
        public InstructionWizardManager InstructionWizardManager
        {
            get
            {
                return _programmingProjectBase?.InstructionWizardManager;
            }
            set
            {
                if (_programmingProjectBase != null)
                {
                    _programmingProjectBase.InstructionWizardManager = value;
                }
            }
        }

        public PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibraryManager LibraryManager
        {
            get
            {
                return libManager;
            }
        }

        /// <summary>
        /// Fixed to true for this device type, whatever the project state.
        /// </summary>
        public override bool HasToBeRetainData
        {
            get
            {
                return true;
            }
        }

        private ImportManager importManager;
        private ExportManager exportManager;
        private UploadManager uploadManager;
        private DownloadManager downloadManager;
        private VfdSecurityManager _vfdSecurityManager;

        /// <summary>
        /// Resolved from the IoC container when the field is initialised, so it is available before
        /// the constructor body runs and before any library manager is created from it.
        /// </summary>
        private ILibRepositoryManager libraryRepository = IoC.Get<ILibRepositoryManager>();

        /// <summary>
        /// The arguments are stored first, because InitialToolFunction and the managers it creates
        /// read _deviceName, _ddf, _vfdSecurityManager and CommunicationProcessMgr. vfdDRAS is also
        /// created before InitialToolFunction, since the compilation step passes it the allocation
        /// range.
        /// </summary>
        public VfdProgramming(CommProcessManager communicationProcessMgr, IVfdResource vfdResource,
            ProgrammingProjectBase programmingProjectBase, string deviceName, VfdDdf ddf, Action<string, SourceId> onDataChanged, Action offline, VfdSecurityManager vfdSecurityManager, IECamService eCamService) : base(vfdResource)
        {
            CommunicationProcessMgr = communicationProcessMgr;
            _programmingProjectBase = programmingProjectBase;
            _deviceName = deviceName;
            _ddf = ddf;
            _onDataChanged = onDataChanged;
            _vfdSecurityManager = vfdSecurityManager;
            Offline = offline;
            // ProgramId is copied from the security data now. SecurityData_PropertyChanged keeps
            // it in sync after later changes.
            programmingProjectBase.DeviceInfoObject.ProgramId = vfdSecurityManager.SecurityData.ProgramId;
            vfdSecurityManager.SecurityData.PropertyChanged += SecurityData_PropertyChanged;
            vfdDRAS = new DeviceResourceAssignSettingManager();
            InitialToolFunction(eCamService);

            extraToolGenerator.isUseDefaultData = true;
            extraToolGenerator.DeviceInfoObject = programmingProjectBase.DeviceInfoObject;
        }
        /// <summary>
        /// Reacts only to the "ProgramId" property and copies the new value into the shared
        /// DeviceInfoObject. All other security property changes are ignored.
        /// </summary>
        private void SecurityData_PropertyChanged(object sender,System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProgramId")
            {
                _programmingProjectBase.DeviceInfoObject.ProgramId = _vfdSecurityManager.SecurityData.ProgramId;
            }
        }
        /// <summary>
        /// Fills DeviceInfoObject from the device description first, because the library, toolbox
        /// and address objects read it. Address comes before monitor and compilation, which both
        /// read AddressManager. Compilation comes before upload and download, which take
        /// ispCompilationFunction. Export comes before import, which takes
        /// exportManager.ExportTreeNodeInProjectTree. The monitor adaptor comes last, because it
        /// needs AddressManager.
        /// </summary>
        private void InitialToolFunction(IECamService eCamService)
        {
            _programmingProjectBase.DeviceInfoObject.HowManyByteOneStep = 2;
            _programmingProjectBase.DeviceInfoObject.ID = DeviceResource.Device.ID;
            _programmingProjectBase.DeviceInfoObject.ProductType = DeviceResource.DeviceDescription.Product.ProdType;
            _programmingProjectBase.DeviceInfoObject.ProductSeries = DeviceResource.DeviceDescription.Product.ProdSeries;
            _programmingProjectBase.DeviceInfoObject.ProductSubseries = DeviceResource.DeviceDescription.Product.ProdSubseries;

            InitialVfdLibraryFunction();
            InitialVfdAddressFunction();
            InitialVfdProgrammingProjectFunction();
            InitialVfdMonitorFunction();
            InitialVfdCompilationFunction();
            InitialLibraryManager();

            InitialExport();
            InitialImport();

            InitalUploadManager(eCamService);
            InitialDownloadManager(eCamService);
            InitialVfdPlcOnlineManager();
        }

        /// <summary>
        /// Picks the view manager by ProgramLocation: an empty or null MemberName goes to the POU
        /// view manager, and any other value to the SFC element view manager, which each build the
        /// position text.
        /// </summary>
        private string getPosDescription(ProgramLocation location)
        {
            if (String.IsNullOrEmpty(location.MemberName))
                return _programmingProjectBase.ProgrammingProjectFunction.PouViewManager.GetPosDescriptionByProgramLocation(location);
            else
                return _programmingProjectBase.ProgrammingProjectFunction.SfcElementViewManager.GetPosDescriptionByProgramLocation(location);
        }

        /// <summary>
        /// Ignores DeviceGroup and DeviceType. It returns a new list holding extendLibrary's
        /// entries once each, in first-seen order. For example, ["A","B","A"] gives ["A","B"], and
        /// a null argument gives an empty list. Derived classes may override it.
        /// </summary>
        public virtual List<string> GetDeviceType(string DeviceGroup = "", string DeviceType = "", List<string> extendLibrary = null)
        {
            List<string> extendLibs = new List<string>();
            if (extendLibrary != null)
            {
                foreach (string extend in extendLibrary)
                {
                    if (!extendLibs.Contains(extend))
                        extendLibs.Add(extend);
                }
            }

            return extendLibs;
        }

        /// <summary>
        /// Runs only when the repository reports at least one library repository. "Standard" is
        /// added when found. The pump control system library is looked up only when the device name
        /// contains "MPD". A library that is not found is skipped silently.
        /// </summary>
        public void LoadSystemLibrary()
        {
            if (libraryRepository?.LibraryRepositories?.Any() == true)
            {
                ILibraryObject standardLib = null;
                if (libManager.FindSysLibrary("Standard", out standardLib))
                {
                    libManager.AddSystemLibrary(standardLib);
                }

                ILibraryObject mp300sLib = null;
                if (_deviceName.Contains("MPD"))
                {
                    if (libManager.FindSysLibrary("DL_MP300PLC_PumpControl", out mp300sLib))
                        libManager.AddSystemLibrary(mp300sLib);
                }
            }
        }

        /// <summary>
        /// Common handler for the ProjectModified events of the comment, edit and monitor table
        /// managers. It forwards each change as a Programming-sourced change of this device.
        /// </summary>
        private void ProgrammingModifiedEvent(object sender, ProjectModifiedEventArgs args)
        {
            _onDataChanged?.Invoke(DeviceResource.DeviceName, SourceId.Programming);
        }

        /// <summary>
        /// Creates a fresh library manager on each call and also installs it as
        /// LibraryFunction.LibraryManager, replacing any earlier one. It differs from
        /// CreateProgrammingProject in that library manager and in the value passed to
        /// IspFbInstanceManager (17 instead of 33).
        /// </summary>
        private ProgrammingProject CreateProgrammingProjectWithLibManager()
        {
            libManager = new PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibraryManager(libraryRepository);
            _programmingProjectBase.LibraryFunction.LibraryManager = libManager;
            var programmingProject = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new IspTaskManager(), new IspFbInstanceManager(17),
                new InterfaceManager(), IoC.Get<IspProgrammingFactory>(), libManager);
            programmingProject.TagTypeSizer = new IspVarTypeSizer();
            // Subscribes IsInstructionExist only when the project has no handler yet, so that one
            // handler answers instruction-existence queries from the graphic language editors.
            if (programmingProject.GraphicLangIsInstructionExistEventCount == 0)
            {
                programmingProject.OnIsInstructionExistEvent += IsInstructionExist;
            }
            (programmingProject.ProgrammingFactory as IspProgrammingFactory).ApiManager = _programmingProjectBase.LibraryFunction.ApiLibraryManager;
            (programmingProject.ProgrammingFactory as IspProgrammingFactory).VarTypeParser = new VarTypeParser();
            // The content header name starts empty. AppendProgrammingProject and GetProgFileXml
            // set it to the device name just before serialising.
            programmingProject.ContentHeader = new ContentHeader(string.Empty);
            // The file header records the product type from _ddf, with an empty third field and
            // DateTime.MinValue.
            programmingProject.FileHeader = new FileHeader("Example Drives Co.",
                _ddf.Product.ProdType, string.Empty, DateTime.MinValue);

            return programmingProject;
        }
        /// <summary>
        /// Factory handed as a delegate to ProjectLibraryManager, ExportManager and ImportManager,
        /// and used by the library loaders. Each call yields a new project with no library manager,
        /// set up like the main project's factory (API manager, type parser, sizer, instruction
        /// check).
        /// </summary>
        private ProgrammingProject CreateProgrammingProject()
        {
            var programmingProject = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new IspTaskManager(), new IspFbInstanceManager(33),
                new InterfaceManager(), IoC.Get<IspProgrammingFactory>(), null);
            programmingProject.TagTypeSizer = new IspVarTypeSizer();
            if (programmingProject.GraphicLangIsInstructionExistEventCount == 0)
            {
                programmingProject.OnIsInstructionExistEvent += IsInstructionExist;
            }
            (programmingProject.ProgrammingFactory as IspProgrammingFactory).ApiManager = _programmingProjectBase.LibraryFunction.ApiLibraryManager;
            (programmingProject.ProgrammingFactory as IspProgrammingFactory).VarTypeParser = new VarTypeParser();
            programmingProject.ContentHeader = new ContentHeader(string.Empty);
            programmingProject.FileHeader = new FileHeader("Example Drives Co.",
                _ddf.Product.ProdType, string.Empty, DateTime.MinValue);

            return programmingProject;
        }

        /// <summary>
        /// Requires ProgrammingProjectFunction.ProgrammingProject to exist already. It binds
        /// IntelliSense to that project and to LibraryFunction, and enables function block member
        /// suggestions.
        /// </summary>
        private void InitialIntelliSenseFunction()
        {
            ProgrammingProject programmingProject = _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject;
            _programmingProjectBase.IntelliSenseFunction = new IntelliSenseFunction(programmingProject, _programmingProjectBase.LibraryFunction);
            _programmingProjectBase.IntelliSenseFunction.CanShowFbMember = true;
        }
        /// <summary>
        /// Builds a project file reader whose sub-readers share one VariableReader, one
        /// VarTypeReader and one TextCodeReader. The variable and type readers refer to each other,
        /// so each link is set after both objects exist.
        /// </summary>
        private ProgrammingProjectFileReader GetProjectReader()
        {
            var initialValueReader = new InitialValueReader();
            var varTypeReader = new VarTypeReader();
            var varReader = new VariableReader(initialValueReader);
            varReader.VarTypeReader = varTypeReader;
            varTypeReader.VariableReader = varReader;
            var textCodeReader = new TextCodeReader();
            var pouReader = new PouReader(textCodeReader, new PouInterfaceReader(varReader, varTypeReader));
            var _ppfr = new ProgrammingProjectFileReader(_programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.ProgrammingFactory,
                pouReader,
                new DataTypeReader(varTypeReader, initialValueReader),
                new TaskReader(),
                new GlobalVarWorkSheetReader(varReader),
                new ActionReader(textCodeReader, varReader),
                new TransitionReader(textCodeReader, varReader),
                new MethodReader(pouReader),
                new ContentHeaderReader(),
                new FileHeaderReader(),
                new FbInstanceReader(),
                varReader
                );
            // Same single-subscription guard as for new projects: IsInstructionExist is attached
            // only if no handler is registered yet.
            if (_ppfr.GraphicLangIsInstructionExistEventCount == 0)
            {
                _ppfr.OnIsInstructionExistEvent += IsInstructionExist;
            }
            return _ppfr;
        }
        /// <summary>
        /// Compare instructions are checked first, and any non-empty result counts as found.
        /// Otherwise the API library is asked by name. A name unknown to both returns false.
        /// </summary>
        private bool IsInstructionExist(string instructionName)
        {
            bool bIsValid = false;
            ProgrammingApi tmpApi = null;
            if (_programmingProjectBase.LibraryFunction.CompareCommandManager.TryGetCompareInstructionByInstructionName(instructionName) != string.Empty)
            {
                bIsValid = true;
            }
            else if (_programmingProjectBase.LibraryFunction.ApiLibraryManager.TryGetProgrammingApiByName(instructionName, out tmpApi))
            {
                bIsValid = true;
            }
            return bIsValid;
        }

        //----------------------------------initial LibraryFunction---------------------------------------
        private void InitialVfdLibraryFunction()
        {
            // Replaces LibraryFunction, so every manager assigned to it later in the constructor
            // lands on this new instance.
            _programmingProjectBase.LibraryFunction = new LibraryFunction();

            _programmingProjectBase.LibraryFunction.ApiLibraryManager = new VfdApiLibraryManager();
            _programmingProjectBase.LibraryFunction.ApiFileReader = IoC.Get<ApiFileReader>();
            // Both API paths are relative to the process current directory, under
            // VFD_Series\<device>\<device>_API.xml and _ExcludeAPI.txt. The API file is read only
            // if it exists. The exclude path is passed along unchecked.
            var apiFilePath = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\VFD_Series", _deviceName, _deviceName + "_API.xml");
            var excludeApiFilePath = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\VFD_Series", _deviceName, _deviceName + "_ExcludeAPI.txt");
            if (File.Exists(apiFilePath))
                _programmingProjectBase.LibraryFunction.ApiFileReader.ReadApiFileToManager(apiFilePath, excludeApiFilePath, _deviceName, _programmingProjectBase.LibraryFunction.ApiLibraryManager);

            // The English, simplified Chinese and traditional Chinese index files are each
            // optional and loaded into the same ApiLibraryManager under their LanguageType. A
            // missing file is skipped without notice.
            var apiIndexFilePathEn = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\VFD_Series", "APIIndex_VFD_en_us.txt");
            if (File.Exists(apiIndexFilePathEn))
                _programmingProjectBase.LibraryFunction.ApiFileReader.ReadAPIIndexFile(apiIndexFilePathEn, _programmingProjectBase.LibraryFunction.ApiLibraryManager, PelreLin.DranoVel.Product.DescriptionFile.LanguageType.EN_US);

            var apiIndexFilePathCN_S = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\VFD_Series", "APIIndex_VFD_zh_cn.txt");
            if (File.Exists(apiIndexFilePathCN_S))
                _programmingProjectBase.LibraryFunction.ApiFileReader.ReadAPIIndexFile(apiIndexFilePathCN_S, _programmingProjectBase.LibraryFunction.ApiLibraryManager, PelreLin.DranoVel.Product.DescriptionFile.LanguageType.ZH_CN);

            var apiIndexFilePathCN_T = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\VFD_Series", "APIIndex_VFD_zh_tw.txt");
            if (File.Exists(apiIndexFilePathCN_T))
                _programmingProjectBase.LibraryFunction.ApiFileReader.ReadAPIIndexFile(apiIndexFilePathCN_T, _programmingProjectBase.LibraryFunction.ApiLibraryManager, PelreLin.DranoVel.Product.DescriptionFile.LanguageType.ZH_TW);

            // Created after the API file and index files are read, so the toolbox is built from
            // the filled ApiLibraryManager.
            _programmingProjectBase.LibraryFunction.LibraryToolboxManager = new ProgrammingToolboxManager(_programmingProjectBase.LibraryFunction.ApiLibraryManager, _programmingProjectBase.DeviceInfoObject);
            _programmingProjectBase.LibraryFunction.CompareCommandManager = new CompareCommandManager(_programmingProjectBase.DeviceInfoObject);
            // The logic command manager gets no argument (null).
            _programmingProjectBase.LibraryFunction.LogicCommandManager = new LogicCommandManager(null);

        }

        /// <summary>
        /// Must run after the programming project function exists, because it passes that
        /// function's ProgrammingProjectFileReader and DutBuilder to the library manager.
        /// ProjectLibraryManager receives CreateProgrammingProject as its project factory.
        /// </summary>
        private void InitialLibraryManager()
        {
            _programmingProjectBase.LibraryFunction.SyvoNiaFileReader = IoC.Get<SyvoNiaFileReader>();
            _programmingProjectBase.LibraryFunction.ProjectLibraryManager = new PelreLin.DranoVel.Programming.Library.Project.ProjectLibraryManager(CreateProgrammingProject);
            _programmingProjectBase.LibraryFunction.ProgrammingLibraryManager = new PelreLin.DranoVel.Programming.Library.LibraryManager.ProgrammingLibraryManager(_programmingProjectBase.DeviceInfoObject,
                _programmingProjectBase.LibraryFunction.ProjectLibraryManager, _programmingProjectBase.DeviceLibraryUtility, _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProjectFileReader,
                _programmingProjectBase.ProgrammingProjectFunction.DutBuilder);

            // Both library tabs share the device's DeviceInfoObject.
            _programmingProjectBase.LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.DeviceInfoObject = _programmingProjectBase.DeviceInfoObject;
            _programmingProjectBase.LibraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.DeviceInfoObject = _programmingProjectBase.DeviceInfoObject;

            // The library index is read into ProjectLibraryManager only when DFBIndex_VFD.txt
            // exists under the current directory's VFD_Series folder.
            var deltaLibIndexFilePath = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\VFD_Series", "DFBIndex_VFD.txt");
            if (File.Exists(deltaLibIndexFilePath))
                _programmingProjectBase.LibraryFunction.SyvoNiaFileReader.ReadSyvoNiaIndexFile(deltaLibIndexFilePath, _programmingProjectBase.LibraryFunction.ProjectLibraryManager);
        }
        /// <summary>
        /// Loads each file-system entry of the C2000 resource folder whose path contains ".EXPORT"
        /// beyond index 0 into its own new project. That project is added as a library tree named
        /// after the file name without ".EXPORT". Its FB POUs are then locked, cannot be renamed,
        /// and are marked as library POUs.
        /// </summary>
        private void LoadSyvoNia()
        {
            var files = Directory.GetFileSystemEntries(Directory.GetCurrentDirectory() + "\\Programming\\Resource\\VFD_Series\\C2000");

            foreach (var item in files)
            {
                if (item.IndexOf(".EXPORT") > 0)
                {
                    XDocument doc = XDocument.Load(item);
                    var libraryName = Path.GetFileName(item).Replace(".EXPORT", string.Empty);
                    var syvoNiaProject = CreateProgrammingProject();
                    _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProjectFileReader.LoadXDocumentIntoProject(syvoNiaProject, doc, true);
                    _programmingProjectBase.LibraryFunction.ProgrammingLibraryManager.CreateSyvoNiaTree(
                        syvoNiaProject, libraryName);

                    foreach (POU pou in syvoNiaProject.PouManager.GetFbPouList())
                    {
                        pou.ForeverLock = true;
                        pou.IsEnableRename = false;
                        pou.IsDeltaLib = true;
                    }
                }
            }
        }
        /// <summary>
        /// Reads the user's Library\VFD_Series folder only when it exists. Each entry containing
        /// "_LIB.xml" is decrypted. Files that decrypt to null are skipped. The rest become
        /// user-defined library trees named after the file name minus the suffix, so "Pump_LIB.xml"
        /// becomes "Pump".
        /// </summary>
        private void LoadUserDefinedLibrary()
        {
            if (PelreLin.DranoVel.IO.File.IsExist_Folder(Path.Combine(FileUtility.GetUserFileDirPath(), @"Library\VFD_Series")))
            {
                var files = Directory.GetFileSystemEntries(FileUtility.GetUserFileDirPath() + "\\Library\\VFD_Series");
                foreach (var item in files)
                {
                    if (item.IndexOf("_LIB.xml") > 0)
                    {
                        XDocument doc = CryptionService.DecryptXml(item);
                        if (doc != null)
                        {
                            var libraryName = Path.GetFileName(item).Replace("_LIB.xml", string.Empty);
                            var userDefinedLibraryProject = CreateProgrammingProject();
                            _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProjectFileReader.LoadXDocumentIntoProject(userDefinedLibraryProject, doc, true);
                            _programmingProjectBase.LibraryFunction.ProgrammingLibraryManager.CreateUserDefinedLibraryTree(
                                userDefinedLibraryProject, libraryName);
                        }
                    }
                }
            }
        }
        //----------------------------------initial AddressFunction---------------------------------------
        private void InitialVfdAddressFunction()
        {
            // The wrapper's AddressFunction is shared with _programmingProjectBase, so both see
            // the same managers set up below.
            var vfdAddressFunction = new VfdAddressFunction(DeviceResource);
            vfdAddressFunction.AddressFunction = new PelreLin.DranoVel.Programming.Address.View.Function.AddressFunction();
            _programmingProjectBase.AddressFunction = vfdAddressFunction.AddressFunction;
            _programmingProjectBase.AddressFunction.DeviceInfoObject = _programmingProjectBase.DeviceInfoObject;

            // Must run before the usage, comment and copy managers are created, because each takes
            // AddressManager in its constructor.
            AssignAddressManager(_deviceName);
            _programmingProjectBase.AddressFunction.AddressUsageManager = new AddressUsageManager(
                _programmingProjectBase.AddressFunction.AddressManager);

            _programmingProjectBase.AddressFunction.AddressCommentManager = new AddressCommentManager(
                _programmingProjectBase.AddressFunction.AddressManager);

            _programmingProjectBase.AddressFunction.RegCmtCopyManager = new IspRegCmtCopyManager(
                _programmingProjectBase.AddressFunction.AddressManager);
            // Default and system comment dictionaries for this device are loaded from the
            // VFD_Series resource folder relative to the current directory.
            var dataPath = Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\VFD_Series");

            _programmingProjectBase.AddressFunction.AddressCommentManager.LoadDefaultCommentXML(dataPath, _deviceName);
            _programmingProjectBase.AddressFunction.AddressCommentManager.InitSysDefCmtDicts(dataPath, _deviceName);

            _programmingProjectBase.AddressFunction.AddressEditManager = new VfdAddressEditManager(_programmingProjectBase.AddressFunction.AddressManager);
            _programmingProjectBase.AddressFunction.DeviceOperationHolder = this._programmingProjectBase.DeviceOperationHolder;
            _programmingProjectBase.AddressFunction.RegisterViewManager = new VfdAddressViewManager(_programmingProjectBase.AddressFunction);
            _programmingProjectBase.AddressFunction.RegisterTreeNodeManager = new AddressTreeNodeManager(_programmingProjectBase.AddressFunction.RegisterViewManager, _programmingProjectBase.DeviceOperationHolder);

            // Handles requests for a register usage view. The search text must be a valid
            // user-typed address. A valid one opens the usage view, and an invalid one (or a null
            // AddressManager) shows a localized "address not available" error box.
            _programmingProjectBase.AddressFunction.AddressManager.OpenRegisterUsageView += (searchcStr) =>
            {
                bool bIsValidName = _programmingProjectBase.AddressFunction.AddressManager?.IsValidUserKeyinVarAddressInCode(searchcStr) == true;
                if (bIsValidName == true)
                {
                    _programmingProjectBase.AddressFunction.RegisterViewManager.OnRegisterUsage(searchcStr);
                }
                else
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_AddressNotAvailable"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Exclamation);
                }
            };
            // CommunicationProcessMgr is handed over only when non-null, so a previously set value
            // on AddressFunction is kept otherwise.
            if (this.CommunicationProcessMgr != null)
            {
                _programmingProjectBase.AddressFunction.CommunicationProcessMgr = this.CommunicationProcessMgr;
            }

            // Edits to comments and to address edits both mark the project as changed through
            // _onDataChanged.
            _programmingProjectBase.AddressFunction.AddressCommentManager.ProjectModified += ProgrammingModifiedEvent;
            _programmingProjectBase.AddressFunction.AddressEditManager.ProjectModified += ProgrammingModifiedEvent;
        }

        /// <summary>
        /// The checks are ordered because the substrings overlap, and Contains is case-sensitive.
        /// Any name with an uppercase "E" takes the first branch. "2000" is tested before "200", so
        /// "C2000" gets C2000 options with size 20000, while "C200" gets C200 options with size
        /// 10000. A name matching no branch leaves AddressManager and ProgramSize unchanged.
        /// </summary>
        private void AssignAddressManager(string deviceName)
        {
            if (deviceName.Contains("E"))
            {
                _programmingProjectBase.AddressFunction.AddressManager = new IspDvpAddressManager(new VfdESeriesAddressOptionManager());
                _programmingProjectBase.DeviceInfoObject.ProgramSize = 1000;
            }
            else if (deviceName.Contains("CP") || deviceName.Contains("CFP"))
            {
                _programmingProjectBase.AddressFunction.AddressManager = new IspDvpAddressManager(new VfdC2000AddressOptionManager());
                _programmingProjectBase.DeviceInfoObject.ProgramSize = 20000;
            }
            else if (deviceName.Contains("2000"))
            {
                _programmingProjectBase.AddressFunction.AddressManager = new IspDvpAddressManager(new VfdC2000AddressOptionManager());
                _programmingProjectBase.DeviceInfoObject.ProgramSize = 20000;
            }
            else if (deviceName.Contains("200"))
            {
                _programmingProjectBase.AddressFunction.AddressManager = new IspDvpAddressManager(new VfdC200AddressOptionManager());
                _programmingProjectBase.DeviceInfoObject.ProgramSize = 10000;
            }
            else if (deviceName.Contains("MS"))
            {
                _programmingProjectBase.AddressFunction.AddressManager = new IspDvpAddressManager(new VfdMsAddressOptionManager());
                _programmingProjectBase.DeviceInfoObject.ProgramSize = 4000;
            }
            else if (deviceName.Contains("MH"))
            {
                _programmingProjectBase.AddressFunction.AddressManager = new IspDvpAddressManager(new VfdMhAddressOptionManager());
                _programmingProjectBase.DeviceInfoObject.ProgramSize = 10000;
            }
            else if (deviceName.Contains("MPD"))
            {
                _programmingProjectBase.AddressFunction.AddressManager = new IspDvpAddressManager(new VfdMpdAddressOptionManager());
                _programmingProjectBase.DeviceInfoObject.ProgramSize = 28000;
            }
            else if (deviceName.Contains("VP3000"))
            {
                _programmingProjectBase.AddressFunction.AddressManager = new IspDvpAddressManager(new VfdVp30000AddressOptionManager());
                _programmingProjectBase.DeviceInfoObject.ProgramSize = 40000;
            }
        }

        //---------------------------------------initial MonitorFunction---------------------------------------
        private void InitialVfdMonitorFunction()
        {
            _vfdMonitorFunction = new VfdMonitorFunction(DeviceResource);
            _vfdMonitorFunction.MonitorFunction = new MonitorFunction();
            _programmingProjectBase.MonitorFunction = _vfdMonitorFunction.MonitorFunction;

            _programmingProjectBase.MonitorFunction.DeviceInfoObject = _programmingProjectBase.DeviceInfoObject;
            _programmingProjectBase.MonitorFunction.ProgrammingProjectFunction = _programmingProjectBase.ProgrammingProjectFunction;
            _programmingProjectBase.MonitorFunction.DeviceOperationHolder = _programmingProjectBase.DeviceOperationHolder;
            _programmingProjectBase.MonitorFunction.MonitorTableManager = new MonitorTableManager(_programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject);
            _programmingProjectBase.MonitorFunction.MonitorViewManager = new MonitorViewManager(_programmingProjectBase.MonitorFunction);
            _programmingProjectBase.MonitorFunction.MonitorTreeNodeManager = new MonitorTreeNodeManager(_programmingProjectBase.MonitorFunction.MonitorTableManager,
                _programmingProjectBase.MonitorFunction.MonitorViewManager, _programmingProjectBase.DeviceOperationHolder);

            _programmingProjectBase.MonitorFunction.AddressManager = _programmingProjectBase.AddressFunction.AddressManager;
            _programmingProjectBase.MonitorFunction.AddressCommentManager = _programmingProjectBase.AddressFunction.AddressCommentManager;
            _programmingProjectBase.MonitorFunction.MonitorTableManager.ProjectModified += ProgrammingModifiedEvent;
            // Uses the CommunicationProcessMgr held by _programmingProjectBase, not this class's
            // own property, and only when it is non-null.
            if (_programmingProjectBase.CommunicationProcessMgr != null)
            {
                _programmingProjectBase.MonitorFunction.CommunicationProcessMgr = _programmingProjectBase.CommunicationProcessMgr;
            }

            // The global variable, POU, SFC element and FB instance view managers all route "add
            // to monitor table" to the same MonitorViewManager handler.
            _programmingProjectBase.ProgrammingProjectFunction.GlobalVarViewManager.AddVariableToMonitorTableDelegate = _programmingProjectBase.MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;

            _programmingProjectBase.ProgrammingProjectFunction.PouViewManager.AddVariableToMonitorTableDelegate = _programmingProjectBase.MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;
            _programmingProjectBase.ProgrammingProjectFunction.SfcElementViewManager.AddVariableToMonitorTableDelegate = _programmingProjectBase.MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;

            _programmingProjectBase.ProgrammingProjectFunction.FbInstanceViewManager.AddVariableToMonitorTableDelegate = _programmingProjectBase.MonitorFunction.MonitorViewManager.OnAddVariableToMonitorTable;
        }

        //-------------------------------initial CompilationFunction-------------------------------------
        private string GetDeviceName()
        {
            return DeviceResource.DeviceName;
        }

        /// <summary>
        /// Appends D, M, T and C allocation units to the compilation manager's range without
        /// clearing it first. The branch order matches AssignAddressManager except that "MS"
        /// precedes "VP3000" and "MPD". "MH" and unmatched names fall to the last branch. For
        /// example, "C2000" gets D 0–999 with CurrentLowerBound 100 and M 0–799 with 300.
        /// </summary>
        private void AssignCompileResource(string deviceName)
        {
            AllocationResourceManager allocationResource = (ispCompilationFunction.IspCompilationManager as VfdCompilationManager).GetAllocationResourceRange();

            // The "E" branch sets no CurrentLowerBound on any unit. The "MS" branch sets none on T
            // (0–79) and C (0–47).
            if (deviceName.Contains("E"))
            {
                allocationResource.AllocationUnitList.Add(new AllocationUnit("D", Convert.ToInt32(0), Convert.ToInt32(29)));
                allocationResource.AllocationUnitList.Add(new AllocationUnit("M", Convert.ToInt32(0), Convert.ToInt32(159)));
                allocationResource.AllocationUnitList.Add(new AllocationUnit("T", Convert.ToInt32(0), Convert.ToInt32(15)));
                allocationResource.AllocationUnitList.Add(new AllocationUnit("C", Convert.ToInt32(0), Convert.ToInt32(7)));
            }
            else if (deviceName.Contains("CP") || deviceName.Contains("CFP"))
            {
                allocationResource.AllocationUnitList.Add(new AllocationUnit("D", Convert.ToInt32(0), Convert.ToInt32(999)) { CurrentLowerBound = Convert.ToInt32(100) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("M", Convert.ToInt32(0), Convert.ToInt32(799)) { CurrentLowerBound = Convert.ToInt32(300) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("T", Convert.ToInt32(0), Convert.ToInt32(159)) { CurrentLowerBound = Convert.ToInt32(50) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("C", Convert.ToInt32(0), Convert.ToInt32(79)) { CurrentLowerBound = Convert.ToInt32(50) });
            }
            else if (deviceName.Contains("2000"))
            {
                allocationResource.AllocationUnitList.Add(new AllocationUnit("D", Convert.ToInt32(0), Convert.ToInt32(999)) { CurrentLowerBound = Convert.ToInt32(100) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("M", Convert.ToInt32(0), Convert.ToInt32(799)) { CurrentLowerBound = Convert.ToInt32(300) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("T", Convert.ToInt32(0), Convert.ToInt32(159)) { CurrentLowerBound = Convert.ToInt32(50) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("C", Convert.ToInt32(0), Convert.ToInt32(79)) { CurrentLowerBound = Convert.ToInt32(50) });
            }
            else if (deviceName.Contains("200"))
            {
                allocationResource.AllocationUnitList.Add(new AllocationUnit("D", Convert.ToInt32(0), Convert.ToInt32(399)) { CurrentLowerBound = Convert.ToInt32(100) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("M", Convert.ToInt32(0), Convert.ToInt32(799)) { CurrentLowerBound = Convert.ToInt32(300) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("T", Convert.ToInt32(0), Convert.ToInt32(159)) { CurrentLowerBound = Convert.ToInt32(50) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("C", Convert.ToInt32(0), Convert.ToInt32(79)) { CurrentLowerBound = Convert.ToInt32(50) });
            }
            else if (deviceName.Contains("MS"))
            {
                allocationResource.AllocationUnitList.Add(new AllocationUnit("D", Convert.ToInt32(0), Convert.ToInt32(199)) { CurrentLowerBound = Convert.ToInt32(100) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("M", Convert.ToInt32(0), Convert.ToInt32(799)) { CurrentLowerBound = Convert.ToInt32(300) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("T", Convert.ToInt32(0), Convert.ToInt32(79)));
                allocationResource.AllocationUnitList.Add(new AllocationUnit("C", Convert.ToInt32(0), Convert.ToInt32(47)));
            }
            else if (deviceName.Contains("VP3000"))
            {
                allocationResource.AllocationUnitList.Add(new AllocationUnit("D", Convert.ToInt32(0), Convert.ToInt32(3999)) { CurrentLowerBound = Convert.ToInt32(100) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("M", Convert.ToInt32(0), Convert.ToInt32(999)) { CurrentLowerBound = Convert.ToInt32(300) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("T", Convert.ToInt32(0), Convert.ToInt32(159)) { CurrentLowerBound = Convert.ToInt32(50) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("C", Convert.ToInt32(0), Convert.ToInt32(79)) { CurrentLowerBound = Convert.ToInt32(50) });
            }
            else if (deviceName.Contains("MPD"))
            {
                allocationResource.AllocationUnitList.Add(new AllocationUnit("D", Convert.ToInt32(0), Convert.ToInt32(999)) { CurrentLowerBound = Convert.ToInt32(100) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("M", Convert.ToInt32(0), Convert.ToInt32(799)) { CurrentLowerBound = Convert.ToInt32(300) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("T", Convert.ToInt32(0), Convert.ToInt32(159)) { CurrentLowerBound = Convert.ToInt32(50) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("C", Convert.ToInt32(0), Convert.ToInt32(79)) { CurrentLowerBound = Convert.ToInt32(50) });
            }
            else
            {
                allocationResource.AllocationUnitList.Add(new AllocationUnit("D", Convert.ToInt32(0), Convert.ToInt32(399)) { CurrentLowerBound = Convert.ToInt32(100) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("M", Convert.ToInt32(0), Convert.ToInt32(799)) { CurrentLowerBound = Convert.ToInt32(300) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("T", Convert.ToInt32(0), Convert.ToInt32(159)) { CurrentLowerBound = Convert.ToInt32(50) });
                allocationResource.AllocationUnitList.Add(new AllocationUnit("C", Convert.ToInt32(0), Convert.ToInt32(79)) { CurrentLowerBound = Convert.ToInt32(50) });
            }
        }
        /// <summary>
        /// Requires the address and programming project functions, because the variable checker,
        /// address checker and program resource function all take their managers. The compilation
        /// manager gets the current directory and the temp path with a trailing backslash.
        /// </summary>
        private void InitialVfdCompilationFunction()
        {
            var vfdCompilationFunction = new VfdCompilationFunction(DeviceResource);
            var variableChecker = new VfdVariableChecker(_programmingProjectBase.AddressFunction.AddressManager, _programmingProjectBase.ProgrammingProjectFunction.VarNameChecker
                , _programmingProjectBase.ProgrammingProjectFunction.VarTypeChecker
                , _programmingProjectBase.ProgrammingProjectFunction.VariableOptionManager, _programmingProjectBase.ProgrammingProjectFunction.VarInitialValueChecker
                , _programmingProjectBase.ProgrammingProjectFunction.KeyWordManager);
            var vfdComManager = new VfdCompilationManager(_deviceName, _programmingProjectBase.ProgrammingProjectFunction, variableChecker,
                new IspVarAddressChecker(_programmingProjectBase.AddressFunction.AddressManager),
                new PelreLin.DranoVel.Programming.Checker.Loop.ProjectCircularChecker(),
                _programmingProjectBase.DeviceInfoObject,
                Directory.GetCurrentDirectory(),
                FileUtility.GetTempFilePath() + @"\", errorCodeDefManager, IoC.Get<IErrorClickEventManager>(),_programmingProjectBase.CommunicationProcessMgr);
            // Bundles the compilation manager with debug, step positioning, program resource and
            // online edit functions. The online edit function shares vfdComManager, the security
            // data and the bookmark manager from IoC.
            ispCompilationFunction = new IspCompilationFunction(vfdComManager,
                new DebugFunction(_programmingProjectBase.DeviceInfoObject, _programmingProjectBase.ProgrammingProjectFunction, 10),
                new StepPositioningFunction(_programmingProjectBase.DeviceInfoObject,
                _programmingProjectBase.DeviceOperationHolder, _programmingProjectBase.ProgrammingProjectFunction), new VfdProgResourceFunction(_programmingProjectBase.DeviceInfoObject
                , _programmingProjectBase.AddressFunction.AddressManager
                , _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject), new DvpOnlineEditFunction(_programmingProjectBase.DeviceInfoObject,
                 vfdComManager, _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject,
                 _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProjectFileReader,
                 _programmingProjectBase.ProgrammingProjectFunction.PouTreeNodeManager,
                 _vfdSecurityManager.SecurityData,
                 _programmingProjectBase.CommunicationProcessMgr,
                 _programmingProjectBase.ProgrammingProjectFunction.FbInstanceViewManager,
                 0,
                 IoC.Get<IBookMarkManager>()));
            vfdCompilationFunction.IspCompilationFunction = ispCompilationFunction;
            // Only the first program resource, if any exists, is watched for Usage changes.
            if (ispCompilationFunction.ProgResourceFunction.ProgResourceList.Any())
            {
                ispCompilationFunction.ProgResourceFunction.ProgResourceList.First().PropertyChanged += ProgResource_PropertyChanged;
            }
            // Called only after ispCompilationFunction is assigned, since AssignCompileResource
            // casts its manager to VfdCompilationManager.
            AssignCompileResource(_deviceName);
            // The same allocation range object goes to the resource assign setting and to the
            // project function, so ranges added above are visible to both.
            vfdDRAS.SetAllocationResource((vfdComManager).GetAllocationResourceRange());
            _programmingProjectBase.ProgrammingProjectFunction.AllocationUnitList = vfdComManager.GetAllocationResourceRange().AllocationUnitList;
            // Builds all DUTs of the current project once the allocation units are in place. The
            // null-conditional calls make this a no-op when DutBuilder is absent.
            _programmingProjectBase.ProgrammingProjectFunction?.DutBuilder?.BuildAll(_programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject);
        }
        /// <summary>
        /// Forwards only "Usage" changes, tagging them with "Usage" instead of the device name.
        /// </summary>
        private void ProgResource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Usage")
            {
                _onDataChanged?.Invoke("Usage", SourceId.Programming);
            }
        }
        /// <summary>
        /// Ignores resultType. When the device is online it calls Offline and, if the device has a
        /// name, adds a localized "&lt;name&gt; Programming Online FAILED" error and shows the main
        /// error list.
        /// </summary>
        private void MonitorAdaptor_CommErrorEvent(PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType resultType)
        {
            if (_programmingProjectBase.DeviceInfoObject.IsOnline == true)
            {
                Offline();
                if (string.IsNullOrEmpty(DeviceResource.Device.Name) == false)
                {
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, DeviceResource.Device.Name + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Programming") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED")));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                }
            }
        }

        //----------------------------------UI Interface---------------------------------------------------------

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            InitialProgrammingTreeNode(sourceNode);
            InitialCommissionNode(sourceNode);
        }

        /// <summary>
        /// Every child manager attaches under ProgrammingRootNode, so the root must be appended
        /// first. The node passed in is kept for Load.
        /// </summary>
        private void InitialProgrammingTreeNode(ITreeNodeItem mainNode)
        {
            _programmingProjectBase.ProgrammingProjectFunction.ProgrammingRootNodeManager.AppendProgrammingRootNode(mainNode);
            _programmingProjectBase.ProgrammingProjectFunction.LibraryTreeNodeManager.AppendLibraryManagerNode(_programmingProjectBase.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            _programmingProjectBase.ProgrammingProjectFunction.GlobalVarTreeNodeManager.AppendProgrammingGlobalVarMotherNodes(_programmingProjectBase.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            _programmingProjectBase.ProgrammingProjectFunction.TaskTreeNodeManager.AppendTaskManagerNode(_programmingProjectBase.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            _programmingProjectBase.ProgrammingProjectFunction.PouTreeNodeManager.AppendProgramPouMotherNode(_programmingProjectBase.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            _programmingProjectBase.ProgrammingProjectFunction.PouTreeNodeManager.AppendFbPouMotherNode(_programmingProjectBase.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);

            // Adds the default global variable worksheet once the tree nodes exist.
            _programmingProjectBase.ProgrammingProjectFunction.InitialDefaultGlobalVariableWorkSheet();

            plcFunctionNode = mainNode;
        }

        /// <summary>
        /// Adds the program resource function's own tree node. It requires the compilation function
        /// built by the constructor.
        /// </summary>
        public void InitialProgResourceNode(ITreeNodeItem mainNode)
        {
            mainNode.Nodes.Add(ispCompilationFunction.ProgResourceFunction.TreeNode);
        }

        /// <summary>
        /// Adds the step positioning function's own tree node. It also requires the compilation
        /// function built by the constructor.
        /// </summary>
        public void InitialStepPositioningNode(ITreeNodeItem mainNode)
        {
            mainNode.Nodes.Add(ispCompilationFunction.StepPositioningFunction.TreeNode);
        }

        /// <summary>
        /// Adds a node created by the resource assign setting, which holds the allocation range set
        /// during compilation setup.
        /// </summary>
        public void InitialDeviceResourceAssignNode(ITreeNodeItem mainNode)
        {
            mainNode.Nodes.Add(vfdDRAS.InitialDeviceResourceAssignNode());
        }

        private void InitialCommissionNode(ITreeNodeItem mainNode)
        {
            var commissionNode = AppendCommisionNode(mainNode);
            _programmingProjectBase.MonitorFunction.MonitorTreeNodeManager.AppendMonitorMotherNode(commissionNode);
        }
        /// <summary>
        /// Creates the Commission node with key "CMS_Commission" and a packed-resource icon, adds
        /// it to baseNode, and returns it so the monitor tree can hang beneath it.
        /// </summary>
        private ITreeNodeItem AppendCommisionNode(ITreeNodeItem baseNode)
        {

            var item = TreeNodeItem.Create("Commission");
            item.Key = "CMS_Commission";
            item.Glyph = ImageHelper.GetBitmapImage("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/CMS_Commission.ico");
            baseNode.Nodes.Add(item);

            return item;
        }

        //Upload/Download Manager
        private void InitalUploadManager(IECamService eCamService)
        {
            // The temp path is passed as a method group, so the manager asks for it when needed.
            uploadManager = new UploadManager(CommunicationProcessMgr,
                DeviceResource, FileUtility.GetTempFilePath, _programmingProjectBase.ProgrammingProjectFunction,
                ispCompilationFunction, _vfdSecurityManager, eCamService);
        }
        private void InitialDownloadManager(IECamService eCamService)
        {
            downloadManager = new DownloadManager(CommunicationProcessMgr,
                DeviceResource, ispCompilationFunction, _vfdSecurityManager, eCamService);

            // The download manager reads the project instance that exists at construction time.
            downloadManager.ProgrammingProject = _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject;
        }
        public override void InitialUploadItem()
        {
            uploadManager.InitialUploadItem();
        }
        public override void InitialDownloadItem()
        {
            downloadManager.InitialDownloadItem();
        }

        /// <summary>
        /// The information argument is ignored. The upload task is started and its Task is
        /// discarded, so completion and errors are not observed here.
        /// </summary>
        public override void StartUploadFromDevice(object information)
        {
            StartUploadFromDeviceAsync();
        }
        
        /// <summary>
        /// Delegates to uploadManager. The cancellation token defaults to none.
        /// </summary>
        public Task StartUploadFromDeviceAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return uploadManager.StartUploadFromDeviceAsync(cancellationToken);
        }

        public override void StopUploadFromDevice(object information)
        {
            uploadManager.StopUploadFromDevice();
        }
        /// <summary>
        /// As with uploads, the information argument is ignored and the returned Task is not
        /// awaited.
        /// </summary>
        public override void StartDownloadToDevice(object information)
        {
            StartDownloadToDeviceAsync();
        }

        /// <summary>
        /// Delegates to downloadManager. The cancellation token defaults to none.
        /// </summary>
        public Task StartDownloadToDeviceAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return downloadManager.StartDownloadToDeviceAsync(cancellationToken);
        }

        public override void StopDownloadToDevice(object information)
        {
            downloadManager.StopDownloadToDevice();
        }

        /// <summary>
        /// Creates a new monitor adaptor whose communication errors route to
        /// MonitorAdaptor_CommErrorEvent. It is given AddressManager, and CommunicationProcessMgr
        /// when that is non-null. The register write adaptor wraps this same adaptor.
        /// </summary>
        private void InitialVfdPlcOnlineManager()
        {
            var monitorAdaptor = new MonitorAdaptor();
            monitorAdaptor.CommErrorEvent += MonitorAdaptor_CommErrorEvent;
            _programmingProjectBase.DeviceInfoObject.MonitorAdaptor = monitorAdaptor;
            _programmingProjectBase.DeviceInfoObject.MonitorAdaptor.AddressManager = _programmingProjectBase.AddressFunction.AddressManager;
            if (CommunicationProcessMgr != null)
            {
                _programmingProjectBase.DeviceInfoObject.MonitorAdaptor.CommunicationProcessMgr = CommunicationProcessMgr;
            }

            _programmingProjectBase.DeviceInfoObject.WriteRegAdaptor = new WriteRegValueAdaptor(_programmingProjectBase.DeviceInfoObject.MonitorAdaptor, _programmingProjectBase.AddressFunction.AddressManager);
        }

        private void InitialExport()
        {
            // The export manager gets the project factory and the device. Its tree-export method
            // is later handed to the import manager.
            exportManager = new ExportManager(CreateProgrammingProject, _programmingProjectBase.ProgrammingProjectFunction, DeviceResource.Device);
        }
        private void InitialImport()
        {
            // Created after exportManager, because it receives
            // exportManager.ExportTreeNodeInProjectTree along with the device name getter and the
            // project factory.
            importManager = new ImportManager(GetDeviceName, _programmingProjectBase.ProgrammingProjectFunction,
                                _programmingProjectBase.LibraryFunction,
                                CreateProgrammingProject, exportManager.ExportTreeNodeInProjectTree);

            // The global variable and POU tree managers always get the importer. The DUT tree
            // manager gets it only when present.
            _programmingProjectBase.ProgrammingProjectFunction.GlobalVarTreeNodeManager.GlobalVarAndDutImport = importManager;
            _programmingProjectBase.ProgrammingProjectFunction.PouTreeNodeManager.GlobalVarAndDutImport = importManager;

            if (_programmingProjectBase.ProgrammingProjectFunction.DutTreeNodeManager != null)
            {
                _programmingProjectBase.ProgrammingProjectFunction.DutTreeNodeManager.GlobalVarAndDutImport = importManager;
            }

            // The as-cast yields null if ImportManager does not implement IImportOperations.
            _programmingProjectBase.eventObject = importManager as IImportOperations;
        }
        /// <summary>
        /// Each import member below passes its arguments straight to importManager.
        /// </summary>
        public void ImportToProjectTree(XDocument doc, IEnumerable<PelreLin.DranoVel.Programming.Modules.General.Node> importList)
        {
            importManager.ImportToProjectTree(doc, importList);
        }

        public void ImportCsvToProjectTree(string filePath, IEnumerable<PelreLin.DranoVel.Programming.Modules.General.Node> importList)
        {
            importManager.ImportCsvToProjectTree(filePath, importList);
        }

        public void ImportIspToProjectTree(XDocument doc, IEnumerable<PelreLin.DranoVel.Programming.Modules.General.Node> importList)
        {
            importManager.ImportIspToProjectTree(doc, importList);
        }

        public void ImportToUserDefinedLibrary(IEnumerable<PelreLin.DranoVel.Programming.Modules.General.Node> importList, string fileName)
        {
            importManager.ImportToUserDefinedLibrary(importList, fileName);
        }
        public void ImportFileToUserDefinedLibrary(string filePath)
        {
            importManager.ImportFileToUserDefinedLibrary(filePath);
        }
        /// <summary>
        /// Passes the device Name along as the export's extra argument.
        /// </summary>
        public void ExportInProjectTree(IEnumerable<PelreLin.DranoVel.Programming.Modules.General.Node> exportList, string passowrd)
        {
            exportManager.ExportInProjectTree(exportList, passowrd, Name);
        }
        public void ExportFileInUserDefinedLibrary(IEnumerable<PLCLibraryItem> exportList)
        {
            exportManager.ExportFileInUserDefinedLibrary(exportList);
        }

        //Xml Import/Export
        public override void AppendXml(XElement source)
        {
            try
            {
                var node = new XElement(GetType().Name);
                node.Add(AppendProgrammingProject());

                if (Device is VfdLibrary)
                {
                    node.Add((Device as VfdLibrary).Library.GenerateXml());
                }

                node.Add(AppendMonitorTable());
                node.Add(AppendAddressEditManager());

                source.Add(node);
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
            }
        }

        /// <summary>
        /// The content header name must be set before GetXml so the XML carries the device name.
        /// Folder layout, global ID clean-up, security, compilation data, address comments and
        /// compiler options are then added to the same project node.
        /// </summary>
        private XElement AppendProgrammingProject()
        {
            _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.ContentHeader.Name = DeviceResource.Device.Name;
            var projectNode = _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.GetXml();
            _programmingProjectBase.ProgrammingProjectFunction.PouTreeNodeManager.AppendXml(projectNode, _programmingProjectBase.ProgrammingProjectFunction.DeviceInfoObject.Name);

            _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.CheckAndRemoveGlobalID(PLCopenXMLTag.KeyObjNames, projectNode);

            var securityNode = XmlConverter.ToXElement<PlcSecurityData>(_vfdSecurityManager.SecurityData);
            projectNode.Add(securityNode);

            ispCompilationFunction.IspCompilationManager.AppendXml(projectNode);
            var addressCommentNode = _programmingProjectBase.AddressFunction.AddressCommentManager.GetXml();
            projectNode.Add(addressCommentNode);

            var compilerOptionNode = _programmingProjectBase.ProgrammingProjectFunction.GetCompilerOptionXml();
            projectNode.Add(compilerOptionNode);

            return projectNode;
        }

        private XElement AppendMonitorTable()
        {
            return _programmingProjectBase.MonitorFunction.MonitorTableManager.GetXml();
        }

        private XElement AppendAddressEditManager()
        {
            return _programmingProjectBase.AddressFunction.AddressEditManager.GetXml();
        }

        //Save And Load

        public void Save()
        {
            try
            {
                var fullPath = DeviceResource.DeviceDirectory + "\\" + DeviceResource.DeviceName;
                SaveProgrammingProject(fullPath);
                SaveMonitorTable(fullPath);
                SaveAddressFunction(fullPath);
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
                MessageBoxService.Show("Save File Error!!! Please retry.", UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), String.Empty, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Serialises the project, writes it as &lt;DeviceName&gt;.xml into a unique GUID-named
        /// temp folder, and zips it there. The zip bytes are then wrapped with a generated header
        /// into .prog, plus .diaobj when execution code exists. After that the user IL is saved and
        /// the temp folder is deleted.
        /// </summary>
        private void SaveProgrammingProject(string fullPath)
        {
            try
            {
                var prog = GetProgFileXml();
                FileUtility.TrySaveFileProgrammingProjectForAutoTest(prog.ToString());

                var tmpFolderPath = Path.Combine(FileUtility.GetTempFilePath(), "Save", Guid.NewGuid().ToString());
                // Stops with a warning if the temp folder cannot be created. No .prog is written
                // then.
                if (Directory.CreateDirectory(tmpFolderPath).Exists == false)
                {
                    LogService.Warn($"[VfdProgramming][SaveProgrammingProject] Create directory: {tmpFolderPath} is not exist");
                    return;
                }
                var zipFolderPath = Path.Combine(tmpFolderPath, DeviceResource.Device.Name + ".xml");
                prog.Save(zipFolderPath);
                // Stops with a warning if the XML file did not appear after saving.
                if (File.Exists(zipFolderPath) == false)
                {
                    LogService.Warn($"[VfdProgramming][SaveProgrammingProject] Save file: {zipFolderPath} is not exist");
                    return;
                }
                var tempFile = Path.Combine(tmpFolderPath, "SaveTemp.zip");

                var zipConfig = ZipService.CreateZipConfig();
                zipConfig.ZipName = tempFile;
                zipConfig.Selection = tmpFolderPath;
                zipConfig.ZipType = ZipType.File;
                zipConfig.ZipFiles.Add(zipFolderPath);
                zipConfig.CompressionLevel = CompressionLevel.BestCompression;

                ZipService.Zip(zipConfig);

                // Reads the whole zip with a single Read call into a buffer sized to the file
                // length. Nothing is written when that read returns 0 bytes.
                using (FileStream fs = File.OpenRead(tempFile))
                {
                    var byData = new byte[fs.Length];

                    if (fs.Read(byData, 0, byData.Length) > 0)
                    {
                        var projectFileHeaderGenerator = new ProjectFileHeaderGenerator(
                            _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject,
                            _programmingProjectBase.ProgrammingProjectFunction.DeviceInfoObject,
                            _vfdSecurityManager.SecurityData,
                            ispCompilationFunction.IspCompilationManager);

                        // The header generator gets the project, device info, security data and
                        // compilation manager. LoadProgrammingProject later reads the .prog header
                        // fields through ProjectFileHeaderLocation.
                        var diaprojData = projectFileHeaderGenerator.GetProjectSaveData(byData, false);
                        File.WriteAllBytes(Path.Combine(new string[] { fullPath + @".prog" }), diaprojData);

                        // A .diaobj is written only when the compilation manager holds execution
                        // code. It is derived from the finished .prog bytes.
                        if (ispCompilationFunction.IspCompilationManager.ExecutionCode != null)
                        {
                            var diaobjData = projectFileHeaderGenerator.GetHMISaveData(diaprojData);
                            File.WriteAllBytes(Path.Combine(new string[] { fullPath + @".diaobj" }), diaobjData);
                        }
                    }
                }
                // Runs after the .prog block but while the temp folder still exists, because the
                // IL file is staged in that folder before zipping.
                SaveIlForUserToProject(fullPath, tmpFolderPath, ispCompilationFunction.IspCompilationManager.IlCodeForUser);
                FileUtility.DeleteDirectory(tmpFolderPath);
            }
            catch (Exception ex)
            {
                LogService.Error($"[VfdProgramming][SaveProgrammingProject] Exception occurs", ex);
                MessageBoxService.Show("Save File Error!!! Please retry.", UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), String.Empty, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        /// <summary>
        /// Deletes any old .diail first, so a null IL list leaves no file behind. Otherwise the
        /// lines are written with Encoding.Default to UndefinedForUser.CC in the temp folder and
        /// zipped with a password into .diail. Failures are only logged.
        /// </summary>
        private void SaveIlForUserToProject(string fullPath, string tmpFolderPath, List<string> ilCodeForUser)
        {
            try
            {
                string file = Path.Combine(new string[] { fullPath + @".diail" });

                if (File.Exists(file))
                    File.Delete(file);

                if (Directory.Exists(Path.GetDirectoryName(file)) && Directory.Exists(tmpFolderPath))
                {
                    var tmpFilePath = Path.Combine(tmpFolderPath, "UndefinedForUser.CC");

                    if (ilCodeForUser != null)
                    {
                        File.WriteAllLines(tmpFilePath, ilCodeForUser, Encoding.Default);

                        var zipConfig = ZipService.CreateZipConfig();
                        zipConfig.ZipName = file;
                        zipConfig.Selection = tmpFolderPath;
                        zipConfig.ZipType = ZipType.File;
                        zipConfig.ZipFiles.Add(tmpFilePath);
                        zipConfig.Password = "PRESAVE_ZIP_PASSWORD";
                        zipConfig.CompressionLevel = CompressionLevel.BestCompression;

                        ZipService.Zip(zipConfig);
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.Error($"[SaveIlForUserToProject] Exception occurs", ex);
            }
        }

        /// <summary>
        /// Builds the document written into .prog. Unlike AppendProgrammingProject it leaves out
        /// the compilation manager XML but adds the allocation resource XML. The folder layout is
        /// appended after the project node is placed in the document.
        /// </summary>
        private System.Xml.Linq.XDocument GetProgFileXml()
        {
            var doc = new System.Xml.Linq.XDocument(new System.Xml.Linq.XDeclaration("1.0", "utf-8", "yes"));
            _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.ContentHeader.Name = DeviceResource.Device.Name;
            var projectNode = _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.GetXml();
            _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.CheckAndRemoveGlobalID(PLCopenXMLTag.KeyObjNames, projectNode);

            //將安控設定一併儲存
            var securityNode = XmlConverter.ToXElement<PlcSecurityData>(_vfdSecurityManager.SecurityData);
            projectNode.Add(securityNode);

            var addressCommentNode = _programmingProjectBase.AddressFunction.AddressCommentManager.GetXml();
            projectNode.Add(addressCommentNode);

            var compilerOptionNode = _programmingProjectBase.ProgrammingProjectFunction.GetCompilerOptionXml();
            projectNode.Add(compilerOptionNode);

            (ispCompilationFunction.IspCompilationManager as VfdCompilationManager)?.AllocationResourceManager.AppendXml(projectNode);
            doc.Add(projectNode);

            _programmingProjectBase.ProgrammingProjectFunction.PouTreeNodeManager.AppendXml(projectNode, Device.Name);

            return doc;
        }

        /// <summary>
        /// The monitor table XML is stored encrypted as &lt;fullPath&gt;.mt, which LoadMonitorTable
        /// decrypts.
        /// </summary>
        private void SaveMonitorTable(string fullPath)
        {
            var monitorTableDoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
            monitorTableDoc.Add(_programmingProjectBase.MonitorFunction.MonitorTableManager.GetXml());
            CryptionService.EncryptXml(monitorTableDoc, fullPath + ".mt");
        }

        /// <summary>
        /// Address edits are written by the edit manager under fullPath. LoadAddressFunction reads
        /// them back with LoadEditFile.
        /// </summary>
        private void SaveAddressFunction(string fullPath)
        {
            _programmingProjectBase.AddressFunction.AddressEditManager.SaveCommentToXML(fullPath);
        }

        //-------------------- import and export xml part------------------------
        public override void ParserXml(XElement source)
        {
            if (source.Element(this.GetType().Name) != null)
            {
                var node = source.Element(this.GetType().Name);

                ParseProgrammingProject(node.Element("project"));
                ParseMonitorTable(node.Element("MonitorTableManager"));
                ParseAddressEditManager(node.Element("AddressEdit"));
            }
        }

        /// <summary>
        /// A folder layout, when present, is applied first. Library projects use the
        /// LibProjPouTreeNodeManager overload. With data present, tasks are cleared, non-library
        /// devices get the default global worksheet, and the file is loaded. Security, compilation,
        /// comments and compiler options are then taken from the returned document.
        /// </summary>
        public void ParseProgrammingProject(XElement data)
        {
            var root = DeviceResource.Device.DeviceTreeNode;
            var folderLayout = data?.Element("FolderLayout");

            if (folderLayout != null)
            {
                if (this._programmingProjectBase.ProgrammingProjectFunction.PouTreeNodeManager is LibProjPouTreeNodeManager)//library
                {
                    (_programmingProjectBase.ProgrammingProjectFunction.PouTreeNodeManager as LibProjPouTreeNodeManager).InitialProgrammingTreeFolder(folderLayout);
                }
                else
                {
                    _programmingProjectBase.ProgrammingProjectFunction.PouTreeNodeManager.InitialProgrammingTreeFolder(folderLayout);
                }
            }

            if (data != null)
            {
                _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.TaskManager.TaskList.Clear();
                if ((this.Device is VfdLibrary) == false)
                {
                    _programmingProjectBase.ProgrammingProjectFunction.InitialDefaultGlobalVariableWorkSheet();
                }

                // The returned object's Root is searched for the compilation, comment and compiler
                // option elements below. A null result skips all of them.
                var componenetNode = _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProjectFileReader.LoadFileIntoProject(_programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject, data);
                if (componenetNode != null)
                {
                    _vfdSecurityManager.ParserSecurityXML(componenetNode);
                }
                if (componenetNode != null)
                {
                    var compilationNode = componenetNode.Root.Element(PLCopenXMLTag.Compilation);
                    if (compilationNode != null)
                    {
                        ispCompilationFunction.IspCompilationManager.ParseXml(compilationNode);
                    }

                }
                if (componenetNode != null)
                {
                    var addressCommentNode = componenetNode.Root.Element("AddressComment");
                    if (addressCommentNode != null)
                    {
                        _programmingProjectBase.AddressFunction.AddressCommentManager.LoadXml(addressCommentNode);
                    }
                }
                if (componenetNode != null)
                {
                    // Projects without compiler options get both data type inconsistency checking
                    // and ST whole-array copying switched off.
                    var compilerNode = componenetNode.Root.Element(PLCopenXMLTag.CompilerOption);
                    if (compilerNode != null)
                    {
                        _programmingProjectBase.ProgrammingProjectFunction.LoadCompilerOptionXml(compilerNode);
                    }
                    else
                    {
                        _programmingProjectBase.ProgrammingProjectFunction.DeviceInfoObject.EnableDataTypeInconsistencyCheck = false;
                        _programmingProjectBase.ProgrammingProjectFunction.DeviceInfoObject.EnableSTCopyAllArrayElements = false;
                    }
                }
            }
        }

        private void ParseMonitorTable(XElement data)
        {
            if (data != null)
            {
                _programmingProjectBase.MonitorFunction.MonitorTableManager.LoadXml(data);
            }
        }

        private void ParseAddressEditManager(XElement data)
        {
            if (data != null)
            {
                _programmingProjectBase.AddressFunction.AddressEditManager.LoadXml(data);
            }
        }

        //-----------------------------Load File from Temp---------------------------------
        public void Load()
        {
            var fullPath = DeviceResource.DeviceDirectory + "\\" + DeviceResource.DeviceName;

            try
            {
                _programmingProjectBase.ProgrammingProjectFunction.CleanUpProject(true);

                LoadProgrammingProject(fullPath);

                // The default task file is used, for example, when no .prog exists or when the
                // loaded file contained no tasks.
                if (_programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.TaskManager.TaskList.Count == 0)
                {
                    _programmingProjectBase.ProgrammingProjectFunction.TaskFileReader.LoadTaskFile(_programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.TaskManager,
                        Path.Combine(Directory.GetCurrentDirectory(), @"Programming\Resource\VFD_Series"), _deviceName);
                }

                // The nodes are found by their localized display names, so this lookup depends on
                // the current language strings matching the node names.
                var programTreeNode = plcFunctionNode.Nodes.FirstOrDefault((treeNodeItem) => { return treeNodeItem.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Programming")); });
                plcFunctionNode.IsExpanded = false;
                programTreeNode.IsExpanded = false;

                LoadMonitorTable(fullPath);

                var monitorTreeNode = plcFunctionNode.Nodes.FirstOrDefault((treeNodeItem) => { return treeNodeItem.DisplayName.Equals(UIFrameworkManager.LanguageManager.GetString("CMS_Commission")); });
                monitorTreeNode.IsExpanded = false;

                LoadAddressFunction(fullPath);
            }
            catch (Exception ex)
            {
                IoC.Get<IProjectExceptionManager>().AddException("PLC", ex);
            }
        }

        /// <summary>
        /// Reads the whole .prog and takes version, project start and project size from fixed
        /// header offsets. When the size matches the data after the start offset, that data is
        /// unzipped and the XML decrypted. Otherwise the file itself is decrypted as XML.
        /// Worksheets and POUs are rewired afterwards, and the user IL is loaded last.
        /// </summary>
        private void LoadProgrammingProject(string fullPath)
        {
            try
            {
                string file = fullPath + @".prog";
                byte[] bytes = null;

                if (File.Exists(file))
                {
                    int iExeSize = 0;
                    using (FileStream fs = File.OpenRead(file))
                    {
                        var byData = new byte[fs.Length];

                        if (fs.Read(byData, 0, byData.Length) > 0)
                        {
                            bytes = byData;
                        }
                    }

                    if (bytes != null)
                    {
                        var versionToken = BitConverter.ToInt32(bytes, ProjectFileHeaderLocation.Version);
                        var startToken = BitConverter.ToInt32(bytes, ProjectFileHeaderLocation.ProjectStartPos);
                        var headerSize = BitConverter.ToInt32(bytes, ProjectFileHeaderLocation.ProjectSize);
                        var currentProjectSize = bytes.Length - startToken;
                        // A header version above 1002 records a "version too new" exception but
                        // loading continues.
                        if (versionToken > 1002)
                        {
                            var strMsg = UIFrameworkManager.LanguageManager.GetString("BOP_MSG_PROJECT_FILE_VERSION_TOO_NEW");
                            var caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                            IoC.Get<IProjectExceptionManager>().AddException("Programming", new Exception(strMsg));
                        }
                        XDocument diaFileData;
                        // Example: for a 5000-byte file with startToken 1200, a headerSize of 3800
                        // selects the zipped format. Any other size makes the else branch decrypt
                        // the .prog file directly, and iExeSize then stays 0.
                        if (headerSize== currentProjectSize)
                        {
                            byte[] xmlBinary = new byte[bytes.Length - startToken];
                            Array.Copy(bytes, startToken, xmlBinary, 0, bytes.Length - startToken);

                            // The temp folder is keyed by device ID and deleted after decryption.
                            var tmpFolderPath = Path.Combine(FileUtility.GetTempFilePath(), "Load", DeviceResource.Device.ID.ToString());
                            Directory.CreateDirectory(tmpFolderPath);

                            //Unpack project
                            var tempFile = Path.Combine(tmpFolderPath, "LoadTemp.zip");
                            // Tries <Name>.xml first and falls back to <Device.Name>.xml, which is
                            // the name SaveProgrammingProject uses.
                            file = Path.Combine(tmpFolderPath, Name + ".xml");
                            File.WriteAllBytes(tempFile, xmlBinary);

                            var unzipConfig = ZipService.CreateUnzipConfig();
                            unzipConfig.ExtractLocation = tmpFolderPath;
                            unzipConfig.SelectFile = tempFile;
                            unzipConfig.ExtractExisting = ExtractExistingFileAction.OverwriteSilently;

                            try
                            {
                                ZipService.UnzipOnce(unzipConfig);
                            }
                            catch (Exception ex)
                            {
                                IoC.Get<IProjectExceptionManager>().AddException("Programming", ex);
                                FileUtility.DeleteDirectory(tmpFolderPath);
                                // An unzip failure is recorded, the temp folder is removed, and
                                // the method returns. This also skips the user IL load at the end.
                                return;
                            }
                            if (File.Exists(file) == false)
                            {
                                file = Path.Combine(tmpFolderPath, DeviceResource.Device.Name + ".xml");
                            }
                            diaFileData = CryptionService.DecryptXml(file);
                            FileUtility.DeleteDirectory(tmpFolderPath);

                            //取得執行檔位置與執行檔大小
                            iExeSize = BitConverter.ToInt32(bytes, ProjectFileHeaderLocation.ExeCodeSize);
                        }
                        else
                        {
                            diaFileData = CryptionService.DecryptXml(file);
                        }
                        
                        // A file that fails to decrypt is recorded as non-fatal and loading stops,
                        // so the user IL is not loaded.
                        if (diaFileData == null)
                        {
                            IoC.Get<IProjectExceptionManager>().AddException("Programming", new Exception("Programming file error"), false);
                            return;
                        }

                        // Tasks are cleared and the folder layout is applied before
                        // LoadFileIntoProject fills the project.
                        _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.TaskManager.TaskList.Clear();
                        var folderLayout = diaFileData.Root.Element("FolderLayout");
                        if (folderLayout != null)
                        {
                            _programmingProjectBase.ProgrammingProjectFunction.PouTreeNodeManager.InitialProgrammingTreeFolder(folderLayout);
                        }
                        _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProjectFileReader.LoadFileIntoProject(_programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject, diaFileData);

                        var fileVersion = _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.FileHeader.FileVersion;
                        var swVersion = _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.FileHeader.SwVersion;

                        // For a FileVersion of "2.1" the major part is 2 and passes. A major part
                        // of 3 records a "too new" exception that includes the software version,
                        // and loading continues. A non-numeric part makes int.Parse throw, and the
                        // outer catch records that.
                        var major = int.Parse(fileVersion.Split('.').FirstOrDefault());
                        var minor = int.Parse(fileVersion.Split('.').LastOrDefault());

                        if (major > 2)
                        {
                            var strMsg = UIFrameworkManager.LanguageManager.GetString("BOP_MSG_PROJECT_FILE_VERSION_TOO_NEW") + "(SwVer: " + swVersion + ")";
                            var caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                            IoC.Get<IProjectExceptionManager>().AddException("Programming", new Exception(strMsg));
                        }

                        // Only the zipped format sets iExeSize. The four bytes at
                        // ExeSimpleCheckSum are passed as the key to XorWithKey, which decodes the
                        // iExeSize bytes at ExeCode into the compilation manager's execution code.
                        if (iExeSize != 0)
                        {
                            byte[] data = new byte[4];
                            Array.Copy(bytes, ProjectFileHeaderLocation.ExeSimpleCheckSum, data, 0, 4);

                            byte[] exeCodeSource = new byte[iExeSize];
                            Array.Copy(bytes, ProjectFileHeaderLocation.ExeCode, exeCodeSource, 0, iExeSize);

                            byte[] exeCodeTarget = new byte[exeCodeSource.Length];

                            ProjectFileHeaderGenerator.XorWithKey(exeCodeSource, exeCodeTarget, data, exeCodeSource.Length);
                            ispCompilationFunction.IspCompilationManager.ExecutionCode = exeCodeTarget;
                        }

                        // Security, compilation data, address comments and compiler options are
                        // restored from the decrypted document in the same way as in
                        // ParseProgrammingProject.
                        if (diaFileData != null)
                        {
                            _vfdSecurityManager.ParserSecurityXML(diaFileData);
                        }

                        if (diaFileData != null)
                        {
                            var compilationNode = diaFileData.Root.Element(PLCopenXMLTag.Compilation);
                            if (compilationNode != null)
                            {
                                ispCompilationFunction.IspCompilationManager.ParseXml(compilationNode);
                            }
                        }
                        if (diaFileData != null)
                        {
                            var addressCommentNode = diaFileData.Root.Element("AddressComment");
                            if (addressCommentNode != null)
                            {
                                _programmingProjectBase.AddressFunction.AddressCommentManager.LoadXml(addressCommentNode);
                            }
                        }
                        if (diaFileData != null)
                        {
                            var compilerNode = diaFileData.Root.Element(PLCopenXMLTag.CompilerOption);
                            if (compilerNode != null)
                            {
                                _programmingProjectBase.ProgrammingProjectFunction.LoadCompilerOptionXml(compilerNode);
                            }
                            else
                            {
                                _programmingProjectBase.ProgrammingProjectFunction.DeviceInfoObject.EnableDataTypeInconsistencyCheck = false;
                                _programmingProjectBase.ProgrammingProjectFunction.DeviceInfoObject.EnableSTCopyAllArrayElements = false;
                            }
                        }
                        // Allocation ranges are re-parsed from the root only when a Resource
                        // element exists. Otherwise the ranges set up at construction stay.
                        if (diaFileData != null && diaFileData.Root.Element(PLCopenXMLTag.Resource) != null)
                        {
                            (ispCompilationFunction.IspCompilationManager as VfdCompilationManager)?.AllocationResourceManager.ParseXml(diaFileData.Root);
                        }
                    }
                    // Loaded worksheets need the project's address manager, the key word name
                    // check and the duplicate-name check wired back in before they can be edited
                    // or validated.
                    foreach (GlobalVarWorkSheet globalVarWorkSheet in _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
                    {
                        globalVarWorkSheet.AddressManager = _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.AddressManager;
                        globalVarWorkSheet.KeyWordManager_IsValidObjectName = _programmingProjectBase.ProgrammingProjectFunction.KeyWordManager.IsValidObjectName;
                        globalVarWorkSheet.CheckNameDuplicated = _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.CheckNameDuplicated;
                    }
                    // Program, FB and function POUs are collected so that each local variable
                    // worksheet gets the address manager and name validator. POUs without an
                    // interface or worksheet are skipped.
                    var pouManager = _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.PouManager;
                    List<POU> pouList = new List<POU>();
                    pouList.AddRange(pouManager.GetProgramPouList());
                    pouList.AddRange(pouManager.GetFbPouList());
                    pouList.AddRange(pouManager.GetFunctionPouList());
                    foreach (POU pou in pouList)
                    {
                        var varWorkSheet = pou?.PouInterface?.GetVarWorkSheet();
                        if (varWorkSheet != null)
                        {
                            varWorkSheet.AddressManager = _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.AddressManager;
                            varWorkSheet.KeyWordManager_IsValidObjectName = _programmingProjectBase.ProgrammingProjectFunction.KeyWordManager.IsValidObjectName;
                        }
                    }
                }
                {
                    // Runs whenever the method has not returned or thrown earlier, even if no
                    // .prog exists. A missing .diail sets IlCodeForUser to null.
                    LoadIlCodeForUser(fullPath, out List<string> ilCodeForUser);
                    ispCompilationFunction.IspCompilationManager.IlCodeForUser = ilCodeForUser;
                }
            }
            catch (Exception ex)
            {
                IoC.Get<IProjectExceptionManager>().AddException("Programming", ex);
            }
        }
        /// <summary>
        /// Extracts the password-protected .diail next to the project files and reads
        /// UndefinedForUser.CC line by line. The extracted file is then deleted. On failure the
        /// extracted file is deleted, the error is recorded, and the output stays null or partially
        /// filled.
        /// </summary>
        private void LoadIlCodeForUser(string fullPath, out List<string> ilCodeForUser)
        {
            var diailFileFullPath = Path.Combine(new string[] { fullPath + @".diail" });
            var tmpFolderPath = Path.GetDirectoryName(diailFileFullPath);
            ilCodeForUser = null;
            if (File.Exists(diailFileFullPath))
            {
                var unzipConfig = ZipService.CreateUnzipConfig();
                unzipConfig.ExtractLocation = tmpFolderPath;
                unzipConfig.SelectFile = diailFileFullPath;
                unzipConfig.ExtractExisting = ExtractExistingFileAction.OverwriteSilently;

                try
                {
                    ZipService.UnzipOnce(unzipConfig, "PRESAVE_ZIP_PASSWORD");
                    var tmpFile = Path.Combine(tmpFolderPath, "UndefinedForUser.CC");

                    ilCodeForUser = new List<string>();
                    using (var streamReader = new StreamReader(tmpFile))
                    {
                        while (!streamReader.EndOfStream)
                        {
                            var line = streamReader.ReadLine();
                            ilCodeForUser.Add(line);
                        }
                        streamReader.Close();
                    }
                    var fileInfo = new FileInfo(tmpFile);
                    if (fileInfo != null)
                        fileInfo.Delete();
                }
                catch (Exception ex)
                {
                    var fileInfo = new FileInfo(Path.Combine(tmpFolderPath, "UndefinedForUser.CC"));
                    if (fileInfo != null)
                        fileInfo.Delete();

                    IoC.Get<IProjectExceptionManager>().AddException("Programming", ex);
                }
            }
        }

        /// <summary>
        /// Gathers the product type and subseries, API, keyword, POU, library, address, toolbox and
        /// compare-command managers. It builds the instruction wizard with fixed options and the
        /// VFD comment mapping and parameter paths relative to the current directory, then hooks up
        /// the FB node layout provider.
        /// </summary>
        private void LoadInstructionWizardManager()
        {
            string productType = _programmingProjectBase.DeviceInfoObject.ProductType;
            string productSubseries = _programmingProjectBase.DeviceInfoObject.ProductSubseries;
            ApiLibraryManager apiLibraryManager = _programmingProjectBase.LibraryFunction.ApiLibraryManager;
            KeyWordManager keyWordManager = _programmingProjectBase.ProgrammingProjectFunction.KeyWordManager;
            PelreLin.DranoVel.Programming.Project.Type.PouManager pouManager = _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.PouManager;
            PelreLin.DranoVel.Programming.Project.Library.ProgrammingLibraryManager libraryManager = _programmingProjectBase.ProgrammingProjectFunction.ProgrammingProject.LibraryManager;
            PelreLin.DranoVel.Programming.Address.AddressManager addressManager = _programmingProjectBase.AddressFunction.AddressManager;
            string apiCommentMappingFilePath = @"Programming\Resource\VFD_Series\ApiCommentMapping_VFD.ini";
            string apiParamDirecotryPath = @"Programming\Resource\API_Info\API_Param\VFD";
            ProgrammingToolboxManager programmingToolboxManager = _programmingProjectBase.LibraryFunction.LibraryToolboxManager;
            CompareCommandManager compareCommandManager = _programmingProjectBase.LibraryFunction.CompareCommandManager;

            InstructionWizardManager = new InstructionWizardManager(
                            _programmingProjectBase.DeviceInfoObject,
                            productType,
                            productSubseries,
                            apiLibraryManager,
                            keyWordManager,
                            pouManager,
                            libraryManager,
                            addressManager,
                            apiCommentMappingFilePath,
                            apiParamDirecotryPath,
                            programmingToolboxManager,
                            compareCommandManager,
                            compareCommandManagerIsCreateAllSubInst: true,
                            onlyAddBaseInstruction: false,
                            addCCSplit: true,
                            enableModifyDisplayComment: false);
            // Subscribed through the property getter, so it reads back the wizard just stored on
            // _programmingProjectBase.
            InstructionWizardManager.OnGetFbNodeLayoutXml += GetFbNodeLayoutXml;
        }

        /// <summary>
        /// Returns null when no POU tree manager exists. Otherwise it returns that manager's FB
        /// node layout.
        /// </summary>
        private XElement GetFbNodeLayoutXml()
        {
            XElement xml = null;
            if (this._programmingProjectBase.ProgrammingProjectFunction.PouTreeNodeManager != null)
                xml = this._programmingProjectBase.ProgrammingProjectFunction.PouTreeNodeManager.GetFbNodeLayoutXml();

            return xml;
        }

        /// <summary>
        /// A missing .mt leaves the monitor tables unchanged. A file that fails to decrypt is
        /// recorded as a non-fatal error and nothing is loaded.
        /// </summary>
        private void LoadMonitorTable(string fullPath)
        {
            var file = fullPath + ".mt";

            if (File.Exists(file))
            {
                var monitorTableDoc = CryptionService.DecryptXml(file);
                if (monitorTableDoc == null)
                {
                    IoC.Get<IProjectExceptionManager>().AddException("Programming", new Exception("PositionPlanTable file error"), false);
                    return;
                }
                _programmingProjectBase.MonitorFunction.MonitorTableManager.LoadXml(monitorTableDoc.Root);
            }
        }

        /// <summary>
        /// Reads back the address edit data that SaveAddressFunction wrote under the same base
        /// path.
        /// </summary>
        private void LoadAddressFunction(string fullPath)
        {
            _programmingProjectBase.AddressFunction.AddressEditManager.LoadEditFile(fullPath);
        }
    }
}
