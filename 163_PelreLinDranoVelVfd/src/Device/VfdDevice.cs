using PelreLin.DranoVel.Auxiliary;
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD;
using PelreLin.DranoVel.Core;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.IO;
using PelreLin.DIAStudio.IO;
using PelreLin.DIAStudio.Vfd.Function.SystemErrInfo;
using PelreLin.DranoVel.IspProgramming.Device;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Motion.Universal;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.UpDownloadInfo;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.Compilation.Function.Resource;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Event;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Monitor;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function.TagConfiguration;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.Vfd.Function;
using PelreLin.DranoVel.Vfd.Function.Auxiliary;
using PelreLin.DranoVel.Vfd.Function.Communication;
using PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool;
using PelreLin.DranoVel.Vfd.Function.Communication.Spec;
using PelreLin.DranoVel.Vfd.Function.HWConfig;
using PelreLin.DranoVel.Vfd.Function.Keypad;
using PelreLin.DranoVel.Vfd.Function.Oscilloscope;
using PelreLin.DranoVel.Vfd.Function.Parameter;
using PelreLin.DranoVel.Vfd.Function.ParameterBackupRestore;
using PelreLin.DranoVel.Vfd.Function.Programming;
using PelreLin.DranoVel.Vfd.Function.Programming.Online;
using PelreLin.DranoVel.Vfd.Function.SystemErrInfo;
using PelreLin.DranoVel.Vfd.Function.Security;
using PelreLin.DranoVel.Vfd.GUI;
using PelreLin.DranoVel.Vfd.Product;
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using IoC = Caliburn.Micro.IoC;
using File_Service = PelreLin.DranoVel.IO.File;

namespace PelreLin.DranoVel.Vfd.Device
{
    public class VfdDevice : DeviceBase, IController, IProgrammingDevice, ICombinePlcDevice, IECamDevice, IDevice, IDeviceFeatureToggle, IFindReplace, IBatchReplaceRegister
    {
        #region Variable

        /// <summary>
        /// Shared programming project state. The Manager properties below read straight through to
        /// it, and the same instance is handed to VfdProgramming, VfdAuxiliaryManager and, through
        /// its DeviceInfoObject, to VfdSecurityManager. All of them therefore see one
        /// DeviceInfoObject, one monitor adaptor and one project function.
        /// </summary>
        protected ProgrammingProjectBase programmingProjectBase = new ProgrammingProjectBase();
        /// <summary>
        /// Tools listed here are drawn under the PLC-function branch by AppendPlcFunctionNodeWith.
        /// The Programming, security, auxiliary and PLC system-info setters add to it, and
        /// ConfigureTreeNodes reads it only when HasPlcFunction is true.
        /// </summary>
        protected Dictionary<string, IToolNode> plcToolList = new Dictionary<string, IToolNode>();

        /// <summary>
        /// Name of the system-wide named mutex taken by Save(fold, filename). Because the mutex is
        /// named, saves of any VfdDevice in any process on the machine wait on the same lock.
        /// </summary>
        private static readonly string mutextName = "VfdDevice";
        /// <summary>
        /// Tools drawn under the drive-function branch by AppendVfdFunctionNodeWith, keyed by the
        /// same strings used in FunctionNode. The oscilloscope and communication test tool are
        /// stored here too, but they are placed under the commission node instead.
        /// </summary>
        private Dictionary<string, IToolNode> vfdToolList = new Dictionary<string, IToolNode>();
        /// <summary>
        /// Outcome of the last PlcOnline call, which callers read through DeviceNotCompileEnum to
        /// decide what to do next. PlcOnline resets it to AddressesContinuous on entry.
        /// </summary>
        private PelreLin.DranoVel.Programming.Function.DeviceNotCompileEnum deviceNotCompileEnum;
        /// <summary>
        /// Cached download tree, built lazily by the DownloadItem getter. InitialUpDownload clears
        /// it, so the next read rebuilds it from the current tools.
        /// </summary>
        private DownloadItem deviceDownloadItem;
        private UploadItem deviceUploadItem;
        /// <summary>
        /// Set on the first Dispose call, so the finalizer or a second explicit call returns at
        /// once.
        /// </summary>
        private bool _isDisposed = false;
        /// <summary>
        /// Background thread that runs StartOnline while Online mode is active. Dispose and
        /// Communication_UnpredictedFailOccurred abort it.
        /// </summary>
        private Thread monitorThread;
        /// <summary>
        /// Set by StartDownloadToDevice and consumed once by
        /// ParameterSetting_OnDownloadToDeviceFinished, which then starts the programming download.
        /// StopDownloadToDevice clears it, so a cancelled transfer does not chain.
        /// </summary>
        private bool downloadPrograommingAfterParameterSetting = false;
        /// <summary>
        /// Upload counterpart of the flag above. It is set by StartUploadFromDevice, cleared by
        /// StopUploadFromDevice and consumed once by ParameterSetting_OnUploadFromDeviceFinished.
        /// </summary>
        private bool uploadProgrammingAfterPrarmeterSetting = false;
        #endregion Variable

        #region Public Part

        #region ProgrammingIndepedentCommonProperty

        #region OnlineData 相關

        /// <summary>
        /// Result of the last PlcOnline run. For example, choosing AutoCompileAndDownload for a
        /// project that was never compiled leaves NoProjectAndNotCompiled here.
        /// </summary>
        public PelreLin.DranoVel.Programming.Function.DeviceNotCompileEnum DeviceNotCompileEnum
        {
            get { return deviceNotCompileEnum; }
        }

        /// <summary>
        /// Raised from Compiler_CompileSucess, with null event args, each time the compilation
        /// function reports success.
        /// </summary>
        public virtual event EventHandler IsCompiledSuccess;

        /// <summary>
        /// Raised once per Compile() call, when the compilation manager reports that compiling
        /// finished; see CompileFinished.
        /// </summary>
        public virtual event Action CompileFinish;

        /// <summary>
        /// Same value as HasPlcFunction, which is derived from the drive's series code on every
        /// read.
        /// </summary>
        public bool IsActiveControllerFucntion
        {
            get { return HasPlcFunction; }
        }

        /// <summary>
        /// Read straight from the monitor adaptor of the shared DeviceInfoObject.
        /// MonitorAdaptor_PropertyChanged forwards AvgScanTime changes as a device data change, so
        /// listeners can re-read this property.
        /// </summary>
        public string AvgScanTime
        {
            get { return programmingProjectBase.DeviceInfoObject.MonitorAdaptor.AvgScanTime; }
        }

        public ushort ErrInfor
        {
            get { return programmingProjectBase.DeviceInfoObject.MonitorAdaptor.ErrInfo; }
        }

        #endregion OnlineData 相關

        #region Base

        /// <summary>
        /// Product type text from the description file the drive was created with. DDF is null with
        /// the parameterless constructor and after Dispose, so reading this property then throws.
        /// </summary>
        public string ProductType
        {
            get { return DDF.Product.ProdType; }
        }

        #endregion Base

        #region Manager

        /// <summary>
        /// Pass-through accessors: each returns the matching member of programmingProjectBase
        /// without a null guard, so it reflects whatever that shared object currently holds.
        /// </summary>
        public DeviceInfoObject DeviceInfoObject
        {
            get { return programmingProjectBase.DeviceInfoObject; }
        }

        public LibraryFunction LibraryFunction
        {
            get { return programmingProjectBase.LibraryFunction; }
        }

        public MonitorFunction MonitorFunction
        {
            get { return programmingProjectBase.MonitorFunction; }
        }

        public ProgrammingProjectFunction ProgrammingProjectFunction
        {
            get { return programmingProjectBase.ProgrammingProjectFunction; }
        }

        public AddressFunction AddressFunction
        {
            get { return programmingProjectBase.AddressFunction; }
        }

        #endregion Manager

        #region Function

        /// <summary>
        /// Yields an empty sequence rather than null when the drive has no programming node, as for
        /// series without a PLC function, or when that node has no compilation function.
        /// </summary>
        public IEnumerable<ProgResourceItem> ProgResourceList
        {
            get { return Programming?.IspCompilationFunction == null ? Enumerable.Empty<ProgResourceItem>() : Programming.IspCompilationFunction.ProgResourceFunction.ProgResourceList; }
        }

        /// <summary>
        /// Returns the fixed string "2", which GenerateSymbolConfigFile passes to the tag
        /// configuration generator as this device's type index.
        /// </summary>
        public string GetTagDeviceTypeIdx()
        {
            return 2.ToString();
        }

        /// <summary>
        /// Writes the tag configuration file for the programming project to filePath + "\" + (ID or
        /// Name) + "." + extFileName. For example, filePath "Tags", Name "Drive1" and extFileName
        /// "csv" give Tags\Drive1.csv. Whichever file name is used, the generator always receives
        /// Name as the device name.
        /// </summary>
        public void GenerateSymbolConfigFile(string filePath, string projectName, string extFileName, bool saveFileNameAsID = false)
        {
            var tagConfigGenerator = new TagConfigurationGenerator(ProgrammingProjectFunction.ProgrammingProject, new IspVarTypeSizer(ProgrammingProjectFunction.ProgrammingProject));
            string currentPath = "";
            if (saveFileNameAsID)
            {
                currentPath = filePath + "\\" + ID + "." + extFileName;
            }//ISP-9784 RE-AOI parameter tag name表示device name。 只有AOI menu必須用ID去表示
            else
            {
                currentPath = filePath + "\\" + Name + "." + extFileName;
            }//為了和modbus表示一致 其它還是用modbus名字。 若用ID有些程式會出問題。

            tagConfigGenerator.GenerateTagConfigurationFile(Name, projectName, currentPath, false, GetTagDeviceTypeIdx());
        }

        /// <summary>
        /// These three imports hand straight off to the programming node, so they throw when the
        /// series has no PLC function and Programming is null.
        /// </summary>
        public void ImportToProjectTree(XDocument doc, IEnumerable<Node> importList)
        {
            Programming.ImportToProjectTree(doc, importList);
        }

        public void ImportCsvToProjectTree(string filePath, IEnumerable<Node> importList)
        {
            Programming.ImportCsvToProjectTree(filePath, importList);
        }

        public void ImportIspToProjectTree(XDocument doc, IEnumerable<Node> importList)
        {
            Programming.ImportIspToProjectTree(doc, importList);
        }

        /// <summary>
        /// False, not an exception, when there is no programming node or no compilation function.
        /// </summary>
        public bool IsCompiling
        {
            get { return Programming?.IspCompilationFunction == null ? false : Programming.IspCompilationFunction.IspCompilationManager.IsCompiling; }
        }

        public bool IsChecking
        {
            get;
        }

        public bool IsStoppingCompileCheck
        {
            get;
        }

        #endregion Function

        #region DeviceStatus

        #region Properties

        /// <summary>
        /// These status flags all return false when ProgrammingProjectFunction is null. IsRun and
        /// IsStop are therefore not exact opposites: both read false in that case.
        /// </summary>
        public bool IsOnline
        {
            get { return ProgrammingProjectFunction != null && ProgrammingProjectFunction.DeviceInfoObject.IsOnline; }
        }

        public bool IsRun
        {
            get { return ProgrammingProjectFunction != null && ProgrammingProjectFunction.DeviceInfoObject.IsRun; }
        }

        public bool IsStop
        {
            get { return ProgrammingProjectFunction != null && !ProgrammingProjectFunction.DeviceInfoObject.IsRun; }
        }

        public bool IsDebugMode
        {
            get { return ProgrammingProjectFunction != null && ProgrammingProjectFunction.DeviceInfoObject.IsDebugMode; }
        }

        public bool IsOnlineEditMode
        {
            get { return ProgrammingProjectFunction != null && ProgrammingProjectFunction.DeviceInfoObject.IsOnlineEditMode; }
        }

        /// <summary>
        /// Asks the compilation manager of the programming node. The result is false when the drive
        /// has no programming node at all.
        /// </summary>
        public bool IsCompiled
        {
            get { return Programming != null && Programming.IspCompilationFunction.IspCompilationManager.IsCompiled; }
        }

        /// <summary>
        /// Compilation is allowed when the project is editable or, if it is locked, while online
        /// edit mode is active. The result is false when DeviceInfoObject is null.
        /// </summary>
        public bool CanCompile
        {
            get { return programmingProjectBase.DeviceInfoObject != null && (!programmingProjectBase.DeviceInfoObject.CanNotEdit || programmingProjectBase.DeviceInfoObject.IsOnlineEditMode); }
        }

        /// <summary>
        /// Only the MX300_C series does per-module parameter setting inside the hardware
        /// configuration. This flag picks the parameter-setting tool type in InitialDevice and
        /// changes which tools take part in XML, upload and download.
        /// </summary>
        public bool CanDoModuleSettingInHWConfig
        {
            get
            {
                if (seriesIdCode == VfdSeriesIdCode.MX300_C)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion Properties

        #region Actions

        /// <summary>
        /// Clears the cached variable addresses and lets the active editor document run its
        /// pre-compile handler through IPreCheck before compiling. The finish handler is attached
        /// just before the start and detaches itself, so CompileFinish fires once per call.
        /// </summary>
        public void Compile()
        {
            ProgrammingProjectFunction?.VarAddressManager?.CleanVarAddrCache();

            (UIFrameworkManager.LayoutManager.CurrentDocument as IPreCheck)?.PreCompileHandler();

            Programming.IspCompilationFunction.IspCompilationManager.IsCompileFinish += CompileFinished;
            Programming.IspCompilationFunction.Compile();
        }

        /// <summary>
        /// One-shot handler. Unsubscribing first keeps repeated Compile() calls from stacking
        /// handlers and raising CompileFinish several times for one compile.
        /// </summary>
        private void CompileFinished()
        {
            Programming.IspCompilationFunction.IspCompilationManager.IsCompileFinish -= CompileFinished;
            CompileFinish?.Invoke();
        }

        /// <summary>
        /// Returns null, not an empty list, when any link of the programming chain is missing.
        /// </summary>
        public virtual List<string> GetILCodeForUser()
        {
            return Programming?.IspCompilationFunction?.IspCompilationManager?.IlCodeForUser;
        }

        /// <summary>
        /// Rebuilds the library toolbox. Both tabs are emptied and their double-click handlers
        /// dropped; then libraries that cannot be uninstalled go to the SyvoNia tab and enabled
        /// removable ones go to the user-defined tab, while disabled removable libraries are left
        /// out. Returns false when the tab manager is missing, and also when no library is
        /// installed, in which case the tabs are left empty. Otherwise it registers the tab with
        /// the library node manager and returns true.
        /// </summary>
        public bool UpdateLibraryToolBox()
        {
            if (LibraryFunction == null || LibraryFunction.ProgrammingLibraryManager == null || LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem == null)
                return false;

            LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.RemoveAllNode();
            LibraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.RemoveAllNode();
            LibraryFunction.ProgrammingLibraryManager.SyvoNiaTabItem.OnLibraryItemDoubleClickEvent = null;
            LibraryFunction.ProgrammingLibraryManager.UserDefinedLibraryTabItem.OnLibraryItemDoubleClickEvent = null;

            if (LibraryFunction.LibraryManager != null)
            {
                if (LibraryFunction.LibraryManager.Libraries.Count == 0)
                    return false;

                foreach (ILibraryObject lib in LibraryFunction.LibraryManager.Libraries)
                {
                    if (lib.CanNotUninstall)
                        LibraryFunction.ProgrammingLibraryManager.AddSyvoNia((lib as ProgrammingLibrary).Project, lib);
                    else if ((lib as ProgrammingLibrary).IsEnabled)
                        LibraryFunction.ProgrammingLibraryManager.AddUserDefinedLibrary((lib as ProgrammingLibrary).Project, lib);
                }
            }

            // The library node manager comes from the IoC container. The tab is registered against
            // this device's DeviceInfoObject taken from the shared programming project.
            var libraryNodeManager = IoC.Get<ILibraryNodeManager>();
            libraryNodeManager?.AddLibraryTabItem(LibraryFunction.ProgrammingLibraryManager, programmingProjectBase.ProgrammingProjectFunction.DeviceInfoObject);

            libraryNodeManager.IsEnable = true;

            return true;
        }

        /// <summary>
        /// Delegates to the library view manager, handing it the library manager of the programming
        /// node along with the selection arguments unchanged.
        /// </summary>
        public bool UpdateSelectLibrary(string Company, string Title, string Version, string Series, string FileName, bool? IsEnableChanged, bool InstallLib = false)
        {
            return ProgrammingProjectFunction.LibraryViewManager.UpdateSelectLibrary(Company, Title, Version, Series, FileName, Programming.LibraryManager, IsEnableChanged, InstallLib);
        }

        /// <summary>
        /// Runs the compilation check without compiling. Like Compile, it first lets the active
        /// document run its pre-compile handler through IPreCheck.
        /// </summary>
        public void Check()
        {
            (UIFrameworkManager.LayoutManager.CurrentDocument as IPreCheck)?.PreCompileHandler();
            Programming.IspCompilationFunction.Check();
        }

        public void StopCompileCheck()
        {
        }

        /// <summary>
        /// Asks the user to confirm with a localized prompt built from the device name, then sends
        /// the run command through the communication process manager. Cancel sends nothing.
        /// </summary>
        public void Run()
        {
            if (MessageBoxService.Show(Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_MENU_RUN") + "?", UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                vfdResource.Communication.ProcessManager.ExeControllerRun();
            }
        }

        /// <summary>
        /// Implementation of Plc stop
        /// </summary>
        public void Stop()
        {
            // Same confirm-then-send flow as Run, but the prompt is the device name followed by a
            // fixed English "stop?".
            if (MessageBoxService.Show(Name + " stop?", UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                vfdResource.Communication.ProcessManager.ExeControllerStop();
            }
        }

        /// <summary>
        /// Implementation of Plc shut down
        /// </summary>
        public void Shutdown()
        {
        }

        /// <summary>
        /// Implementation of Plc restart
        /// </summary>
        public void Restart()
        {
        }

        /// <summary>
        /// Hands the continuation to the compilation function. Unlike Compile(), it neither clears
        /// the address cache nor runs the document pre-check.
        /// </summary>
        public void Compile(Action continueWith)
        {
            Programming.IspCompilationFunction.Compile(continueWith);
        }

        /// <summary>
        /// Shows the loading overlay around a synchronous whole-project compile, after the same
        /// document pre-check as Compile().
        /// </summary>
        public void ProjectCompile()
        {
            UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading"));

            (UIFrameworkManager.LayoutManager.CurrentDocument as IPreCheck)?.PreCompileHandler();
            Programming.IspCompilationFunction.ProjectCompile();

            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
        }

        #endregion Actions

        #endregion DeviceStatus

        #endregion ProgrammingIndepedentCommonProperty

        #region DeviceEvent

        /// <summary>
        /// Keeps the shared DeviceInfoObject in step with this device when the base reports a Name
        /// or ID change; other messages are ignored. It is hooked in InitialDevice only for series
        /// with a PLC function.
        /// </summary>
        private void DeviceDataChanged(object Device, DeviceEventArgs args)
        {
            if (args.Message == "Name")
            {
                programmingProjectBase.ProgrammingProjectFunction.DeviceInfoObject.Name = this.Name;
            }
            else if (args.Message == "ID")
            {
                programmingProjectBase.ProgrammingProjectFunction.DeviceInfoObject.ID = this.ID;
            }
        }

        /// <summary>
        /// Asks the drive for its controller information and waits up to 5000 ms for the reply
        /// event or a timeout event. The reply passes when its CPU module number equals the DDF
        /// serial number read as hex (e.g. "1A2B" gives 6699) or one of three fixed numbers;
        /// plcHasId then reports whether the drive's PLC ID lock byte is 1. A missing reply, a
        /// non-success status or a type mismatch shows an error and returns false.
        /// </summary>
        private bool CheckDeviceIsTheSame(out bool plcHasId)
        {
            bool trigger = false;
            bool errorTimeout = false;
            bool result = false;
            bool plcIdlock = false;

            // Raised by the process manager. trigger is set first, so the wait below ends as soon
            // as any reply arrives, even one whose status is not Success.
            var infoDelegate = new Action<DeviceInfomation, string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus>((info, str, status) =>
            {
                trigger = true;
                if (status == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success)
                {
                    if (info.CPUModuleNo == Convert.ToUInt16(DDF.Product.SerialNumber, 16) || info.CPUModuleNo == 12368 || info.CPUModuleNo == 12369 || info.CPUModuleNo == 12371)
                    {
                        plcIdlock = info.PLCIDLock == 1;
                        result = true;
                    }
                    else
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_DEVICE_TYPE_NOT_CONSISTENT"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                        result = false;
                    }
                }
                else
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_CommunicationFail"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                    result = false;
                }
            });

            var errorDelegate = new Action<string, CommErrorInformation>((errorMsg, errorInfo) =>
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_CommunicationFail"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                errorTimeout = true;
                result = false;
            });

            try
            {
                vfdResource.Communication.ProcessManager.OnFinishGetControllerInformation += infoDelegate;
                vfdResource.Communication.ProcessManager.OnTimeOutEvent += errorDelegate;
                if (CheckAndKeepConnected())
                {
                    vfdResource.Communication.ProcessManager.ExeControllerInformation();
                    // The wait condition covers both the reply and the timeout event. If neither
                    // comes within 5 s, trigger stays false and the check after the finally block
                    // reports a communication failure.
                    SpinWait.SpinUntil(() => trigger || errorTimeout, 5000);//sleep 5s, if process does not exit, go on
                }
            }
            finally
            {
                // The handlers are removed in finally, so a reply that arrives after the wait can
                // no longer change these locals or show a message.
                vfdResource.Communication.ProcessManager.OnFinishGetControllerInformation -= infoDelegate;
                vfdResource.Communication.ProcessManager.OnTimeOutEvent -= errorDelegate;
            }

            if (!trigger)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_CommunicationFail"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                result = false;
            }
            plcHasId = plcIdlock;
            return result;
        }

        /// <summary>
        /// Matches the project's program ID against the drive. With a drive ID lock, the project
        /// must have a program ID and the drive must confirm it within 5 s; without a lock, the
        /// project must have none. A lock with no project ID, or a project ID with no lock, fails
        /// with its own message, while both absent passes without any communication. A failed or
        /// timed-out comparison shows the inconsistency message.
        /// </summary>
        private bool CheckPlcIdConsistent(bool plcHasId)
        {
            bool trigger = false;

            bool result = false;
            var compareDelegate = new Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus>((str, status) =>
            {
                trigger = true;
                if (status == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success)
                    result = true;
                else
                    result = false;
            });

            if (plcHasId)
            {
                if (!VfdSecurityManager.SecurityData.HasProgramId)
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
                else
                {
                    try
                    {
                        vfdResource.Communication.ProcessManager.OnFinishPLCIDCompareEvent += compareDelegate;
                        if (CheckAndKeepConnected())
                        {
                            vfdResource.Communication.ProcessManager.ExeControllerIDComparison(VfdSecurityManager.SecurityData.ProgramId);
                            SpinWait.SpinUntil(() => trigger, 5000);//sleep 5s, if process does not exit, go on
                        }
                    }
                    finally
                    {
                        vfdResource.Communication.ProcessManager.OnFinishPLCIDCompareEvent -= compareDelegate;
                    }
                    if (!trigger)
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_CommunicationFail"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                }
            }
            else
            {
                if (VfdSecurityManager.SecurityData.HasProgramId)
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_I_CONTROLLER_NO_PLC_ID"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            if (!result)
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);

            return result;
        }

        /// <summary>
        /// Sends the checksum of the compiled executable code to the drive and waits up to 5 s. A
        /// Success status means the drive holds the same code. On timeout a message is shown and
        /// false is returned, because result keeps its initial value.
        /// </summary>
        private bool CheckCodeIsTheSame()
        {
            bool result = false;
            bool trigger = false;
            var handler = new Action<List<string>, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus>((l, s) =>
            {
                result = s == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success;
                trigger = true;
            });

            vfdResource.Communication.ProcessManager.OnFinishCompareChecksumEvent += handler;
            vfdResource.Communication.ProcessManager.ExeControllerCompareCheckSum(Programming.IspCompilationFunction.IspCompilationManager.GetExeCodeDvpCheckSum());
            SpinWait.SpinUntil(() => trigger, 5000);//sleep 5s, if process does not exit, go on
            vfdResource.Communication.ProcessManager.OnFinishCompareChecksumEvent -= handler;
            if (!trigger)
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL"), UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), string.Empty, MessageBoxButton.OK);

            return result;
        }

        /// <summary>
        /// Shows the pre-check results in a modal window and records the user's choice in
        /// vfdOnlineChecker.SelectAction. ShowDialog blocks, so PlcOnline reads the choice right
        /// after this method returns.
        /// </summary>
        private void PopupOnlineCheckrView(VfdOnlineChecker vfdOnlineChecker)
        {
            var vfdOnlineCheckerView = new VfdOnlineCheckerView();

            var popupView = new PopupWindowView
            {
                Title = IoC.Get<ILanguageManager>().GetString("BOP_ONLINE_MODE") + "-" + IoC.Get<ILanguageManager>().GetString("HWC_PRECHECK"),
                CustomContent = vfdOnlineCheckerView,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowIcon = false,
            };
            VfdOnLineCheckerViewModel viewModel = new VfdOnLineCheckerViewModel(vfdOnlineChecker);
            viewModel.UpdateErrorList(vfdOnlineChecker.GetErrorMessageList());
            vfdOnlineCheckerView.DataContext = viewModel;

            // select ok
            viewModel.Confirmed += RadioEnum =>
            {
                // The lambda's own argument is ignored; the choice is read from the view model's
                // RadioEnum instead.
                vfdOnlineChecker.SelectAction = viewModel.RadioEnum;
                popupView.Close();
            };

            // keydown
            popupView.KeyDown += (s, args) => viewModel.OnKeyDown(args);

            // select cancel
            viewModel.Cancel += (s, e) =>
            {
                vfdOnlineChecker.SelectAction = VfdOnlineChecker.ONLINE_CHECK_ACTION_RESULT.None;
                popupView.Close();
            };
            // Covers closing the window without OK or Cancel. If nothing was chosen, the action
            // falls back to None, and PlcOnline then leaves the device offline.
            popupView.Closed += (s, e) =>
            {
                if (!viewModel.IsUserSelectedAnyItem)
                    vfdOnlineChecker.SelectAction = VfdOnlineChecker.ONLINE_CHECK_ACTION_RESULT.None;
            };
            popupView.ShowDialog();
        }

        /// <summary>
        /// Runs on the UI dispatcher and waits for it, so the glyph is already green before
        /// PlcOnline changes the online flags.
        /// </summary>
        private void ChangeToOnlineIcon()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                string iconSource = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Green_16x16.png";
                BitmapImage iconBmp = string.IsNullOrEmpty(iconSource) ? null : new BitmapImage(new Uri(iconSource));
                ITreeNodeItem deviceTreeNode = base.DeviceTreeNode;
                if (deviceTreeNode != null)
                {
                    deviceTreeNode.Glyph = (ImageSource)iconBmp;
                }
            });
        }

        private void SetToMonitorable()
        {
            DeviceInfoObject.IsMonitorable = true;
        }

        /// <summary>
        /// Monitorable and online are separate flags. PlcOnline's GoOnLine path can set online
        /// without monitorable when the code or cam checks failed.
        /// </summary>
        private void SetToOnline()
        {
            PlcIsOnline = true;
            DeviceInfoObject.IsOnline = true;
        }

        private bool IsCommgrConnected()
        {
            if (vfdResource.Communication.ProcessManager != null && vfdResource.Communication.ProcessManager.VerifyCommgrCommunication() == VerifyCommgrResultType.VERIFY_COMM_OK)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears all three PLC-side flags. The icon is handled separately by ChangeToOfflineIcon.
        /// </summary>
        private void SetToOffline()
        {
            PlcIsOnline = false;
            DeviceInfoObject.IsMonitorable = false;
            DeviceInfoObject.IsOnline = false;
        }

        /// <summary>
        /// The icon reverts only when neither Online monitoring (IsOnLine) nor PLC online is
        /// active, since both modes show the same green lamp. The update is queued to the
        /// dispatcher without waiting.
        /// </summary>
        private void ChangeToOfflineIcon()
        {
            if (!IsOnLine && !PlcIsOnline)
            {
                var iconSource = GetDeviceOfflineIconPath();
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var iconBmp = string.IsNullOrEmpty(iconSource) ? null : new BitmapImage(new Uri(iconSource));
                    DeviceTreeNode.Glyph = (ImageSource)iconBmp;
                }));
            }
        }

        /// <summary>
        /// CommgrMonitorAdapter，當PLC device工作狀態改變時，會通知Device相關的工作狀態
        /// </summary>
        private void MonitorAdaptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Translates monitor adaptor property names into this device's PLC status properties;
            // names not listed are ignored. A ControllerState other than Stop or Run leaves
            // PlcDeviceStatus unchanged, and each setter raises its change event only when the
            // value differs.
            var mAdap = sender as MonitorAdaptor;

            if (e.PropertyName.Equals("ControllerState"))
            {
                if (mAdap.ControllerState == ControllerState.Stop)
                    this.PlcDeviceStatus = DeviceStatus.STOP;
                else if (mAdap.ControllerState == ControllerState.Run)
                    this.PlcDeviceStatus = DeviceStatus.RUN;
            }
            else if (e.PropertyName.Equals("EtherNetIPMSStatus"))
            {
                this.EIPMSLedStatus = (EIPMSLedStatus)Enum.ToObject(typeof(EIPMSLedStatus), Convert.ToByte(mAdap.EtherNetIPMSStatus));
            }
            else if (e.PropertyName.Equals("EtherNetIPNSStatus"))
            {
                this.EIPNSLedStatus = (EIPNSLedStatus)Enum.ToObject(typeof(EIPNSLedStatus), Convert.ToByte(mAdap.EtherNetIPNSStatus));
            }
            else if (e.PropertyName.Equals("HasError"))
            {
                this.PlcHasDeviceError = mAdap.HasError;
            }
            else if (e.PropertyName.Equals("HasWarning"))
            {
                this.PlcHasDeviceWarning = mAdap.HasWarning;
            }
            else if (e.PropertyName.Equals("AvgScanTime"))
            {
                OnDataChanged("AvgScanTime", SourceId.Device);
            }
        }


        /// <summary>
        /// Serial and other non-Ethernet links pass without any check. An Ethernet link passes only
        /// when CheckEthernetConnected confirms it.
        /// </summary>
        private bool CheckAndKeepConnected()
        {
            if (vfdResource.Communication.IsEthernetInterface && vfdResource.Communication.CheckEthernetConnected())
                return true;
            else if (!vfdResource.Communication.IsEthernetInterface)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Backing fields for the PLC status properties below. Each setter raises a device data
        /// change only when the value actually changes, so repeated monitor updates carrying the
        /// same value stay quiet.
        /// </summary>
        private DeviceStatus plcDeviceStatus;

        public DeviceStatus PlcDeviceStatus
        {//透過VFD Device 的PlcDeviceStatus來表述當前Device的工作狀態
            get { return this.plcDeviceStatus; }
            protected set { if (this.plcDeviceStatus != value) { this.plcDeviceStatus = value; OnDataChanged("PlcDeviceStatus", SourceId.Device); } }
        }

        private bool plcIsOnline;

        /// <summary>
        /// 表示當期控制器線上狀態(與外部通訊方式連結為Online狀態)
        /// </summary>
        public bool PlcIsOnline
        {
            get { return this.plcIsOnline; }
            protected set { if (this.plcIsOnline != value) { this.plcIsOnline = value; OnDataChanged("PlcIsOnline", SourceId.Device); } }
        }

        private bool plcHasDeviceError;

        public bool PlcHasDeviceError
        {
            get { return this.plcHasDeviceError; }
            protected set { if (this.plcHasDeviceError != value) { this.plcHasDeviceError = value; OnDataChanged("PlcHasDeviceError", SourceId.Device); } }
        }

        private bool plcHasDeviceWarning;

        public bool PlcHasDeviceWarning
        {
            get { return this.plcHasDeviceWarning; }
            protected set { if (this.plcHasDeviceWarning != value) { this.plcHasDeviceWarning = value; OnDataChanged("PlcHasDeviceWarning", SourceId.Device); } }
        }

        /// <summary>
        /// Evaluated on every read rather than cached, so it follows the current series code.
        /// </summary>
        public bool HasPlcFunction
        {
            get { return HasPlcFunctionNode(); }
        }

        /// <summary>
        /// check series id to determine the vfd series is add PlcFunction Node
        /// </summary>
        /// <returns></returns>
        public bool HasPlcFunctionNode()
        {
            // Twelve series codes carry the PLC function. The check reads the virtual
            // DeviceSeriesIdCode on each call, so a subclass that overrides it changes the answer,
            // and a device whose code is still NULL reports false.
            bool result = false;

            if (this.DeviceSeriesIdCode == VfdSeriesIdCode.C2000 ||
                this.DeviceSeriesIdCode == VfdSeriesIdCode.C2000_HS ||
                this.DeviceSeriesIdCode == VfdSeriesIdCode.CFP2000 ||
                this.DeviceSeriesIdCode == VfdSeriesIdCode.CH2000 ||
                this.DeviceSeriesIdCode == VfdSeriesIdCode.CP2000 ||
                this.DeviceSeriesIdCode == VfdSeriesIdCode.MPD ||
                this.DeviceSeriesIdCode == VfdSeriesIdCode.MH300 ||
                this.DeviceSeriesIdCode == VfdSeriesIdCode.MH300_HS ||
                this.DeviceSeriesIdCode == VfdSeriesIdCode.MS300 ||
                this.DeviceSeriesIdCode == VfdSeriesIdCode.MS300_HS ||
                this.DeviceSeriesIdCode == VfdSeriesIdCode.VH3000 ||
                this.DeviceSeriesIdCode == VfdSeriesIdCode.VP3000
                )
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Runs the go-online checks in order: link connected, same device type, program ID, then
        /// compiled code against the drive. If every check item passes, FB instances are generated
        /// when none exist and the device goes online and monitorable at once. Otherwise the user
        /// picks an action, and deviceNotCompileEnum tells the caller the outcome:
        /// AutoCompileAndDownload stays offline with NoProjectAndNotCompiled or NoModifyProject,
        /// GoOnLine goes online (monitorable only if the code and cam checks passed), and None
        /// stays offline.
        /// </summary>
        public void PlcOnline()
        {
            var vfdOnlineChecker = new VfdOnlineChecker();
            // Default outcome. It is also the result when the user cancels the checker window.
            deviceNotCompileEnum = PelreLin.DranoVel.Programming.Function.DeviceNotCompileEnum.AddressesContinuous;

            if (this.Communication.IsConnected)
            {

                if (CheckDeviceIsTheSame(out bool plcHasId))
                {

                    //Check PLC ID
                    if (CheckPlcIdConsistent(plcHasId))
                    {
                        //Only when finish download, then can set device online, make displaying electric circuit
                        if (IsCompiled)
                        {
                            // Without a program POU in any task there is no code to compare, so
                            // the programming check passes without asking the drive for its
                            // checksum.
                            if (ProgrammingProjectFunction?.ProgrammingProject?.TaskManager?.HasProgramPouInTask() == true)
                            {
                                if (CheckCodeIsTheSame())
                                {
                                    vfdOnlineChecker.deviceIsOnlineCheckPass_Programing = true;
                                }
                            }
                            else
                            {
                                vfdOnlineChecker.deviceIsOnlineCheckPass_Programing = true;
                            }
                        }
                        else
                        {
                            vfdOnlineChecker.deviceIsNotCompile_Programing = true;
                        }
                    }

                    // PLC Project and HMI Project Compare
                    vfdOnlineChecker.deviceIsInconsistentProgramData_Programing = true;

                    // Checked whatever the programming results above were, and stored for the
                    // checker window and the GoOnLine branch.
                    vfdOnlineChecker.IsECamDataSynchronized = IsECamDataSynchronized(ECamService);

                }
                else
                {
                    // A device mismatch or a missing reply has already shown its own message
                    // inside CheckDeviceIsTheSame, so only a log line is written here before
                    // returning offline.
                    HWMsg.WriteToLog("VFD online CheckDeviceIsTheSame() fail.", null);
                    return;
                }
            }
            else
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // checker all items pass,没有检查工程是否修改--把关未编译状态。
            if (vfdOnlineChecker.IsCheckItemAllPass())
            {
                // FB instances are generated only when the list is empty or unavailable, so an
                // existing instance list is reused as it is.
                if ((ProgrammingProjectFunction?.ProgrammingProject?.FbInstanceManager?.FbInstanceList?.Any()) != true)
                    ProgrammingProjectFunction?.ProgrammingProject?.FbInstanceManager?.GenerateFbInstances();  //check IspVariableType

                ChangeToOnlineIcon();
                this.SetToMonitorable();
                this.SetToOnline();
                return;
            }

            // popup checker view, waiting user select action
            PopupOnlineCheckrView(vfdOnlineChecker);

            switch (vfdOnlineChecker.SelectAction)
            {
                case VfdOnlineChecker.ONLINE_CHECK_ACTION_RESULT.AutoCompileAndDownload:
                    {
                        // A project that was never compiled is reported as
                        // NoProjectAndNotCompiled, and any other project as NoModifyProject.
                        // Either way, nothing goes online in this method.
                        if (vfdOnlineChecker.deviceIsNotCompile_Programing)
                        {
                            deviceNotCompileEnum = PelreLin.DranoVel.Programming.Function.DeviceNotCompileEnum.NoProjectAndNotCompiled;
                            return;
                        }
                        else
                        {
                            deviceNotCompileEnum = PelreLin.DranoVel.Programming.Function.DeviceNotCompileEnum.NoModifyProject;
                        }
                        break;
                    }
                case VfdOnlineChecker.ONLINE_CHECK_ACTION_RESULT.GoOnLine:
                    {
                        deviceNotCompileEnum = PelreLin.DranoVel.Programming.Function.DeviceNotCompileEnum.NoDownloadProject;
                        ChangeToOnlineIcon();
                        // When the code or cam data differ, the device is marked online but not
                        // monitorable.
                        if (vfdOnlineChecker.deviceIsOnlineCheckPass_Programing && vfdOnlineChecker.IsECamDataSynchronized)
                        {
                            SetToMonitorable();
                        }
                        SetToOnline();
                        break;
                    }
                case VfdOnlineChecker.ONLINE_CHECK_ACTION_RESULT.None:
                    {
                        deviceNotCompileEnum = PelreLin.DranoVel.Programming.Function.DeviceNotCompileEnum.AddressesContinuous;
                        break;
                    }
            }
        }

        /// <summary>
        /// Clears the PLC flags first, so ChangeToOfflineIcon sees PlcIsOnline as false and
        /// restores the offline icon unless Online monitoring is still running. It is also passed
        /// to VfdProgramming as its offline callback.
        /// </summary>
        public void PlcOffline()
        {
            SetToOffline();
            ChangeToOfflineIcon();
        }

        /// <summary>
        /// Series without cam support count as synchronized. A NotSupportedException from Validate
        /// or from the comparison also counts as synchronized. Any other exception is logged, shown
        /// as a communication failure and reported as not synchronized.
        /// </summary>
        private bool IsECamDataSynchronized(IECamService service, CancellationToken cancellationToken = default)
        {
            if (service.IsSupported == false)
                return true;

            try
            {
                service.Validate();
                return service.IsSynchronized(cancellationToken);
            }
            catch (NotSupportedException)
            {
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("Unexpected exception", ex);
                MessageBoxService.Show(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL, Language.EPT_INFO, string.Empty, MessageBoxButton.OK);
                return false;
            }
        }

        #endregion DeviceEvent

        #region VfdDeviceProperty

        #region Properties

        /// <summary>
        /// Shared resource object passed to every tool. It is created first in InitialDevice and
        /// disposed last in Dispose.
        /// </summary>
        private VfdResource vfdResource;

        /// <summary>
        /// Backs the File property; Load calls ChangePath on it before reading anything.
        /// </summary>
        private VfdFile vfdFile;

        /// <summary>
        /// Gets or sets a Vfd series code.
        /// </summary>
        public virtual VfdSeriesIdCode DeviceSeriesIdCode
        {
            get { return seriesIdCode; }
            protected set { seriesIdCode = value; }
        }

        /// <summary>
        /// True when the DDF subseries text is exactly "C2000 Plus". Only the DDF constructor sets
        /// it, and only when the subseries is not null.
        /// </summary>
        public bool IsC2000Plus { get; }

        string firmwareVersionText;

        /// <summary>
        /// Gets or sets a Vfd firmware version.
        /// </summary>
        public string FirmwareVersionText
        {
            get { return firmwareVersionText; }
            protected set { firmwareVersionText = value; }
        }

        /// <summary>
        /// Stays NULL until the DDF constructor resolves it or ParserDeviceInforXML reads a
        /// SeriesIdCode attribute.
        /// </summary>
        protected VfdSeriesIdCode seriesIdCode = VfdSeriesIdCode.NULL;

        public override IFileInfo File
        {
            get { return vfdFile; }
        }

        /// <summary>
        /// Description file given to the constructor. It is null with the parameterless
        /// constructor, which makes InitialDevice skip all tool creation, and null again after
        /// Dispose.
        /// </summary>
        internal VfdDdf DDF { get; private set; }

        /// <summary>
        /// Parameter backup and restore is offered for five series. Communication_PropertyChanged
        /// re-announces this property when the link reports IsSupportedParameterBackup, but the
        /// value itself depends only on the series code.
        /// </summary>
        public override bool EnableBackupRestore
        {
            get
            {
                if (DeviceSeriesIdCode == VfdSeriesIdCode.C2000 ||
                    DeviceSeriesIdCode == VfdSeriesIdCode.C2000_HS ||
                    DeviceSeriesIdCode == VfdSeriesIdCode.CH2000 ||
                    DeviceSeriesIdCode == VfdSeriesIdCode.CP2000 ||
                    DeviceSeriesIdCode == VfdSeriesIdCode.CFP2000)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Kept in step with the drive's station-number parameter by
        /// UpdateParameterSettingRelatedProperty whenever that parameter changes.
        /// </summary>
        public override string ParameterSettingStationNumber { get; protected set; }

        /// <summary>
        /// False only for EB3000; every other series syncs the communication-setting parameters.
        /// </summary>
        public bool DoSyncCommunicationSettingParameter
        {
            get
            {
                if (seriesIdCode == VfdSeriesIdCode.EB3000)
                {
                    return false;
                }
                return true;
            }
        }

        #endregion Properties

        #region UpDownload

        /// <summary>
        /// Gets or sets atomatically the device download object for UI Tree view display.
        /// </summary>
        public override DownloadItem DownloadItem
        {
            // Builds the device's download tree on first read, with one child per tool that has a
            // download item, in FunctionNode order. In module-setting mode the node named
            // VfdModuleParameterSetting is replaced by the hardware configuration's parameter
            // download item. Each child gets this tree as its ParentNode, and the cached tree is
            // reused until InitialUpDownload clears it.
            get
            {
                if (deviceDownloadItem == null)
                {
                    deviceDownloadItem = new DownloadItem(this.Name, string.Empty, false);

                    if (FunctionNode != null && FunctionNode.Count > 0)
                    {
                        foreach (IToolNode value in FunctionNode.Values)
                        {
                            if (CanDoModuleSettingInHWConfig && value.Name == "VfdModuleParameterSetting")
                            {
                                DownloadItem parameterDownloadItem = this.HardwareConfig.GetParameterDownloadItem();
                                deviceDownloadItem.SetChildItem(parameterDownloadItem);
                                parameterDownloadItem.ParentNode = deviceDownloadItem;
                            }
                            else if (value.DownloadItem != null)
                            {
                                deviceDownloadItem.SetChildItem(value.DownloadItem);
                                value.DownloadItem.ParentNode = deviceDownloadItem;
                            }
                        }
                    }
                }
                return deviceDownloadItem;
            }
            // A null assignment is ignored, so the cache cannot be cleared through this setter;
            // InitialUpDownload is what forces a rebuild.
            set { if (value != null) { deviceDownloadItem = value; } }
        }

        /// <summary>
        /// Gets or sets atomatically the device upload object for UI Tree view display.
        /// </summary>
        public override UploadItem UploadItem
        {
            // Mirror of the DownloadItem getter for uploads, with the same module-setting
            // substitution and the same caching.
            get
            {
                if (deviceUploadItem == null)
                {
                    deviceUploadItem = new UploadItem(this.Name, string.Empty, false);

                    if (FunctionNode != null && FunctionNode.Count > 0)
                    {
                        foreach (IToolNode value in FunctionNode.Values)
                        {
                            if (CanDoModuleSettingInHWConfig && value.Name == "VfdModuleParameterSetting")
                            {
                                UploadItem parameterUploadItem = this.HardwareConfig.GetParameterUploadItem();
                                deviceUploadItem.SetChildItem(parameterUploadItem);
                                parameterUploadItem.ParentNode = deviceUploadItem;
                            }
                            else if (value.UploadItem != null)
                            {
                                deviceUploadItem.SetChildItem(value.UploadItem);
                                value.UploadItem.ParentNode = deviceUploadItem;
                            }
                        }
                    }
                }
                return deviceUploadItem;
            }
            set { if (value != null) { deviceUploadItem = value; } }
        }

        #endregion UpDownload

        #region Card

        public bool CanInstallCard
        {
            // Read from the description held by the shared resource. It decides whether
            // ParameterSetting is listed in vfdToolList and whether a HardwareConfig is created.
            get { return vfdResource.DeviceDescription.Product.IsExtCardAble; }
        }

        #endregion Card

        #region Functions

        /// <summary>
        /// Gets or sets a ParameterSetting obect.
        /// </summary>
        public VfdParameterSettingBase ParameterSetting
        {
            // Each tool property reads and writes the base FunctionNode map under a fixed key.
            // ParameterSetting joins vfdToolList only on drives that cannot take cards, so on
            // card-capable drives it gets no node of its own in the drive-function branch.
            get { return GetToolNode<VfdParameterSettingBase>("ParameterSetting"); }
            internal set
            {
                AddToolNode("ParameterSetting", value);
                if (!CanInstallCard)
                {
                    vfdToolList["ParameterSetting"] = value as IToolNode;
                }
            }
        }

        /// <summary>
        /// Gets or sets a ParameterBackupRestore obect.
        /// </summary>
        public VfdParameterBackupRestore ParameterBackupRestore
        {
            get { return GetToolNode<VfdParameterBackupRestore>("ParameterBackupRestore"); }
            // Assigning null, as Dispose does, stores null in both maps. A later tree build then
            // logs that entry instead of drawing it.
            internal set { AddToolNode("ParameterBackupRestore", value); vfdToolList["ParameterBackupRestore"] = value as IToolNode; }
        }

        /// <summary>
        /// Gets or sets a OSCILLOSCOPE obect.
        /// </summary>
        public VfdOscilloscope Oscilloscope
        {
            get { return GetToolNode<VfdOscilloscope>("VfdOscilloscope"); }
            internal set { AddToolNode("VfdOscilloscope", value); vfdToolList["VfdOscilloscope"] = value as IToolNode; }
        }

        /// <summary>
        /// Gets or sets a Communication Test Tool obect.
        /// </summary>
        public VfdCommunicationTestTool CommunicationTestTool
        {
            get { return GetToolNode<VfdCommunicationTestTool>("VfdCommunicationTestTool"); }
            internal set { AddToolNode("VfdCommunicationTestTool", value); vfdToolList["VfdCommunicationTestTool"] = value as IToolNode; }
        }

        public IVfdKeypad VirtualKeyPad
        {
            get { return GetToolNode<VfdKeypad>("Keypad"); }
            // The keypad goes into FunctionNode only. It therefore takes part in XML and transfers
            // but gets no tree node from this class.
            internal set { AddToolNode("Keypad", value as VfdKeypad); }
        }

        #endregion Functions

        #region Communication

        public override IDeviceCommunication Communication
        {
            // Communication is stored in FunctionNode under "VFDCommunication", which is how
            // AppendCommunicationSettingNodeWith finds it.
            get { return GetToolNode<VfdCommunication>("VFDCommunication"); }
            protected set { AddToolNode("VFDCommunication", value as VfdCommunication); }
        }

        public VfdSystemInfoManager SystemInfoManager
        {
            get { return GetToolNode<VfdSystemInfoManager>("ErrorMessage"); }
            internal set { AddToolNode("ErrorMessage", value); vfdToolList["ErrorMessage"] = value as IToolNode; }
        }

        public VfdHardwareConfig HardwareConfig
        {
            get { return GetToolNode<VfdHardwareConfig>("HWCONFIG"); }
            // Assignments, including the null assigned in Dispose, are ignored when the drive
            // can neither take cards nor do module setting.
            internal set
            {
                if (!CanInstallCard && !CanDoModuleSettingInHWConfig) { return; }
                AddToolNode("HWCONFIG", value); vfdToolList["HWCONFIG"] = value as IToolNode;
            }
        }

        public PlcSystemInfoManager PlcSystemInfoManager
        {
            get { return GetToolNode<PlcSystemInfoManager>("CMS_SystemErrorInfo_TAB_NAME"); }
            internal set { AddToolNode("CMS_SystemErrorInfo_TAB_NAME", value); plcToolList["CMS_SystemErrorInfo_TAB_NAME"] = value as IToolNode; }
        }

        public VfdProgramming Programming
        {
            // Keyed by programmingProjectBase.NODE_NAME. The transfer loops and LoadDeviceToolsXML
            // skip this key, because the programming node moves its data through its own calls.
            get { return GetToolNode<VfdProgramming>(programmingProjectBase.NODE_NAME); }
            internal set { AddToolNode(programmingProjectBase.NODE_NAME, value); plcToolList[programmingProjectBase.NODE_NAME] = value as IToolNode; }
        }

        // the global variables of the drive's program, null without one (read by 119)
        public PelreLin.DranoVel.Programming.Project.Instance.GlobalVarManager GlobalVarManager => Programming?.GlobalVarManager;

        public VfdSecurityManager VfdSecurityManager
        {
            get { return GetToolNode<VfdSecurityManager>("SEC_Security"); }
            internal set { AddToolNode("SEC_Security", value); plcToolList["SEC_Security"] = value as IToolNode; }
        }

        /// <summary>
        /// Like Programming, security and system info, this tool is attached by
        /// AppendPlcFunctionNodeWith directly to the PLC-function node rather than to a child node
        /// of its own.
        /// </summary>
        public VfdAuxiliaryManager VfdAuxiliaryManager
        {
            get { return GetToolNode<VfdAuxiliaryManager>(AuxiliaryTreeNode.NODE_NAME); }
            internal set { AddToolNode(AuxiliaryTreeNode.NODE_NAME, value); plcToolList[AuxiliaryTreeNode.NODE_NAME] = value as IToolNode; }
        }

        /// <summary>
        /// Created by InitializeMotion together with the communication. It is passed into
        /// VfdProgramming and used for cam save, cam load and the online synchronization check.
        /// </summary>
        public IECamService ECamService { get; private set; }

        #endregion Communication

        /// <summary>
        /// Root element name of the saved .vfd XML, and also the entry this device places in the
        /// shared monitor turn list.
        /// </summary>
        public const string NODE_NAME = "VfdDevice";

        public const string FILE_EXTENSION = "vfd";
        public const string NO_ERROR_WARNING_CODE = "0000";
        public const string ERROR_TITLE_NAME = "[VfdDevice]";
        public const string PREFIX_SUBSERIPES = "VFD-";

        /// <summary>
        /// Major version text that marks test firmware. Both firmware checks compare the first
        /// dot-separated part of the version with it.
        /// </summary>
        private const string VFD_TEST_FIMWARE_VERSION_MAJOR = "09";
        //Test version of C2000 main version
        private const string C2000_FIRMWARE_VERSION_MAJOR = "02";

        //Test version of C2000 minor version, must use together with C2000_FIRMWARE_VERSION_MAJOR
        private const string C2000_TEST_FIRMWARE_VERSION_MINOR = "20";

        //If there are only main version & minor version, and the main version is 2.00,
        //then it will get false by comparing with 2.09 in this condition.
        private const double C2000_PLUS_FIRMWARE_VERSION = 2.09;

        //Test version of C2000 Plus minor version, must use together with
        //VFD_TEST_FIMWARE_VERSION_MAJOR.
        private const string C2000_PLUS_TEST_FIRMWARE_VERSION_MINOR = "30";

        //Cause specific C2000 QIPCode does not match ModelSeries
        //Should distinguish VfdDevice C2000 and C2000Plus in VfdDevice directly
        //by comparing C2000_PRODUCT_CODE_LASTFIX
        private const string C2000_DDF_QIP_PRODUCT_CODE_LASTFIX = "FFF";
        //Except above mentioned specific C2000, the other specific C2000  QIPCode
        //should stand for real C2000  QIPCode.
        private const string C2000_REAL_QIP_PRODUCT_CODE_LASTFIX = "000";


        #endregion

        #region Method

        #region VfdDevice

        /// <summary>
        /// Builds a device without a description file. DDF is null, so InitialDevice only creates
        /// the resource, the file and the status defaults and no tools, and the series code stays
        /// NULL.
        /// </summary>
        public VfdDevice()
            : base(true)
        { this.InitialDevice().InitialUpDownload(); }



        /// <summary>
        /// Resolves the series code before InitialDevice runs, because HasPlcFunction,
        /// CanDoModuleSettingInHWConfig and EnableBackupRestore all read it while the tools are
        /// created. A null subseries or an unresolvable code returns early without initialization,
        /// leaving vfdResource and vfdFile null. Exceptions during initialization are logged, not
        /// thrown.
        /// </summary>
        public VfdDevice(VfdDdf ddf)
            : base(ddf, true)
        {
            this.DDF = ddf;
            if (ddf.Product.ProdSubseries == null)
                return;

            IsC2000Plus = ddf.Product.ProdSubseries == "C2000 Plus";
            try
            {
                if (!TryGetVfdSeriesIdCode(ddf.Product.ProdSubseries, ddf.QIPCode, out this.seriesIdCode))
                {
                    LogService.Error(ddf.Product.ProdSubseries + " VfdSeriesIdCode is not defined");
                    return;
                }

                // FirmwareVersionText is set only when the DDF carries a version. Otherwise it
                // stays null, and AppendDeviceInforXML then omits the FwVersion attribute.
                if (ddf.CurrentVersion != string.Empty)
                {
                    this.FirmwareVersionText = ddf.CurrentVersion;

                }

                this.InitialDevice().InitialUpDownload();
            }
            catch (Exception ex)
            {
                LogService.Error("VfdDevice Initial Error.", ex);
            }
        }

        /// <summary>
        /// Finalizer fallback; the _isDisposed flag makes it a no-op after an explicit Dispose.
        /// </summary>
        ~VfdDevice()
        {
            Dispose();
        }

        /// <summary>
        /// Tears down in a fixed order: the base first, then the monitor thread, then event
        /// unhooking and disposal of each tool, and the shared resource last, since the tools were
        /// built on it. Each tool is then assigned null through its setter, which also stores null
        /// in the tool lists.
        /// </summary>
        public override void Dispose()
        {
            if (this._isDisposed == true)
                return;

            this._isDisposed = true;

            base.Dispose();

            // Aborting the polling thread stops it even while it is busy-waiting for its turn in
            // the monitor list.
            if (this.monitorThread != null)
            {
                this.monitorThread.Abort();
                this.monitorThread = null;
            }

            // These match the handlers added in InitialDevice. Removing them stops the shared
            // programming project from calling back into a disposed device.
            programmingProjectBase.ExeCheck -= this.Check;
            programmingProjectBase.ExeCompile -= this.Compile;

            if (programmingProjectBase.DeviceInfoObject.MonitorAdaptor != null)
            {
                programmingProjectBase.DeviceInfoObject.MonitorAdaptor.PropertyChanged -= this.MonitorAdaptor_PropertyChanged;
            }

            if (this.Programming != null)
            {
                this.Programming.Dispose();
                this.Programming = null;
            }

            if (this.VfdAuxiliaryManager != null)
            {
                this.VfdAuxiliaryManager.Dispose();
                this.VfdAuxiliaryManager = null;
            }

            if (ProgrammingProjectFunction?.ProgrammingProject?.LibraryManager != null)
            {
                ProgrammingProjectFunction.ProgrammingProject.LibraryManager.DataModified -= LibraryManagerDataModifiedHandler;
            }

            if (this.SystemInfoManager != null)
            {
                this.SystemInfoManager.Dispose();
                this.SystemInfoManager = null;
            }

            if (this.ParameterSetting != null)
            {
                this.ParameterSetting.OnDataChanged -= this.OnDataChanged;
                this.ParameterSetting.OnDownloadToDeviceFinished -= ParameterSetting_OnDownloadToDeviceFinished;
                this.ParameterSetting.OnUploadFromDeviceFinished -= ParameterSetting_OnUploadFromDeviceFinished;
                this.ParameterSetting.Dispose();
                this.ParameterSetting = null;
            }

            if (this.HardwareConfig != null)
            {
                this.HardwareConfig.OnDataChanged -= this.OnDataChanged;
                this.HardwareConfig.Dispose();
                this.HardwareConfig = null;
            }

            if (this.ParameterBackupRestore != null)
            {
                this.ParameterBackupRestore.OnDataChanged -= this.OnDataChanged;
                this.ParameterBackupRestore.Dispose();
                this.ParameterBackupRestore = null;
            }

            if (this.Oscilloscope != null)
            {
                this.Oscilloscope.OnDataChanged -= this.OnDataChanged;
                this.Oscilloscope.PropertyChanged -= this.Oscilloscope_PropertyChanged;
                this.Oscilloscope.Dispose();
                this.Oscilloscope = null;
            }

            if (this.CommunicationTestTool != null)
            {
                this.CommunicationTestTool.OnDataChanged -= this.OnDataChanged;
                this.CommunicationTestTool.Dispose();
                this.CommunicationTestTool = null;
            }

            if (this.Communication != null)
            {
                ((INotifyPropertyChanged)this.Communication).PropertyChanged -= this.Communication_PropertyChanged;
                this.Communication.UnpredictedFailOccurred -= this.Communication_UnpredictedFailOccurred;
                if (this.Communication.Setup != null)
                {
                    this.Communication.Setup.Saved -= this.OnCommunicationDataChanged;
                }
                ((IDisposable)this.Communication).Dispose();
                // Assigning default goes through the protected setter, which stores null under
                // "VFDCommunication".
                this.Communication = default(IDeviceCommunication);
            }

            this.DDF = default(VfdDdf);
            if (deviceDownloadItem != null)
            {
                deviceDownloadItem.Dispose();
                deviceDownloadItem = null;
            }

            ((IDisposable)ECamService)?.Dispose();
            ECamService = null;
            this.PlcSystemInfoManager?.Dispose();
            this.PlcSystemInfoManager = null;
            this.VfdSecurityManager?.Dispose();
            this.VfdSecurityManager = null;
            this.VfdAuxiliaryManager?.Dispose();
            this.VfdAuxiliaryManager = null;

            if (this.vfdFile != null)
            {
                this.vfdFile.Dispose();
                this.vfdFile = null;
            }

            if (this.vfdResource != null)
            {
                this.vfdResource.Dispose();
                this.vfdResource = null;
            }
        }

        #endregion

        #region Initial

        /// <summary>
        /// Creates the shared resource and file objects and resets the status flags. Then, only
        /// when a DDF is present, it builds each tool in its own try block, so a failing tool is
        /// logged and the rest are still created. Order matters: the communication and ECamService
        /// come first because VfdProgramming takes both, VfdSecurityManager comes before
        /// VfdProgramming, and VfdAuxiliaryManager after it. PLC-side tools are created only when
        /// HasPlcFunction is true.
        /// </summary>
        private VfdDevice InitialDevice()
        {
            vfdResource = new VfdResource(this);

            vfdFile = new VfdFile(this);

            #region Part  1. ProgrammingIndepedentCommonFeatrure;

            this.IsOnLine = false;
            this.PlcDeviceStatus = DeviceStatus.STOP;
            this.PlcIsOnline = false;
            this.PlcHasDeviceError = false;
            this.PlcHasDeviceWarning = false;

            // Lets the shared programming project trigger Check and Compile on this device;
            // Dispose removes both handlers again.
            programmingProjectBase.ExeCheck += this.Check;
            programmingProjectBase.ExeCompile += this.Compile;

            #endregion

            #region 2. Others

            if (this.DDF != null)
            {
                try
                {
                    var communicationSpec = VfdCommunicationSpec.CreateWithResource(this.vfdResource);
                    this.Communication = new VfdCommunication(this.vfdResource, communicationSpec);
                    if (this.Communication != null && this.Communication.Setup != null)
                    {
                        this.Communication.Setup.Saved += this.OnCommunicationDataChanged;
                        this.Communication.Disconnecting += OnCommunicationDisconnecting;
                        this.Communication.UnpredictedFailOccurred += this.Communication_UnpredictedFailOccurred;
                    }
                    if (this.Communication != null && (this.Communication as IVfdCommunication) != null)
                    {
                        (this.Communication as IVfdCommunication).PropertyChanged += Communication_PropertyChanged;
                    }
                    // Runs inside the communication try block, so ECamService is created only when
                    // building the communication succeeded.
                    InitializeMotion(IoC.Get<ITreeViewManager>());
                }
                catch (Exception ex)
                {
                    LogService.Error("VfdCommunication Initial Error.", ex);
                }

                try
                {
                    this.SystemInfoManager = new VfdSystemInfoManager(this.vfdResource);
                }
                catch (Exception ex)
                {
                    LogService.Error("VfdErrorMessage Initial Error.", ex);
                }

                try
                {
                    // MX300_C drives get the module variant of parameter setting, built with a
                    // last argument of 0; every other series gets the plain parameter setting.
                    if (CanDoModuleSettingInHWConfig)
                    {
                        this.ParameterSetting = new VfdModuleParameterSetting(this.vfdResource, this.vfdResource.DeviceDescription, 0);
                    }
                    else
                    {
                        this.ParameterSetting = new VfdParameterSetting(this.vfdResource, this.vfdResource.DeviceDescription);
                    }
                    // The finish events drive the chained programming transfers. Data changes go
                    // through OnDataChanged, which also tracks the station-number parameter.
                    this.ParameterSetting.OnDataChanged += this.OnDataChanged;
                    this.ParameterSetting.OnDownloadToDeviceFinished += ParameterSetting_OnDownloadToDeviceFinished;
                    this.ParameterSetting.OnUploadFromDeviceFinished += ParameterSetting_OnUploadFromDeviceFinished;
                }
                catch (Exception ex)
                {
                    LogService.Error("VfdParameterSetting Initial Error.", ex);
                }

                try
                {
                    // The hardware configuration is created when the drive takes cards or does
                    // module setting.
                    if (this.CanInstallCard || this.CanDoModuleSettingInHWConfig)
                    {
                        this.HardwareConfig = new VfdHardwareConfig(this.vfdResource);
                        this.HardwareConfig.OnDataChanged += this.OnDataChanged;
                    }
                }
                catch (Exception ex)
                {
                    LogService.Error("VfdHardwareConfig Initial Error.", ex);
                }

                if (EnableBackupRestore)
                {
                    try
                    {
                        this.ParameterBackupRestore = new VfdParameterBackupRestore(this.vfdResource);
                        this.ParameterBackupRestore.OnDataChanged += this.OnDataChanged;
                    }
                    catch (Exception ex)
                    {
                        LogService.Error("VfdParameterBackupRestore Initial Error.", ex);
                    }
                }

                try
                {
                    this.VirtualKeyPad = new VfdKeypad(this.vfdResource);
                }
                catch (Exception ex)
                {
                    LogService.Error("VfdKeypad Initial Error.", ex);
                }

                try
                {
                    this.Oscilloscope = new VfdOscilloscope(this.vfdResource);
                    this.Oscilloscope.OnDataChanged += this.OnDataChanged;
                    this.Oscilloscope.PropertyChanged += Oscilloscope_PropertyChanged;
                }
                catch (Exception ex)
                {
                    LogService.Error("VfdOscilloscope Initial Error.", ex);
                }

                try
                {
                    this.CommunicationTestTool = new VfdCommunicationTestTool(this.vfdResource);
                    this.CommunicationTestTool.OnDataChanged += this.OnDataChanged;
                }
                catch (Exception ex)
                {
                    LogService.Error("VfdCommunicationTestTool Initial Error.", ex);
                }

                try { if (HasPlcFunction == true) { this.PlcSystemInfoManager = new PlcSystemInfoManager(this.vfdResource); } }
                catch (Exception ex)
                {
                    LogService.Error("VfdAuxiliaryManager Initial Error.", ex);
                }

                try { if (HasPlcFunction == true) { this.VfdSecurityManager = new VfdSecurityManager(this.vfdResource, programmingProjectBase.DeviceInfoObject); } }
                catch (Exception ex)
                {
                    LogService.Error("VfdSecurity Initial Error.", ex);
                }

                try
                {
                    if (HasPlcFunction == true)
                    {
                        // Turns the series code into the subseries name passed to the programming
                        // node: for example, MS300_HS becomes "MS300-HS", while codes without
                        // "_HS" pass unchanged.
                        var productSubSeries = this.seriesIdCode.ToString().Replace("_HS", "-HS");
                        this.Programming = new VfdProgramming(this.vfdResource.Communication.ProcessManager, this.vfdResource, programmingProjectBase, productSubSeries, this.DDF,
                            base.OnDataChanged, PlcOffline, this.VfdSecurityManager, ECamService);
                        this.Programming.IsLibraryProject = (this is VfdLibrary);
                        // From here on, monitor adaptor changes reach the PLC status properties
                        // and base Name or ID changes reach the shared DeviceInfoObject; both
                        // hooks exist only for PLC series.
                        programmingProjectBase.DeviceInfoObject.MonitorAdaptor.PropertyChanged += this.MonitorAdaptor_PropertyChanged;
                        base.DataChanged += new DeviceEventHandler(this.DeviceDataChanged);
                        Programming.IspCompilationFunction.CompileSucess += Compiler_CompileSucess;
                        ProgrammingProjectFunction.ProgrammingProject.LibraryManager.DataModified += LibraryManagerDataModifiedHandler;
                    }
                }
                catch (Exception ex)
                {
                    LogService.Error("VfdProgramming Initial Error.", ex);
                }
                try
                {
                    if (this.HasPlcFunction == true)
                    {
                        this.VfdAuxiliaryManager = new VfdAuxiliaryManager(this.vfdResource, this.Programming, programmingProjectBase);
                    }
                }
                catch (Exception ex)
                {
                    LogService.Error("VfdAuxiliaryManager Initial Error.", ex);
                }
            }

            #endregion

            vfdResource.InitailFunctionExecutionStatus();

            return this;
        }

        /// <summary>
        /// Builds the cam service from this device, the communication's process manager taken as
        /// IECamProcessManager, and the tree view manager.
        /// </summary>
        private VfdDevice InitializeMotion(ITreeViewManager treeViewManager)
        {
            ECamService = new ECamService(this, (Communication as IVfdCommunication).ProcessManager as IECamProcessManager, treeViewManager);
            return this;
        }

        private void Compiler_CompileSucess(object sender, CompileResultEventArgs e)
        {
            IsCompiledSuccess?.Invoke(this, null);
        }

        /// <summary>
        /// Refreshes the library toolbox only for modifications flagged as needing a UI update.
        /// </summary>
        private void LibraryManagerDataModifiedHandler(object sender, LibraryModifiedEventArgs args)
        {
            if (args.bNeedToUpdateUI == true)
            {
                this.UpdateLibraryToolBox();
            }
        }

        /// <summary>
        /// Clears both cached transfer trees, so the next DownloadItem or UploadItem read rebuilds
        /// them, and starts a fresh UpDownloadInfo.
        /// </summary>
        private VfdDevice InitialUpDownload()
        {
            deviceDownloadItem = null;
            deviceUploadItem = null;
            UpDownloadInfo = new UpDownloadInfoBase();
            return this;
        }

        public void SetCanDoHeavyQIPCommunication(bool rlt)
        {
            base.CanDoHeavyCommunication = rlt;
        }

        #endregion

        #region TreeNode

        /// <summary>
        /// Builds the device's tree node with the VFD icon and the product type in parentheses as
        /// its extension. It then appends the communication setting, the drive-function branch and,
        /// for PLC series, the PLC-function branch, in that order.
        /// </summary>
        protected override DeviceTreeNode ConfigureTreeNodes()
        {
            DeviceTreeNode vfddeviceNode = null;

            vfddeviceNode = new DeviceTreeNode(this, "/PelreLin.DranoVel.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_VFD_16x16.png");
            vfddeviceNode.DisplayContent = new TextBlock { Text = vfddeviceNode.DisplayName };
            vfddeviceNode.ContextMenuViewModel = new VfdDeviceContextMenu(this, vfddeviceNode);
            vfddeviceNode.IsEnableRename = true;
            if (this.DeviceDescription != null)
            {
                vfddeviceNode.ExtensionName = string.Format("({0})", base.DeviceDescription.Product.ProdType);
            }
            AppendCommunicationSettingNodeWith(vfddeviceNode);
            AppendVfdFunctionNodeWith(vfddeviceNode);
            if (HasPlcFunction == true)
            {
                AppendPlcFunctionNodeWith(vfddeviceNode);
            }
            return vfddeviceNode;
        }

        /// <summary>
        /// Adds a child slot and lets the communication tool fill it. Nothing is added when no
        /// communication was registered.
        /// </summary>
        private void AppendCommunicationSettingNodeWith(DeviceTreeNode deviceNode)
        {
            if (base.FunctionNode.ContainsKey("VFDCommunication"))
            {
                ITreeNodeItem parentNode = deviceNode.AppendChildNode(this.ID.ToString(), string.Empty, null, string.Empty);
                base.FunctionNode["VFDCommunication"]?.AppendTreeNode(parentNode);
            }
        }

        /// <summary>
        /// With a PLC function, drive tools are grouped under a "BOP_VFD_FUNCTION" node beside the
        /// PLC branch; otherwise they hang directly off the device node. Backup/restore is skipped
        /// when not enabled, and the oscilloscope and test tool are skipped because
        /// AppendVfdCommssionNode places them. A null tool gets an empty child and a log entry.
        /// Because of the early returns, the commission node is added only when at least one tool
        /// is listed.
        /// </summary>
        private void AppendVfdFunctionNodeWith(DeviceTreeNode deviceNode)
        {
            if (vfdToolList == null)
                return;

            if (vfdToolList.Count <= 0)
                return;

            ITreeNodeItem parentNode = deviceNode;

            if (HasPlcFunction == true)
            {
                parentNode = deviceNode.AppendChildNode(this.ID.ToString(), string.Empty, null, string.Empty);
                parentNode.Key = "BOP_VFD_FUNCTION";
                parentNode.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_VFD.ico"));
            }
            foreach (string key in vfdToolList.Keys)
            {
                if (key == "ParameterBackupRestore")
                {
                    if (!EnableBackupRestore)
                        continue;
                }
                if (key == "VfdOscilloscope" || key == "VfdCommunicationTestTool")
                {
                    continue;
                }
                ITreeNodeItem childNode = null;
                childNode = (parentNode as TreeNodeItem).AppendChildNode(this.ID.ToString(), string.Empty, null, string.Empty);
                if (vfdToolList[key] != null)
                {
                    vfdToolList[key].AppendTreeNode(childNode);
                }
                else
                {
                    WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "FunctionNode" + key + " is null");
                }
            }
            AppendVfdCommssionNode(parentNode as TreeNodeItem);
            return;
        }

        /// <summary>
        /// Adds the commission group with the oscilloscope and the communication test tool as its
        /// two children. If the oscilloscope is missing, the method stops after creating the first
        /// child slot.
        /// </summary>
        private void AppendVfdCommssionNode(TreeNodeItem treeNodeItem)
        {
            ITreeNodeItem parentNode = treeNodeItem.AppendChildNode(this.ID.ToString(), string.Empty, null, string.Empty);
            parentNode.Key = "CMS_Commission";
            parentNode.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/CMS_Commission.ico"));

            // Oscilloscope
            ITreeNodeItem childNode = (parentNode as TreeNodeItem).AppendChildNode(this.ID.ToString(), string.Empty, null, string.Empty);
            if (Oscilloscope == null)
            { return; }
            if (this.Oscilloscope == null)
            {
                WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "FunctionNode Oscilloscope is null");
            }
            else
            {
                this.Oscilloscope.AppendTreeNode(childNode);
            }

            // CommunicationTestTool
            childNode = (parentNode as TreeNodeItem).AppendChildNode(this.ID.ToString(), string.Empty, null, string.Empty);
            this.CommunicationTestTool.AppendTreeNode(childNode);
        }

        /// <summary>
        /// Creates the PLC-function node and walks plcToolList. Programming, security, auxiliary
        /// and system info hand that node itself to AppendTreeNode, so their contents appear at its
        /// level. With cam support, a Motion node holding the cam service's main node is inserted
        /// right after the first child keyed "PRG_Programming"; when there is no such child, no
        /// Motion node is added.
        /// </summary>
        protected void AppendPlcFunctionNodeWith(DeviceTreeNode deviceNode)
        {
            if (plcToolList == null)
                return;

            if (plcToolList.Count <= 0)
                return;

            ITreeNodeItem parentNode = null;
            parentNode = deviceNode.AppendChildNode(this.ID.ToString(), string.Empty, null, string.Empty);
            parentNode.Key = "BOP_PLC_FUNCTION";
            parentNode.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_PLC.ico"));

            foreach (string key in plcToolList.Keys)
            {
                ITreeNodeItem childNode = null;
                //AddAuxiliary/Programming to below level
                if (key == programmingProjectBase.NODE_NAME || key == "SEC_Security" || key == AuxiliaryTreeNode.NODE_NAME || key == "CMS_SystemErrorInfo_TAB_NAME")
                {
                    childNode = parentNode;
                }
                else
                {
                    childNode = (parentNode as TreeNodeItem).AppendChildNode(this.ID.ToString(), string.Empty, null, string.Empty);
                }

                if (plcToolList[key] != null)
                {
                    plcToolList[key].AppendTreeNode(childNode);
                }
                else
                {
                    WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "FunctionNode" + key + " is null");
                }
            }

            // Add ECam node if support
            // Insert Motion node after Programming node
            if (ECamService.IsSupported)
            {
                for (int i = 0; i < parentNode.Nodes.Count; i++)
                {
                    if (parentNode.Nodes[i].Key == "PRG_Programming")
                    {
                        var motion = TreeNodeItem.Create("Motion");
                        motion.Key = "BOP_Motion";
                        motion.Glyph = ImageHelper.GetBitmapImage("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_Motion.ico");
                        motion.Nodes.Add(ECamService.MainNode);
                        parentNode.Nodes.Insert(i + 1, motion);
                        break;
                    }
                }
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Tries the QIP code first and falls back to the subseries text only if that fails. A
        /// leading "VFD-" is removed case-insensitively and dashes become underscores; the text is
        /// then parsed as an enum name ignoring case, and finally matched against enum
        /// descriptions. For example, "VFD-MS300-HS" becomes "MS300_HS". NULL and false come back
        /// when nothing matches.
        /// </summary>
        private static bool TryGetVfdSeriesIdCode(string prodSubseries, string qipCode, out VfdSeriesIdCode vfdSeriesIdCode)
        {
            bool result = TryGetVfdSeriesIdCode(qipCode, out vfdSeriesIdCode);
            if (result == true) { return result; }
            //----------------------------If QIP not defined, Handle something below------------------
            if (prodSubseries.StartsWith(VfdDevice.PREFIX_SUBSERIPES, StringComparison.OrdinalIgnoreCase))
            { prodSubseries = prodSubseries.Substring(VfdDevice.PREFIX_SUBSERIPES.Length); }

            prodSubseries = prodSubseries.Replace("-", "_");

            if (Enum.TryParse(prodSubseries, true, out vfdSeriesIdCode))
            { return true; }

            vfdSeriesIdCode = EnumHelper.GetEnumFromDescription<VfdSeriesIdCode>(prodSubseries, out result);
            if (result) { return true; }

            vfdSeriesIdCode = VfdSeriesIdCode.NULL;
            return false;
        }

        /// <summary>
        /// Accepts only a 16-character code that begins "0006". The two characters at zero-based
        /// index 10 are read as a hex product code and returned when that value is a defined
        /// VfdSeriesIdCode. For 0xF0 to 0xF3 not defined as such, the two characters at index 14
        /// are read as a hex byte to form 0xF0nn: "F1" at 10 and "05" at 14 give 0xF005, returned
        /// if defined. Anything else gives NULL and false; an unparsable product code leaves result
        /// 0, which reaches no case.
        /// </summary>
        public static bool TryGetVfdSeriesIdCode(string qipCode, out VfdSeriesIdCode vfdSeriesIdCode)
        {
            const int productCodeFromIndex = 10;
            const int productCodeLength = 2;
            const int serialNumberFromIndex = 14;

            if (qipCode.Length != 16 ||
                !qipCode.StartsWith("0006"))
            {
                vfdSeriesIdCode = VfdSeriesIdCode.NULL;
                return false;
            }

            bool fileContainsKey = ushort.TryParse(qipCode.Substring(productCodeFromIndex, productCodeLength), NumberStyles.HexNumber, null, out ushort result);
            if (fileContainsKey == true && Enum.IsDefined(typeof(VfdSeriesIdCode), result))
            {
                vfdSeriesIdCode = (VfdSeriesIdCode)result;
                return true;
            }
            switch (result)
            {
                case 0xF0:
                case 0xF1:
                case 0xF2:
                case 0xF3:
                    {
                        if (fileContainsKey && byte.TryParse(qipCode.Substring(serialNumberFromIndex, productCodeLength), NumberStyles.HexNumber, null, out byte serialNumber))
                        {
                            // ToString("X2") keeps the leading zero, so serial byte 5 yields
                            // "F005" rather than "F05".
                            ushort productCode = ushort.Parse("F0" + serialNumber.ToString("X2"), NumberStyles.HexNumber);
                            if (Enum.IsDefined(typeof(VfdSeriesIdCode), productCode) == true)
                            {
                                vfdSeriesIdCode = (VfdSeriesIdCode)productCode;
                                return true;
                            }
                        }
                        break;
                    }
            }

            vfdSeriesIdCode = VfdSeriesIdCode.NULL;
            return false;
        }

        /// <summary>
        /// Builds title + caller class + "/" + caller method + " " + text from the calling stack
        /// frame. For example, a call from Offline with ERROR_TITLE_NAME gives
        /// "[VfdDevice]VfdDevice/Offline " followed by the text. The message is logged, with the
        /// exception when one is given, only if needWriteToLogFile is true.
        /// </summary>
        public static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            var method = new System.Diagnostics.StackTrace().GetFrame(1).GetMethod();
            var message = ownTitle + method.ReflectedType.Name + "/" + method.Name + " " + otherMessage;
            if (ex is null)
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(message);
                }
            }
            else
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(message, ex);
                }
            }
        }

        #endregion

        #region Method override

        /// <summary>
        /// Occur findreplace operation.
        /// </summary>
        public override IFindReplace FindReplace
        {
            // The device itself handles find/replace and batch register replace for its
            // programming project.
            get { return this; }
        }

        public override IBatchReplaceRegister BatchReplaceRegister
        {
            get { return this; }
        }

        /// <summary>
        /// The search scope follows the look-at mode: All covers global variable sheets, DUTs and
        /// POUs; Global covers global variables and POUs; any other mode covers POUs only. Results
        /// are gathered in that order and tagged with this device's name.
        /// </summary>
        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            List<IFindResultInfo> results = new List<IFindResultInfo>();
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All ||
                info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global)
            {
                results.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllGlobalVarWorkSheet(info, this.ProgrammingProjectFunction, this.Name));
            }
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All)
            {
                results.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllDut(info, ProgrammingProjectFunction, this.Name));
            }

            results.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllPou(info, this.ProgrammingProjectFunction, this.Name));

            return results;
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
        /// Same scope rules as FindAll, but passes needAccept as true to each utility call.
        /// </summary>
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            bool needAccept = true;

            List<IFindResultInfo> results = new List<IFindResultInfo>();
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All || info.ProgrammingLookAtMode == ProgrammingLookAtMode.Global)
            {
                results.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllGlobalVarWorkSheet(info, this.ProgrammingProjectFunction, this.Name, needAccept));
            }
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All)
            {
                results.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllDut(info, ProgrammingProjectFunction, this.Name, needAccept));
            }

            results.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllPou(info, this.ProgrammingProjectFunction, this.Name, needAccept));

            return results;
        }

        /// <summary>
        /// Turns the batch list into register pairs through the address manager, passing null on
        /// when there is no address function. It then builds a replace-all info with empty search
        /// and replace text that carries those pairs, copies the document mode from info, names
        /// this device and runs ReplaceAll.
        /// </summary>
        public IEnumerable<IFindResultInfo> BatchReplaceAll(IFindReplaceInfo info, IEnumerable<IBatchInfo> batchList)
        {
            var results = new List<IFindResultInfo>();
            var batchRegisterPairs = new BatchReplaceRegisterStrategy(this.AddressFunction?.AddressManager).GetRegisterPairs(batchList);
            var replaceInfo = BatchReplaceRegisterStrategy.GetReplaceAllTextStrategy(string.Empty, string.Empty);

            replaceInfo.SearchDocumentMode = info.SearchDocumentMode;
            replaceInfo.CurrentDevice = this.Name;
            replaceInfo.ActionMode = FindReplaceActionMode.ReplaceAll;

            replaceInfo?.BatchRegisterPairs?.AddRange(batchRegisterPairs);

            var batchResults = this.ReplaceAll(replaceInfo);
            results.AddRange(batchResults);

            return results;
        }

        #region LoadSaveMethod
        /// <summary>
        /// Joins fold and filename without a separator, so fold must end with one. The named mutex
        /// serializes saves across all processes on the machine, and WaitOne has no timeout, so a
        /// save waits for as long as another process holds the lock.
        /// </summary>
        public void Save(string fold, string filename)
        {
            using (var mutex = new Mutex(false, mutextName))
            {
                try
                {
                    if (mutex.WaitOne())
                    {
                        this.Save(fold + filename);
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Writes the device XML under a VfdDevice root, saves the programming project through its
        /// own Save, encrypts the XML to fullPath + ".vfd", then saves cam data to fullPath +
        /// ".ecam". Exceptions are recorded by ErrorProcessor and not rethrown, so a cam failure
        /// can leave the .vfd file written without its .ecam file.
        /// </summary>
        public void Save(string fullPath)
        {
            try
            {
                XDocument xd = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("Vfd device file"));
                XElement doc = new XElement(VfdDevice.NODE_NAME);

                xd.Add(doc);
                this.AppendDeviceXml(doc);
                this.Programming?.Save();
                CryptionService.EncryptXml(xd, fullPath + ".vfd");
                SaveMotionConfiguration(fullPath);
            }
            catch (Exception ex)
            {
                ErrorProcessor.Record(ex);
            }
        }


        /// <summary>
        /// Base attributes are added only when the element has no Name attribute yet, because
        /// XElement.Add throws on a duplicate attribute name. Clone and Save pass a fresh element,
        /// so both get the base data.
        /// </summary>
        public override void AppendDeviceXml(XElement source)
        {
            if (source.Attribute("Name") == null)
            {
                base.AppendDeviceXml(source);
            }
            this.AppendDeviceInforXML(source, true);
            this.AppendDeviceToolsXML(source);
        }

        /// <summary>
        /// Adds the series code, the firmware version when known, the running assembly's version,
        /// the file format version and the current time, then the product description attributes.
        /// With isAddDeviceInfo true, as from AppendDeviceXml, CurrentVersion, ProductCode and
        /// ProductClass are left out.
        /// </summary>
        public void AppendDeviceInforXML(XElement source, bool isAddDeviceInfo = false)
        {
            if (source != null)
            {
                source.Add(new XAttribute("SeriesIdCode", this.seriesIdCode.ToString()));

                //If no FirmwarevesionText is loaded, do not save the attribute.
                if (!string.IsNullOrEmpty(this.FirmwareVersionText))
                    source.Add(new XAttribute("FwVersion", this.FirmwareVersionText));
                var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                source.Add(new XAttribute("SwVersion", version));

                source.Add(new XAttribute("FileVersion", VfdDefinition.FileVersion._20160720));

                source.Add(new XAttribute("Date", DateTime.Now));

                if (base.DeviceDescription != null)
                {
                    if (!isAddDeviceInfo)
                    {
                        source.Add(new XAttribute("CurrentVersion", base.DeviceDescription.CurrentVersion),
                        new XAttribute("ProductCode", base.DeviceDescription.Product.ProdCode),
                        new XAttribute("ProductClass", base.DeviceDescription.Product.ProdClassCode));
                    }
                    source.Add(new XAttribute("ProductCategory", base.DeviceDescription.Product.ProdCate),
                        new XAttribute("ProductSeries", base.DeviceDescription.Product.ProdSeries),
                        new XAttribute("ProductSubseries", base.DeviceDescription.Product.ProdSubseries),
                        new XAttribute("ProductType", base.DeviceDescription.Product.ProdType));
                }
                else
                {
                    WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "DeviceDescription is null");
                }
            }
        }

        /// <summary>
        /// Writes one child element per FunctionNode key, named after the key, and lets the tool
        /// fill it. In module-setting mode the ParameterSetting entry is left out.
        /// </summary>
        public void AppendDeviceToolsXML(XElement source)
        {
            if (source != null)
            {
                foreach (string key in base.FunctionNode.Keys)
                {
                    // Equivalent to "not module-setting mode, or the key is not ParameterSetting".
                    if ((CanDoModuleSettingInHWConfig && key != "ParameterSetting") || CanDoModuleSettingInHWConfig == false)
                    {
                        XElement data = new XElement(key);
                        source.Add(data);
                        base.FunctionNode[key].AppendXml(data);
                    }
                }
            }
        }

        /// <summary>
        /// The path arrives without an extension: the file object takes the bare path, and ".vfd"
        /// is appended for the encrypted XML. Each VfdDevice element found is loaded and followed
        /// by Programming.Load. A null decrypt result is reported to the project exception manager,
        /// while a file without the root element is skipped silently. Cam data is loaded whenever
        /// the file exists; a missing file does nothing at all.
        /// </summary>
        public override void Load(string fullPath)
        {
            string fullFilePath = fullPath;
            fullFilePath += ".vfd";

            vfdFile.ChangePath(fullPath);

            if (File_Service.IsExist_File(fullFilePath) == true)
            {
                XDocument doc = CryptionService.DecryptXml(fullFilePath);
                if (doc != null && doc.Descendants(VfdDevice.NODE_NAME).Count() > 0)
                {
                    foreach (XElement e in doc.Descendants(VfdDevice.NODE_NAME))
                    {
                        this.LoadDeviceXml(e);
                        this.Programming?.Load();
                    }
                }
                else if (doc == null)
                {
                    var exception = new Exception("Get null from DecryptXml, File is incorrct.");
                    IoC.Get<IProjectExceptionManager>().AddException(VfdDevice.NODE_NAME, exception, false);
                    WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "doc is null");
                }

                LoadMotionConfiguration(fullPath);
            }
        }

        /// <summary>
        /// Order: base data, series code, tool data, then the tree node is expanded and the
        /// LoadProgrammingXml hook runs; the hook is empty here and meant for subclasses to
        /// override.
        /// </summary>
        public override void LoadDeviceXml(XElement source)
        {
            base.LoadDeviceXml(source);
            this.ParserDeviceInforXML(source);
            this.LoadDeviceToolsXML(source);
            if (base.DeviceTreeNode != null)
            {
                base.DeviceTreeNode.IsExpanded = true;
            }
            this.LoadProgrammingXml(source);
        }

        protected virtual void LoadProgrammingXml(XElement source)
        {

        }

        /// <summary>
        /// input XmlElement and paerser it to VfdDeviceInfor struct
        /// </summary>
        /// <param name="source">VFD device Xml</param>
        /// <param name="deviceInfor">boxing object, null when parsing is not possible</param>
        public void ParserDeviceInforXML(XElement source, out object deviceInfor)
        {
            // Reads the device attributes into a new VfdDeviceInfor without touching this device.
            // Enum.Parse throws ArgumentException for an unknown SeriesIdCode name, and missing
            // product attributes become null fields.
            if (source != null)
            {
                if (source.Attribute("SeriesIdCode") != null)
                {
                    VfdDeviceInfor vfdDeviceInfor;
                    vfdDeviceInfor = new VfdDeviceInfor();
                    vfdDeviceInfor.SeriesIdCode = (VfdSeriesIdCode)Enum.Parse(typeof(VfdSeriesIdCode), source.Attribute("SeriesIdCode").Value);
                    if (source.Attribute("FwSubVersion") != null)
                    {
                        vfdDeviceInfor.FirmwareVersionText = source.Attribute("FwSubVersion")?.Value;
                    }

                    vfdDeviceInfor.DDF_CurrentVersion = source.Attribute("CurrentVersion")?.Value;
                    vfdDeviceInfor.DDF_ProductCode = source.Attribute("ProductCode")?.Value;
                    vfdDeviceInfor.DDF_ProductClass = source.Attribute("ProductClass")?.Value;
                    vfdDeviceInfor.DDF_ProductCategory = source.Attribute("ProductCategory")?.Value;
                    vfdDeviceInfor.DDF_ProductSeries = source.Attribute("ProductSeries")?.Value;
                    vfdDeviceInfor.DDF_ProductSubseries = source.Attribute("ProductSubseries")?.Value;
                    vfdDeviceInfor.DDF_ProductType = source.Attribute("ProductType")?.Value;

                    deviceInfor = vfdDeviceInfor;
                }
                else
                {
                    deviceInfor = null;
                }
            }
            else
            {
                deviceInfor = null;
            }
        }

        public void ParserDeviceInforXML(XElement source)
        {
            // Updates only the stored series code and firmware text; tools already built for the
            // previous series are not rebuilt. Without a SeriesIdCode attribute nothing changes.
            if (source != null)
            {
                if (source.Attribute("SeriesIdCode") != null)
                {
                    this.seriesIdCode = (VfdSeriesIdCode)Enum.Parse(typeof(VfdSeriesIdCode), source.Attribute("SeriesIdCode").Value);

                    if (source.Attribute("FwSubVersion") != null)
                    {
                        this.FirmwareVersionText = source.Attribute("FwSubVersion").Value;
                    }
                }
            }
        }

        /// <summary>
        /// Used by Recover. Unlike LoadDeviceToolsXML, it feeds every key, including
        /// ParameterSetting and the programming node, to its tool's ParserXml.
        /// </summary>
        public void ParserDeviceToolsXML(XElement source)
        {
            if (source != null)
            {
                InitialTreeNodeForProgrammingNodeLoadFile();
                foreach (string key in base.FunctionNode.Keys)
                {
                    XElement xFunctionData = source?.Descendants(key)?.FirstOrDefault();

                    if (xFunctionData != null)
                    {
                        base.FunctionNode[key].ParserXml(xFunctionData);
                    }
                }
            }
        }

        /// <summary>
        /// Load path: it skips ParameterSetting in module-setting mode and always skips the
        /// programming node, whose data Load reads through Programming.Load instead.
        /// </summary>
        public void LoadDeviceToolsXML(XElement source)
        {
            if (source != null)
            {
                InitialTreeNodeForProgrammingNodeLoadFile();
                foreach (string key in base.FunctionNode.Keys)
                {
                    if ((CanDoModuleSettingInHWConfig && key != "ParameterSetting") || CanDoModuleSettingInHWConfig == false)
                    {
                        // Descendants searches the whole subtree, so the first element with the
                        // key's name at any depth is the one parsed.
                        XElement xFunctionData = source?.Descendants(key).FirstOrDefault();
                        if (xFunctionData != null && key != programmingProjectBase.NODE_NAME)
                        {
                            base.FunctionNode[key].ParserXml(xFunctionData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a plain, unencrypted XML file, unlike Load. For each VfdDevice element, a device
        /// of the stored series is created through VfdServiceDevice and loaded, and only the last
        /// one is returned. Null comes back for a missing file or a file without such an element.
        /// </summary>
        public static VfdDevice LoadXml(string path)
        {
            VfdDevice vfdDevice = null;
            if (File_Service.IsExist_File(path) == true)
            {
                XDocument doc = XDocument.Load(path);
                IEnumerable<XElement> xDeviceInforList;
                xDeviceInforList = doc.Descendants(VfdDevice.NODE_NAME);
                foreach (XElement xDeviceInfor in xDeviceInforList)
                {
                    vfdDevice = VfdServiceDevice.DeviceCodeToDevice((VfdSeriesIdCode)Enum.Parse(typeof(VfdSeriesIdCode), xDeviceInfor.Attribute("SeriesIdCode")?.Value),
                        null);

                    vfdDevice.LoadDeviceXml(xDeviceInfor);
                }
                return vfdDevice;
            }
            return null;
        }

        /// <summary>
        /// Skipped for series without cam support; otherwise the cam file is read from beside the
        /// device file, at fullPath + ".ecam".
        /// </summary>
        private void LoadMotionConfiguration(string fullPath)
        {
            if (!ECamService.IsSupported)
                return;

            ECamService.Load(fullPath + ".ecam");
        }

        /// <summary>
        /// For supported series, Validate runs on the cam service before Save writes fullPath +
        /// ".ecam".
        /// </summary>
        private void SaveMotionConfiguration(string fullPath)
        {
            if (!ECamService.IsSupported)
                return;

            ECamService.Validate();
            ECamService.Save(fullPath + ".ecam");
        }

        #endregion

        #region ExtentionMethod

        /// <summary>
        /// While the function execution status reports oscilloscope capturing, an information
        /// message is shown and the result is false. Otherwise the result is whether the
        /// communication is connected.
        /// </summary>
        public bool CanDoOnline()
        {
            bool result = false;
            if (vfdResource?.FunctionExecutionStatus?.IsAvailble == true && vfdResource.FunctionExecutionStatus.GetFunctionExecutionStatus(FuncExe.OscilloscopeCapturing) == true)
            {
                var infor = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MSG_ONLINE_SCOPECAPTURING"), infor, MessageBoxImage.Information);
            }
            else if (this.Communication.IsConnected)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Starts Online monitoring. After the document pre-check, when a resource exists, the link
        /// is connected and monitoring is not already on, IsOnLine is set before the background
        /// thread starts, so StartOnline's loop condition holds from its first check. The icon
        /// switch is queued to the dispatcher. The final else is reached only when monitoring is
        /// already on, and it adds an information entry.
        /// </summary>
        public override void Online()
        {
            try
            {
                (UIFrameworkManager.LayoutManager.CurrentDocument as IPreCheck)?.PreCompileHandler();

                if (vfdResource != null && this.IsOnLine == false && this.Communication != null && this.Communication.IsConnected == true)
                {
                    monitorThread = new Thread(new ThreadStart(StartOnline));
                    monitorThread.IsBackground = true;
                    this.IsOnLine = true;
                    monitorThread.Start();

                    var iconSource = GetDeviceOnlineIconPath();
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var iconBmp = string.IsNullOrEmpty(iconSource) ? null : new BitmapImage(new Uri(iconSource));
                        DeviceTreeNode.Glyph = (ImageSource)iconBmp;
                    }));
                }
                else if (vfdResource == null)
                {
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main); //display project log
                    WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "vfdResource is null");
                }
                else if (this.Communication == null)
                {
                    WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "Communication is null");
                }
                else if (this.Communication.IsConnected == false)
                {
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                }
                else
                {
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Info, UIFrameworkManager.LanguageManager.GetString("CMS_DEVICE_ONLINE_INFO"), ""));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main); //display project log
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, string.Empty, ex);
            }
        }

        /// <summary>
        /// Polling loop for Online mode. Each round adds NODE_NAME to the resource's shared monitor
        /// list and waits until it heads the list, so the list's users take turns; it then copies
        /// status, error and warning into the base properties. A failed read reports an error and
        /// calls Offline, which ends the loop after this round. After a 200 ms pause the head entry
        /// is removed, handing the turn on, so one round takes at least 200 ms.
        /// </summary>
        private void StartOnline()
        {
            DeviceStatus status = DeviceStatus.STOP;
            while (this.IsOnLine == true)
            {
                vfdResource.MonitorManagementList.Add(NODE_NAME);
                // Busy-wait without sleeping; it ends when the list is empty or this device's name
                // is first.
                do
                { }
                while (vfdResource.MonitorManagementList.Count > 0 && vfdResource.MonitorManagementList[0] != NODE_NAME);
                if (this.Communication != null)
                {
                    if (this.Communication.ReadDeviceStatus(out status, out bool hasError, out bool hasWarning, out long timeCounter, out long avgOfTimeCounter) == true)
                    {
                        this.DeviceStatus = status;
                        this.HasDeviceError = hasError;
                        this.HasDeviceWarning = hasWarning;
                    }
                    else
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, Name + " " + UIFrameworkManager.LanguageManager.GetString("BOP_Online") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED"), ""));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main); //display project log
                        this.Offline();
                        // Only a NotFound verification also disconnects the link; any other result
                        // leaves it connected.
                        if (this.vfdResource.Communication.VerifyConnectedDevice() == VerifyDeviceResultType.NotFound)
                            this.vfdResource.Communication.Disconnect();
                    }
                }
                Thread.Sleep(200);
                if (vfdResource.MonitorManagementList.Count > 0)
                {
                    vfdResource.MonitorManagementList.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Clearing IsOnLine lets StartOnline leave its loop at the next check. The offline icon is
        /// restored only when PLC online is not active, since that mode also shows the green lamp.
        /// </summary>
        public override void Offline()
        {
            try
            {
                this.IsOnLine = false;

                if (!PlcIsOnline)
                {
                    var iconSource = GetDeviceOfflineIconPath();
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var iconBmp = string.IsNullOrEmpty(iconSource) ? null : new BitmapImage(new Uri(iconSource));
                        DeviceTreeNode.Glyph = (ImageSource)iconBmp;
                    }));
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, string.Empty, ex);
            }
        }

        /// <summary>
        /// Sets the chaining flag, marks the device item as Downloading with progress "0/N" for N
        /// selected children, and hooks the progress handlers. It then starts every tool except the
        /// programming node, whose download ParameterSetting_OnDownloadToDeviceFinished starts once
        /// the parameters are done.
        /// </summary>
        public override void StartDownloadToDevice()
        {
            try
            {
                downloadPrograommingAfterParameterSetting = true;

                if (FunctionNode != null && FunctionNode.Count > 0)
                {
                    List<DownloadItem> children = DownloadItem.ChildItems.Where(x => x.IsSelected != false).ToList();
                    DownloadItem.SetStatus(DownloadStatus.Downloading);
                    DownloadItem.Progress = ($"{Language.COM_DOWNLOAD_DOWNLOADING}: 0/{children.Count()}");

                    DownloadItem.PropertyChanged += DownloadItem_PropertyChanged;

                    foreach (DownloadItem child in children)
                        child.PropertyChanged += ChildrenDownloadItem_PropertyChanged;

                    foreach (KeyValuePair<string, IToolNode> functionNode in FunctionNode)
                    {
                        if (functionNode.Value != null)
                        {
                            if (functionNode.Key == programmingProjectBase.NODE_NAME)
                            {
                                continue;
                            }
                            functionNode.Value.StartDownloadToDevice(this.vfdResource);
                        }
                        else
                        {
                            WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "functionNode.Value is null");
                        }
                    }
                    // mark the device item failed when every selected child has already failed or stopped
                    var processingSelectedChildren = DownloadItem.ChildItems.Where(obj => obj.IsSelected != false && (obj.Status == DownloadStatus.Failure || obj.Status == DownloadStatus.Failure));
                    var selectedChildren = DownloadItem.ChildItems.Where(obj => obj.IsSelected != false);
                    // This equality also holds when no child is selected, since both counts are
                    // then 0.
                    if (processingSelectedChildren.Count() == selectedChildren.Count())
                    {
                        DownloadItem.CheckStatus = CheckStatus.Failure;
                        DownloadItem.SetStatus(DownloadStatus.Failure);
                    }
                }
                else if (FunctionNode == null)
                {
                    WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "FunctionNode is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, string.Empty, ex);
            }
        }

        /// <summary>
        /// Clears the chaining flag first, so a parameter transfer that finishes later does not
        /// start a programming download. It then asks every tool, the programming node included, to
        /// stop.
        /// </summary>
        public override void StopDownloadToDevice()
        {
            try
            {
                downloadPrograommingAfterParameterSetting = false;
                if (FunctionNode != null && FunctionNode.Count > 0)
                {
                    foreach (KeyValuePair<string, IToolNode> key in FunctionNode)
                    {
                        if (key.Value != null)
                        {
                            key.Value.StopDownloadToDevice(this.vfdResource);
                        }
                        else
                        {
                            WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "functionNode.Value is null");
                        }
                    }
                }
                else if (FunctionNode == null)
                {
                    WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "FunctionNode is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, string.Empty, ex);
            }
        }

        /// <summary>
        /// Upload counterpart of StartDownloadToDevice, with the same flag, progress text and hooks
        /// and the programming upload chained after the parameter upload. No closing failure check
        /// is done here.
        /// </summary>
        public override void StartUploadFromDevice()
        {
            try
            {
                uploadProgrammingAfterPrarmeterSetting = true;
                if (FunctionNode != null && FunctionNode.Count > 0)
                {
                    List<UploadItem> children = UploadItem.ChildItems.Where(x => x.IsSelected != false).ToList();
                    UploadItem.SetStatus(UploadStatus.Uploading);
                    UploadItem.Progress = ($"{Language.COM_UPLOAD_UPLOADING}: 0/{children.Count()}");

                    UploadItem.PropertyChanged += UploadItem_PropertyChanged;

                    foreach (UploadItem child in children)
                        child.PropertyChanged += ChildrenUploadItem_PropertyChanged;

                    foreach (KeyValuePair<string, IToolNode> key in FunctionNode)
                    {
                        if (key.Value != null)
                        {
                            if (key.Key == programmingProjectBase.NODE_NAME)
                            {
                                continue;
                            }
                            key.Value.StartUploadFromDevice(this.vfdResource);
                        }
                        else
                        {
                            WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "functionNode.Value is null");
                        }
                    }
                }
                else if (FunctionNode == null)
                {
                    WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "FunctionNode is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, string.Empty, ex);
            }
        }

        /// <summary>
        /// Clears the upload chaining flag and stops every tool's upload, the programming node
        /// included.
        /// </summary>
        public override void StopUploadFromDevice()
        {
            try
            {
                uploadProgrammingAfterPrarmeterSetting = false;
                if (FunctionNode != null && FunctionNode.Count > 0)
                {
                    foreach (KeyValuePair<string, IToolNode> key in FunctionNode)
                    {
                        if (key.Value != null)
                        {
                            key.Value.StopUploadFromDevice(this.vfdResource);
                        }
                        else
                        {
                            WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "functionNode.Value is null");
                        }
                    }
                }
                else if (FunctionNode == null)
                {
                    WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "FunctionNode is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, string.Empty, ex);
            }
        }

        #endregion

        #region Clone

        /// <summary>
        /// Serializes the device into a detached "CloneDevice" element. It has no Name attribute,
        /// so the base device data is included.
        /// </summary>
        public override XElement Clone()
        {
            XElement doc = new XElement("CloneDevice");
            this.AppendDeviceXml(doc);
            return doc;
        }

        #endregion

        #region Recover

        /// <summary>
        /// Restores the series code and tool data from a clone element through the Parser variants,
        /// which neither expand the tree nor run LoadProgrammingXml.
        /// </summary>
        public override void Recover(XElement data)
        {
            this.ParserDeviceInforXML(data);
            this.ParserDeviceToolsXML(data);
        }

        #endregion

        #region OverrideUpDownLoadMethod

        /// <summary>
        /// Resets the upload tree and sets its description and check status from the connection
        /// state. In normal mode each VfdNodeBase tool resets its own item. In module-setting mode
        /// ParameterSetting is skipped and the hardware configuration resets its parameter item
        /// instead. Every other combination writes a log entry.
        /// </summary>
        public override void InitialUploadItem()
        {
            try
            {
                if (deviceUploadItem == null)
                {
                    deviceUploadItem = UploadItem;
                }

                UploadItem.ResetAllUploadItemAllStatus(deviceUploadItem);

                if (base.IsConnected)
                {
                    deviceUploadItem.Description = string.Empty;
                    deviceUploadItem.CheckStatus = CheckStatus.None;
                }
                else
                {
                    deviceUploadItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
                    deviceUploadItem.CheckStatus = CheckStatus.Failure;
                }

                if (FunctionNode != null)
                {
                    foreach (KeyValuePair<string, IToolNode> functionNode in FunctionNode)
                    {
                        if (functionNode.Value != null && functionNode.Value is VfdNodeBase && CanDoModuleSettingInHWConfig == false)
                        {
                            (functionNode.Value as VfdNodeBase)?.InitialUploadItem();
                        }
                        else if (CanDoModuleSettingInHWConfig == true && functionNode.Key == "ParameterSetting" && functionNode.Value != null && functionNode.Value is VfdNodeBase)
                        {
                            continue;
                        }
                        else if (CanDoModuleSettingInHWConfig == true && functionNode.Key == "HWCONFIG" && functionNode.Value != null && functionNode.Value is VfdNodeBase)
                        {
                            this.HardwareConfig.InitialParameterUploadItem();
                        }
                        else
                        {
                            WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "functionNode.Value is null, Node Key:" + functionNode.Key);
                        }
                    }
                }
                else if (FunctionNode == null)
                {
                    WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "FunctionNode is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, string.Empty, ex);
            }
        }

        public override void InitialDownloadItem()
        {
            try
            {
                if (deviceDownloadItem == null)
                {
                    deviceDownloadItem = DownloadItem;
                }

                DownloadItem.ResetAllDownloadItemAllStatus(deviceDownloadItem);

                if (base.IsConnected)
                {

                    // A connected COMMGR link with bypass enabled gets a warning as the download
                    // description; any other connected link gets an empty description.
                    if (vfdResource.Communication.Setup.ConnectorInterface.Equals(ConnectorInterfaceType.COMMGR) &&
                        vfdResource.Communication.Setup.CommgrSetup.SetupData.EnableBypass == true)
                    {
                        deviceDownloadItem.Description = Language.COM_PROJECT_DOWLOAD_BYPASS_WARNING_MESSAGE;
                    }
                    else
                    {
                        deviceDownloadItem.Description = string.Empty;
                    }
                    deviceDownloadItem.CheckStatus = CheckStatus.None;
                }
                else
                {
                    deviceDownloadItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
                    deviceDownloadItem.CheckStatus = CheckStatus.Failure;
                }

                deviceDownloadItem.IsExpanded = false;

                if (FunctionNode != null)
                {
                    foreach (KeyValuePair<string, IToolNode> functionNode in FunctionNode)
                    {
                        if (functionNode.Value != null && functionNode.Value is VfdNodeBase && CanDoModuleSettingInHWConfig == false)
                        {
                            (functionNode.Value as VfdNodeBase)?.InitialDownloadItem();
                        }
                        else if (CanDoModuleSettingInHWConfig == true && functionNode.Key == "ParameterSetting" && functionNode.Value != null && functionNode.Value is VfdNodeBase)
                        {
                            continue;
                        }
                        else if (CanDoModuleSettingInHWConfig == true && functionNode.Key == "HWCONFIG" && functionNode.Value != null && functionNode.Value is VfdNodeBase)
                        {
                            this.HardwareConfig.InitialParameterDownloadItem();
                        }
                        else
                        {
                            WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "functionNode.Value is null, Node Key:" + functionNode.Key);
                        }
                    }
                }
                else if (FunctionNode == null)
                {
                    WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "FunctionNode is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, string.Empty, ex);
            }
        }

        /// <summary>
        /// Recounts on every child progress change while downloading. A child counts as done when
        /// it is Success, or Warning with progress "100%". For example, three selected children
        /// with one Success, one Warning at "100%" and one still running give "…: 2/3".
        /// </summary>
        private void ChildrenDownloadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Progress" && DownloadItem.Status == DownloadStatus.Downloading)
            {
                // update progress
                var children = DownloadItem.ChildItems.Where(x => x.IsSelected != false).ToList();
                DownloadItem.Progress = ($"{Language.COM_DOWNLOAD_DOWNLOADING}: {children.Count(x => x.Status == DownloadStatus.Success || (x.Status == DownloadStatus.Warning && x.Progress == "100%"))}/{children.Count}");
            }
        }

        /// <summary>
        /// Same recount for uploads, with the same rule for Success and Warning at "100%".
        /// </summary>
        private void ChildrenUploadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Progress" && UploadItem.Status == UploadStatus.Uploading)
            {
                // update progress
                var children = UploadItem.ChildItems.Where(x => x.IsSelected != false).ToList();
                UploadItem.Progress = ($"{Language.COM_UPLOAD_UPLOADING}: {children.Count(x => x.Status == UploadStatus.Success || (x.Status == UploadStatus.Warning && x.Progress == "100%"))}/{children.Count}");
            }
        }

        /// <summary>
        /// Once the device item leaves Downloading, the child handlers and this handler are
        /// removed, so the next StartDownloadToDevice subscribes again without doubling them.
        /// </summary>
        private void DownloadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (DownloadItem.Status == DownloadStatus.Downloading)
                return;

            foreach (var child in DownloadItem.ChildItems.Where(x => x.IsSelected != false))
                child.PropertyChanged -= ChildrenDownloadItem_PropertyChanged;

            DownloadItem.PropertyChanged -= DownloadItem_PropertyChanged;
        }

        /// <summary>
        /// The getter is read and its value discarded, so whatever work it does happens before any
        /// tool parses its XML.
        /// </summary>
        private void InitialTreeNodeForProgrammingNodeLoadFile()
        {
            _ = base.DeviceTreeNode;
        }

        /// <summary>
        /// Upload counterpart: it unhooks once the upload item is no longer Uploading.
        /// </summary>
        private void UploadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (UploadItem.Status == UploadStatus.Uploading)
                return;

            foreach (var child in UploadItem.ChildItems.Where(x => x.IsSelected != false))
                child.PropertyChanged -= ChildrenUploadItem_PropertyChanged;

            UploadItem.PropertyChanged -= UploadItem_PropertyChanged;
        }
        #endregion

        #region OnDataChanged

        /// <summary>
        /// Maps the sender's type to a SourceId and raises the base data change under the device
        /// name. The checks run in the order shown, and unknown senders count as Device. A changed
        /// VfdParameter also refreshes the station-number property.
        /// </summary>
        private void OnDataChanged(object sender, EventArgs e)
        {
            SourceId source = SourceId.UnKnown;

            if (sender is IVfdCommunication)
            {
                source = SourceId.Communication;
            }
            else if (sender is VfdOscilloscope)
            {
                source = SourceId.Oscilloscope;
            }
            else if (sender is IVfdParameterSetting || sender is VfdParameter)
            {
                source = SourceId.ParameterSetting;
                if (sender is VfdParameter && UpdateParameterSettingRelatedProperty(sender as VfdParameter) == false)
                {
                    VfdDevice.WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "UpdateParameterSettingRelatedProperty is failed");
                }
            }
            else if (sender is VfdSystemInfoManager)
            {
                source = SourceId.SystemErrorInfo;
            }
            else if (sender is VfdHardwareConfig)
            {
                source = SourceId.HardwareConfig;
            }
            else
            {
                source = SourceId.Device;
            }
            base.OnDataChanged(this.Name, source);
        }

        /// <summary>
        /// Any saved communication setup is reported as a communication data change for this
        /// device; both arguments are ignored.
        /// </summary>
        private void OnCommunicationDataChanged(IDeviceCommunicationSetup arg1, ModbusComm arg2)
        {
            base.OnDataChanged(this.Name, SourceId.Communication);
        }

        /// <summary>
        /// On an unexpected link failure, an active monitor thread is aborted and Online mode
        /// turned off, and any existing download or upload tree is marked failed.
        /// </summary>
        private void Communication_UnpredictedFailOccurred(IDeviceCommunication obj)
        {
            if (monitorThread != null && this.IsOnLine == true)
            {
                monitorThread.Abort();
                this.Offline();
            }

            if (deviceDownloadItem != null)
            {
                DownloadHelper.SetDownloadFailure(deviceDownloadItem);
            }
            if (deviceUploadItem != null)
            {
                UploadHelper.SetUploadFailure(deviceUploadItem);
            }
        }

        /// <summary>
        /// Only IsSupportedParameterBackup is forwarded, as a change of EnableBackupRestore.
        /// </summary>
        private void Communication_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSupportedParameterBackup")
            {
                base.OnDataChanged("EnableBackupRestore", SourceId.Device);
            }
        }

        /// <summary>
        /// Turns Online mode off when the link is about to disconnect; the PLC online state is not
        /// touched here.
        /// </summary>
        private void OnCommunicationDisconnecting(object sender, EventArgs e)
        {
            if (monitorThread != null && this.IsOnLine == true)
            {
                this.Offline();
            }
        }

        /// <summary>
        /// Forwards IsCapturing changes as oscilloscope data changes; other oscilloscope properties
        /// are ignored.
        /// </summary>
        private void Oscilloscope_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsCapturing")
            {
                base.OnDataChanged("IsCapturing", SourceId.Oscilloscope);
            }
        }

        /// <summary>
        /// Chains the programming download after the parameter download. Because the flag is
        /// cleared before starting, this happens once per StartDownloadToDevice, and series without
        /// a PLC function return at once. The programming node is copied to a local before
        /// Task.Run, so the background task keeps its reference even if the property changes later.
        /// </summary>
        private async void ParameterSetting_OnDownloadToDeviceFinished(IToolNode functionNode, bool result)
        {
            if (HasPlcFunction == false)
                return;

            if (downloadPrograommingAfterParameterSetting == true)
            {
                downloadPrograommingAfterParameterSetting = false;
                var programming = Programming;
                if (programming == null)
                    return;

                await Task.Run(() => programming.StartDownloadToDeviceAsync(default));
            }
        }

        /// <summary>
        /// Upload counterpart, guarded by uploadProgrammingAfterPrarmeterSetting and running
        /// StartUploadFromDeviceAsync on the thread pool.
        /// </summary>
        private async void ParameterSetting_OnUploadFromDeviceFinished(IToolNode functionNode, bool result)
        {
            if (HasPlcFunction == false)
                return;

            if (uploadProgrammingAfterPrarmeterSetting == true)
            {
                uploadProgrammingAfterPrarmeterSetting = false;
                var programming = this.Programming;
                if (programming == null)
                    return;

                await Task.Run(() => programming.StartUploadFromDeviceAsync(default));
            }
        }

        /// <summary>
        /// Copies the buffered text of the station-number parameter into
        /// ParameterSettingStationNumber when it differs; other parameters leave it unchanged.
        /// Returns false only when the parameter or the parameter setting is null.
        /// </summary>
        private bool UpdateParameterSettingRelatedProperty(VfdParameter parameter)
        {
            bool result = true;

            if (parameter != null && this.ParameterSetting != null)
            {
                if (IsParameterSettingStationNumber(parameter, this.ParameterSetting) && ParameterSettingStationNumber != parameter.BufferValueText)
                {
                    ParameterSettingStationNumber = parameter.BufferValueText;
                }
            }
            else
            {
                if (parameter == null)
                {
                    WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "parameter is null");
                }
                if (this.ParameterSetting == null)
                {
                    WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "ParameterSetting is null");
                }
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The station-number parameter is looked up by address on VP3000 and by GetParameter(9, 0)
        /// on every other series. Null inputs are logged and give false.
        /// </summary>
        private bool IsParameterSettingStationNumber(VfdParameter parameter, VfdParameterSettingBase parameterSetting)
        {
            bool result = false;

            if (parameter != null && parameterSetting != null)
            {
                if (vfdResource.SeriesIdCode == VfdSeriesIdCode.VP3000 && parameter == parameterSetting.GetParameterByAddress(5505))
                {
                    result = true;
                }
                else if (vfdResource.SeriesIdCode != VfdSeriesIdCode.VP3000 && parameter == parameterSetting.GetParameter(9, 0))
                {
                    result = true;
                }
            }
            else if (parameter == null)
            {
                WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "parameter is null");
            }
            else
            {
                WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, "parameterSetting is null");
            }

            return result;
        }

        #endregion

        #region private method

        /// <summary>
        /// Both icon helpers return fixed pack URIs, which the callers turn into BitmapImage glyphs
        /// on the dispatcher.
        /// </summary>
        private string GetDeviceOnlineIconPath()
        {
            var result = string.Empty;
            try
            {
                result = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Green_16x16.png";
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, string.Empty, ex);
            }

            return result;
        }

        private string GetDeviceOfflineIconPath()
        {
            var result = string.Empty;
            try
            {
                result = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_VFD_16x16.png";
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, VfdDevice.ERROR_TITLE_NAME, string.Empty, ex);
            }

            return result;
        }

        #endregion private method

        #region Firmware

        /// <summary>
        /// Builds text from two bytes: index 1 is the main part and index 0 the last part. Values
        /// below 100 give "main.last", so {5, 42} gives "42.5". From 100 up, the hex round-trip
        /// returns the same number, which is split into hundreds and remainder, so {3, 209} gives
        /// "2.9.3". Null input gives an empty string.
        /// </summary>
        public static string ToFirmwareVersionText(byte[] firmwareVersion)
        {
            string result = string.Empty;
            if (firmwareVersion != null)
            {
                if (firmwareVersion[1].ToString().Length < 3)
                {
                    result = firmwareVersion[1].ToString() + "." + firmwareVersion[0].ToString();
                }
                else
                {
                    int firmwareVer = int.Parse(firmwareVersion[1].ToString("X"), NumberStyles.HexNumber);
                    result = (firmwareVer / 100).ToString() + "." + (firmwareVer % 100).ToString() + "." + firmwareVersion[0].ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// check firmware vesion if it is used for protecting C2000 Plus
        /// </summary>
        /// <param name="qipFirmwareVersion">the real value from read C2000 QIP </param>
        /// <returns>true, it stand for firmware version is C2000 Plus. false it stand for others</returns>
        public static bool IsC2000PlusFirmwareVersion(string qipFirmwareVersion)
        {
            // Takes major and minor from the first two dot parts when there are at least three. A
            // test-major version passes only with the C2000 Plus test minor. Otherwise the text
            // before the last dot is parsed as a double in the current culture and compared with
            // 2.09: "2.10.1" gives 2.1 and passes, "2.08.0" gives 2.08 and fails.
            bool result = false;

            string firmwareVersionMainly = string.Empty;
            string firmwareVersionMinor = string.Empty;
            string _;

            string[] splitFirmwareVersion = qipFirmwareVersion.Split('.');

            if (splitFirmwareVersion.Length >= 3)
            {
                firmwareVersionMainly = splitFirmwareVersion[0];
                firmwareVersionMinor = splitFirmwareVersion[1];
                _ = splitFirmwareVersion[2];
            }

            if (firmwareVersionMainly.Equals(VFD_TEST_FIMWARE_VERSION_MAJOR))
            {
                result = firmwareVersionMinor.Equals(C2000_PLUS_TEST_FIRMWARE_VERSION_MINOR);
            }
            else
            {
                string firmwareVersionNumberText = qipFirmwareVersion.Substring(0, qipFirmwareVersion.LastIndexOf('.'));
                if (double.TryParse(firmwareVersionNumberText, out double firmwareVersionNumber) && (firmwareVersionNumber >= C2000_PLUS_FIRMWARE_VERSION))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// check firmware vesion if it is used for protecting C2000
        /// </summary>
        /// <param name="qipFirmwareVersion">the real value from read C2000 QIP </param>
        /// <returns>true, it stand for firmware version is C2000. false it stand for others</returns>
        public static bool IsC2000FirmwareVersion(string qipFirmwareVersion)
        {
            // Mirror of IsC2000PlusFirmwareVersion. The test-major case checks the C2000 test
            // minor, and other versions pass when the number before the last dot is below 2.09, so
            // "2.08.0" passes and "2.9.3" (2.9) fails.
            bool result = false;

            string firmwareVersionMainly = string.Empty;
            string firmwareVersionMinor = string.Empty;
            string _;

            string[] splitFirmwareVersion = qipFirmwareVersion.Split('.');

            if (splitFirmwareVersion.Length >= 3)
            {
                firmwareVersionMainly = splitFirmwareVersion[0];
                firmwareVersionMinor = splitFirmwareVersion[1];
                _ = splitFirmwareVersion[2];
            }

            if (firmwareVersionMainly.Equals(VFD_TEST_FIMWARE_VERSION_MAJOR))
            {
                result = firmwareVersionMinor.Equals(C2000_TEST_FIRMWARE_VERSION_MINOR);
            }
            else
            {
                string firmwareVersionNumberText = qipFirmwareVersion.Substring(0, qipFirmwareVersion.LastIndexOf('.'));
                if (double.TryParse(firmwareVersionNumberText, out double firmwareVersionNumber) && (firmwareVersionNumber < C2000_PLUS_FIRMWARE_VERSION))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// True for codes of at least 16 characters whose last three characters are "FFF"; shorter
        /// codes give false.
        /// </summary>
        public static bool IsC2000ProductCode(string ddfProductCode)
        {
            bool result = false;

            if (ddfProductCode.Length >= 16)
            {
                result = ddfProductCode.Substring(ddfProductCode.Length - C2000_DDF_QIP_PRODUCT_CODE_LASTFIX.Length).Equals(C2000_DDF_QIP_PRODUCT_CODE_LASTFIX);
            }

            return result;
        }

        /// <summary>
        /// Replaces the last three characters of a code of at least 16 characters with "000" and
        /// keeps the rest as is. For a shorter code the output stays an empty string.
        /// </summary>
        public static bool GetC2000RealProductCode(string ddfProductCode, out string realQipProductCode)
        {
            bool result = false;
            realQipProductCode = string.Empty;

            if (ddfProductCode.Length >= 16)
            {
                realQipProductCode = ddfProductCode.Remove(ddfProductCode.Length - C2000_DDF_QIP_PRODUCT_CODE_LASTFIX.Length) +
                                                            C2000_REAL_QIP_PRODUCT_CODE_LASTFIX;
            }

            return result;
        }

        /// <summary>
        /// Reverse of GetC2000RealProductCode: the last three characters of a code of at least 16
        /// characters become "FFF", and a shorter code leaves the output empty.
        /// </summary>
        public static bool GetC2000DDFProductCode(string qipProductCode, out string ddfProductCode)
        {
            bool result = false;
            ddfProductCode = string.Empty;
            if (qipProductCode.Length >= 16)
            {
                ddfProductCode = qipProductCode.Remove(qipProductCode.Length - C2000_REAL_QIP_PRODUCT_CODE_LASTFIX.Length) +
                                                            C2000_DDF_QIP_PRODUCT_CODE_LASTFIX;
            }

            return result;
        }

        #endregion Firmware

        #endregion Method override

        #endregion Method

        #endregion Public Part
    }
}
