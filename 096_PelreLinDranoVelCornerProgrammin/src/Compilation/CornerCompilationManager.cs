/*
 * Builds a programming project with the Corner compiler and reports the outcome to the IDE's
 * compiler error list. Compile optionally shows a busy overlay, then runs StartCompile on a
 * background task or inline. StartCompile refuses to re-enter while IsCompiling is set and runs an
 * externally supplied axis pre-check. CompileProcess then clears old results, regenerates the
 * project XML on the UI thread and calls CornerCompile, which opens a compiler session, compiles
 * dependent libraries, fills the symbol table and ends the session. Compiler exceptions become
 * ErrorMessage items in compilationErrors. ShowCompilationResult then lists the messages, raises
 * the success and finish events and prints a summary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Corner;
using Corner.Model;
using PelreLin.DranoVel.Programming.Checker.Loop;
using PelreLin.DranoVel.CornerProgramming.Checker.Tag;
using PelreLin.DranoVel.CornerProgramming.Debugger;
using PelreLin.DranoVel.CornerProgramming.Project;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Translation;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Output;

namespace PelreLin.DranoVel.CornerProgramming.Compilation
{
    /// <summary>
    /// 編譯管理
    /// </summary>
    public class CornerCompilationManager : IDisposable
    {
        #region 私有成員

        private readonly object eventLock = new object();
        private readonly object compileLock = new object();

        /// <summary>
        /// Supplied by SetAxisCompileEvent; AxisCompilationPreCheck invokes it before compiling,
        /// and any Error-type item it returns stops the build.
        /// </summary>
        private event Func<List<ErrorMessage>> axisCompileEvent;
        /// <summary>
        /// Supplied by SetEncoderAxisAddresAsciiEvent and invoked by AxisCompile after a successful
        /// Corner compile.
        /// </summary>
        private event Func<Device> encoderAxisAddressEvent;

        /// <summary>
        /// 需要被編譯 POU 的名稱 (所有DutDropCodeObject跟PouObjectID)
        /// </summary>
        private List<IecType> funToBeCompliedList = new List<IecType>();
        /// <summary>
        /// Dependent libraries already compiled and copied by this manager; ClearCompiledResult
        /// does not reset it, so a standard project rebuilds each library only on its first compile
        /// with this instance.
        /// </summary>
        private HashSet<ILibraryObject> compiledLibraries = new HashSet<ILibraryObject>();
        #endregion

        #region 成員屬性

        /// <summary>
        /// 編譯前是否需要清除小視窗訊息
        /// </summary>
        public bool ClearMsgBeforeStart { get; set; } = true;

        /// <summary>
        /// 啟動編譯時是否顯示對話框讓使用者知道正在編譯中
        /// </summary>
        public bool ShowCompilingPopupMessage { get; set; } = true;


        /// <summary>
        /// When true, Compile runs the build on a new Task; when false, the build runs
        /// synchronously on the caller's thread.
        /// </summary>
        public bool UsingThread { get; set; } = true;

        public Corner.CornerC CornerCompiler
        {
            get { return cornerCompiler; }
        }

        /// <summary>
        /// Read by CornerCompile when the project type is LibraryProject, for the library title,
        /// version and namespace, so it must be set before compiling a library project.
        /// </summary>
        public ILibraryInformation LibInfo
        {
            get { return this.libraryInfo; }
            set { this.libraryInfo = value; }
        }

        #endregion Getter/Setter


        /// <summary>
        /// The constructor reads the tool paths from this value to build cornerCompiler, so
        /// replacing it later changes only the output folder and platform used afterwards, not the
        /// compiler's toolchain.
        /// </summary>
        public CornerBuildPath CornerBuildPath { get; set; }

        #region Constructor

        public CornerCompilationManager(CornerDebugger debugger, ProgrammingProject project,
            DeviceInfoObject deviceInfo, VariableChecker variableChecker, VarAddressChecker addressChecker, DutBuilder dutBuilder, ProjectCircularChecker projectCircularChecker,
            Func<string, string> getPlcVariableType, CornerBuildPath path, IErrorClickEventManager errorClickEventManager, IProgrammingProjectInfo projInfo, Func<object, string, ProgrammingProject> createProgrammingProjectByXml)
        {
            this.debugger = debugger;
            this.project = project;
            // Subscribing lets ProgramModified invalidate IsCompiled whenever an edit requires a
            // rebuild; Dispose removes the same handler.
            this.project.ProjectModified += new EventHandler<ProjectModifiedEventArgs>(ProgramModified);
            this.deviceInfo = deviceInfo;
            this.errorClickEventManager = errorClickEventManager;
            this.variableChecker = variableChecker;
            this.addressChecker = addressChecker;
            this.dutBuilder = dutBuilder;
            this.projectCircularChecker = projectCircularChecker;
            this.getPlcVariableType = getPlcVariableType;
            this.CornerBuildPath = path;
            this.compilationErrors = new CornerCompileResult();
            this.projectInfo = projInfo;
            this.CreateProgrammingProjectByXml = createProgrammingProjectByXml;

            // One compiler instance is reused by every later compile, download-file query and
            // package call. It shares the debugger's POU line tables.
            this.cornerCompiler = new Corner.CornerC(this.CornerBuildPath.CMakeInstallationPath, this.CornerBuildPath.ToolChainPath, path.CcAdvJsonPath, debugger.PouDebugLineTables);

            TagExtensions.Init();
        }
        #endregion

        #region 功能函式

        /// <summary>
        /// 是否已編譯過
        /// </summary>
        public bool IsCompiled { get; private set; }

        /// <summary>
        /// 是否正在編譯中
        /// </summary>
        public bool IsCompiling
        {
            get
            {
                // Reads and writes share compileLock, so callers on the UI thread and the compile
                // task see a consistent flag.
                lock (compileLock)
                {
                    return isCompiling;
                }
            }

            private set
            {
                lock (compileLock)
                {
                    isCompiling = value;
                    // Ties device editability to the build: the device cannot be edited while a
                    // compile is in progress.
                    deviceInfo.CanNotEdit = value;
                }
            }
        }

        /// <summary>
        /// is EtherCAT enabled in project settings
        /// </summary>
        public bool IsEtherCATEnabled { get; set; }


        /// <summary>
        /// Raised from ShowCompilationResult only when the compile has no errors. The arguments
        /// carry the shared compilationErrors object, which the next compile clears.
        /// </summary>
        public event CornerCompileSuccessEventHandler CompileSuccesEvent;
        /// <summary>
        /// Raised at the end of ShowCompilationResult whether or not errors were found. It is not
        /// raised when the axis pre-check stops the build.
        /// </summary>
        public event Action CompileFinishEvent;
        private readonly CornerDebugger debugger;
        private readonly ProgrammingProject project;
        private readonly DeviceInfoObject deviceInfo;
        private bool isCompiling;
        private readonly IProgrammingProjectInfo projectInfo;
        private ILibraryInformation libraryInfo;
        private readonly VariableChecker variableChecker;
        private readonly VarAddressChecker addressChecker;
        private readonly DutBuilder dutBuilder;
        private readonly ProjectCircularChecker projectCircularChecker;
        private readonly IErrorClickEventManager errorClickEventManager;
        private CornerCompileResult compilationErrors;

        private readonly Func<string, string> getPlcVariableType;
        private Corner.CornerC cornerCompiler;

        private Func<object, string, ProgrammingProject> CreateProgrammingProjectByXml;

        /// <summary>
        /// 開始進行編譯
        /// </summary>
        public void Compile(List<Device> deviceList)
        {
            // The overlay opened here is closed in StartCompile's finally block, including when
            // the build is skipped or stops early.
            if (ShowCompilingPopupMessage)
            {
                //開啟對話方塊讓使用者知道正在編譯中
                UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.LoadBegin, "PRG_Compile_Compiling") { IsLockFull = true });
            }

            if (UsingThread)
            {
                // The task is created and started explicitly, so Compile returns right away and
                // the UI thread stays free for the UiThreadDoItAndWaitUi calls StartCompile makes.
                var task = new Task(() =>
                {
                    StartCompile(deviceList);
                });

                task.Start();
            }
            else
            {
                StartCompile(deviceList);
            }
        }

        public void Compile(List<Device> deviceList, Action continueWith)
        {
            if (ShowCompilingPopupMessage)
            {
                //開啟對話方塊讓使用者知道正在編譯中
                UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.LoadBegin, "PRG_Compile_Compiling") { IsLockFull = true });
            }

            if (UsingThread)
            {
                var task = new Task(() =>
                {
                    StartCompile(deviceList);
                });

                // TaskScheduler.FromCurrentSynchronizationContext needs a synchronization context
                // on the calling thread, such as the UI thread, and throws otherwise. The
                // continuation has no options, so continueWith runs after the task however it
                // ended.
                task.ContinueWith(t =>
                {
                    continueWith.Invoke();
                }, TaskScheduler.FromCurrentSynchronizationContext());

                task.Start();

            }
            else
            {
                StartCompile(deviceList);
                // In the synchronous path continueWith is invoked directly after the build, on the
                // caller's thread.
                continueWith.Invoke();
            }
        }


        /// <summary>
        /// 取得下載檔案路徑
        /// </summary>
        /// <returns></returns>
        public List<string> GetDownloadFiles()
        {
            return cornerCompiler.GetDownloadFiles();
        }

        /// <summary>
        /// 打包下載檔案
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        public byte[] GenerateCompactDownloadBin(List<string> files)
        {
            return cornerCompiler.GenerateCompactDownloadBin(files);
        }

        /// <summary>
        /// Only the first handler is kept. Later calls are ignored until Dispose clears the field.
        /// </summary>
        public void SetAxisCompileEvent(Func<List<ErrorMessage>> func)
        {
            if (this.axisCompileEvent == null)
            {
                this.axisCompileEvent = func;
            }
        }

        /// <summary>
        /// Like SetAxisCompileEvent, this keeps only the first handler and ignores later calls
        /// while one is set.
        /// </summary>
        public void SetEncoderAxisAddresAsciiEvent(Func<Corner.Device> func)
        {
            if (this.encoderAxisAddressEvent == null)
            {
                this.encoderAxisAddressEvent = func;
            }
        }

        #endregion

        public void Dispose()
        {
            // A new delegate built from the same method compares equal to the one added in the
            // constructor, so this removes that subscription.
            this.project.ProjectModified -= new EventHandler<ProjectModifiedEventArgs>(ProgramModified);
            if (this.axisCompileEvent != null)
            {
                this.axisCompileEvent = null;
            }
        }

        #region Private Method

        private void StartCompile(List<Device> deviceList)
        {

            List<ErrorMessage> errors = new List<ErrorMessage>();

            // A second request that arrives while a build is running returns without doing
            // anything. Its finally block is never reached, so it does not close the overlay or
            // reset the flag.
            if (IsCompiling)
            {
                return;
            }

            IsCompiling = true;

            // The start message, and the optional clearing of old compiler items, finish before
            // any checks run.
            ThreadUtility.UiThreadDoItAndWaitUi(ShowStartCompileMessage);

            try
            {
                var checkErrors = AxisCompilationPreCheck();
                if (checkErrors != null)
                {
                    errors.AddRange(checkErrors);
                }

                // Only Error-type items stop the build. Warnings and info from the pre-check are
                // posted to the error list below and compiling continues.
                if (errors.Where(e => e.ItemType == ErrorListItemType.Error).Count() != 0)
                {
                    ThreadUtility.UiThreadDoItAndWaitUi(() => ShowPreCheckErrorMessage(errors));
                    // The finally block still runs after this return, so the overlay is closed as
                    // well.
                    IsCompiling = false;
                    return;
                }

                foreach (var errorItem in errors)
                {
                    errorClickEventManager.AppendErrorMessageClickEventAndDeviceId(errorItem, deviceInfo.ID);
                    errorItem.CompilerType = ErrorListType.Compiler;
                    UIFrameworkManager.ErrorListManager.AddItem(errorItem);
                }

                // Reached only when the axis pre-check reported no errors.
                CompileProcess(deviceList);

            }
            finally
            {
                ThreadUtility.UiThreadDoItAndWaitUi(() =>
                {
                    if (ShowCompilingPopupMessage)
                    {
                        //關閉正在編譯中的對話方塊
                        UIFrameworkManager.LoadingDecoratorManager.Stop(null);
                    }
                });

                IsCompiling = false;
            }
        }

        private void CompileProcess(List<Device> deviceList)
        {
            // Resets compilationErrors and the pending POU list so counts from an earlier build do
            // not carry over.
            ClearCompiledResult();

            // The XML is generated on the UI thread, and the compile thread waits for it before
            // CornerCompile reads the project.
            ThreadUtility.UiThreadDoItAndWaitUi(() => this.project.GetXmlForCompiler(true));
            PrjSettings cornerSettings = null;
            if (CornerCompile(deviceList, out cornerSettings))
            {
                // The device returned by the encoder-axis handler is not used here. The call only
                // runs the handler after a clean Corner compile.
                AxisCompile();
                // Device configuration is written only when CornerCompile succeeded, using the
                // settings it built, and goes into the build's output folder.
                cornerCompiler.GenerateDeviceConfig(cornerSettings, CornerBuildPath.OutputFilePath);
            }

            // Results are shown on the UI thread for both success and failure.
            ThreadUtility.UiThreadDoItAndWaitUi(ShowCompilationResult);
        }

        private bool OutputCornerCompilerMessages(XElement xml)
        {
            // The split accepts Windows, old Mac and Unix line endings, so each XML line becomes
            // its own entry whichever form the text uses.
            string[] SplitText = xml.ToString().Split(new string[] { Environment.NewLine, "\r\n", "\r", "\n" }, StringSplitOptions.None);
            // The file goes to the process's current directory and is overwritten on each call.
            File.WriteAllLines(System.IO.Path.Combine(Directory.GetCurrentDirectory(), "Compile.xml"), SplitText);
            foreach (string item in SplitText)
            {
                UIFrameworkManager.OutputManager.AppendLine(item);
            }

            return SplitText.Count() > 0;
        }


        private void ExecuteCornerCompileProject(ProgrammingProject prj, Corner.CornerC cornerCompiler, PrjSettings prjSettings, ProgrammingProjectType prjType, List<ILibraryObject> diaLibs)
        {
            // Symbols from dependent libraries are added first, so the project's own DUTs,
            // functions, FBs and programs can refer to them.
            prj.AddDepLibElementIntoSymbolTable(diaLibs);

            switch (prjType)
            {
                case ProgrammingProjectType.StandardProject:
                    prj.AddDutFcFbProgIntoSymbolTable();
                    // Only a standard project adds its variables and tasks, built from the devices
                    // in the settings. IsEtherCATEnabled is passed to that step.
                    prj.AddCurPrjVarTaskIntoSymbolTable(prjSettings.Devices, IsEtherCATEnabled);
                    break;
                case ProgrammingProjectType.LibraryProject:
                    prj.AddDutFcFbProgIntoSymbolTable();
                    break;
                default:
                    // Any project type other than standard or library is rejected here.
                    throw new ArgumentOutOfRangeException();
            }

            // Ends the compiler session opened by CompileBegin, for the platform named in
            // CornerBuildPath.
            cornerCompiler.CompileEnd(new CompilerOption(CornerBuildPath.CornerPlatform));

            foreach (var var in prj.GlobalVarManager.GlobalVarWorkSheetList)
            {
                foreach (var item in var.VariableWorkSheet)
                {
                    // Only variables whose address the compiler chose are updated. Addresses the
                    // user set by hand are left as they are.
                    if (item.Address.IsAddressAllocatedByCompiler())
                    {
                        string actualAddress = null;

                        // When the helper has no address for a variable name, the variable keeps
                        // its old address value.
                        if (ActualAddressHelper.TryGetActualAddressByVariableName(item.Name, out actualAddress))
                        {
                            item.Address = actualAddress;
                        }
                    }
                }
            }
        }


        private void PrepareLibraryContent(Corner.Library corLib, ILibraryObject diaLib)
        {
            // A library's sources are expected in a "content" folder beside its file. For example,
            // a library file in folder L gives sources under L/content.
            string CornerLibSources = Path.Combine(Path.GetDirectoryName(corLib.Path), "content");

            // Version comes from diaLib, so diaLib must also implement ILibraryInformation. No
            // devices or memory layout are passed for a dependent library.
            var setting = new PrjSettings(corLib.Name, ((ILibraryInformation)diaLib).Version, corLib.Namespace, CompilationTypes.DependentLibrary, null, corLib.SubLibraries, null);

            cornerCompiler.CompileBegin(setting, CornerLibSources);

            // diaLib must be a ProgrammingLibrary; its Project is compiled as a library project,
            // with its own dependencies resolved by the same rule.
            var lib = (diaLib as ProgrammingLibrary).Project;

            ExecuteCornerCompileProject(lib, cornerCompiler, setting, ProgrammingProjectType.LibraryProject, lib.GetDepLibsByDependencyResolutionRule());

        }

        private void CopyLibraryContentToOutputFolder(Corner.Library corLib)
        {
            // Copies compiled sources from the library's content/source folder to
            // output/library/<library name>, so each library gets its own folder under the project
            // output.
            string libCompiledContent = Path.Combine(Path.GetDirectoryName(corLib.Path), "content", "source");
            string binOutputFolder = Path.Combine(this.CornerBuildPath.OutputFilePath, "library", corLib.Name);
            DirectoryCopyButSkipBin(libCompiledContent, binOutputFolder);

        }

        /// <summary>
        /// Copies a directory tree, overwriting existing files. Subdirectories named "bin", in any
        /// letter case, are skipped at every level.
        /// </summary>
        private static void DirectoryCopyButSkipBin(string sourceDirName, string destDirName, bool copySubDirs = true)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                // A missing source folder stops the copy with an exception. Inside CornerCompile
                // this exception becomes a compile error.
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }

            // The name is upper-cased before comparing, so "bin", "Bin" and "BIN" are all
            // excluded. The root directory itself is never filtered.
            DirectoryInfo[] dirs = dir.GetDirectories().Where(d => d.Name.ToUpper() != "BIN").ToArray();

            // The destination is created when needed, so a first copy into an empty output folder
            // works.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, true);
            }

            // Each subfolder repeats the same filter and copy, so nested "bin" folders are skipped
            // too.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopyButSkipBin(subdir.FullName, temppath, copySubDirs);
                }
            }
        }


        /// <summary>
        /// 執行 Axis 軸編譯
        /// </summary>
        /// <returns></returns>
        private ICollection<ErrorMessage> AxisCompilationPreCheck()
        {
            //### 功能 ###
            //1.編譯前檢查軸設定
            return axisCompileEvent?.Invoke();
        }

        /// <summary>
        /// Returns null when no encoder-axis handler has been set.
        /// </summary>
        private Device AxisCompile()
        {
            return encoderAxisAddressEvent?.Invoke();
        }

        /// <summary>
        /// 執行 Corner 編譯
        /// </summary>
        /// <returns></returns>
        private bool CornerCompile(List<Device> deviceList, out PrjSettings settings)
        {
            // settings stays null if an exception occurs before a project type is chosen.
            // CompileProcess uses settings only when this method returns true.
            settings = null;
            try
            {
                // While this build runs, compiler messages are posted to the error list as Info
                // items. The finally block removes the handler.
                cornerCompiler.CompilerMessageEventHandler += CornerCompiler_CompilerMessageEventHandler;

                string projCompileTargetPath = null;
                List<ILibraryObject> depLibraries = project.GetDepLibsByDependencyResolutionRule();

                // The I, Q, M, D and R area sizes are passed to the compiler only for a standard
                // project.
                MemoryLayout memInfo = GetMemoryLayoutInfo();

                ProgrammingProjectType projType = projectInfo.ProjectType;
                switch (projType)
                {
                    case ProgrammingProjectType.StandardProject:
                        // A standard project compiles with a fixed version string, an empty
                        // namespace, the given device list and the converted dependent libraries.
                        settings = new PrjSettings(projectInfo.ProjectName, "0.0.0.0", "", CompilationTypes.Programming, deviceList, depLibraries.ConvertToCornerLibs(), memInfo);
                        projCompileTargetPath = this.CornerBuildPath.OutputFilePath;
                        cornerCompiler.CompileBegin(settings, projCompileTargetPath);

                        // The loop runs after the project's CompileBegin and before its
                        // ExecuteCornerCompileProject. Each library opens and ends its own
                        // session, and its sources are copied into the output.
                        foreach (var depLib in depLibraries)
                        {
                            if (!compiledLibraries.Contains(depLib))
                            {
                                Corner.Library corLib = depLib.ConvertToCornerLib();
                                PrepareLibraryContent(corLib, depLib);
                                CopyLibraryContentToOutputFolder(corLib);
                                // The library is marked only after it compiles and copies without
                                // an exception, so a failed library is retried on the next build.
                                compiledLibraries.Add(depLib);
                            }
                        }

                        break;
                    case ProgrammingProjectType.LibraryProject:
                        // A library project's name is made alphanumeric. It has no device list and
                        // no memory layout, and its output goes to the content folder of the
                        // project directory.
                        settings = new PrjSettings(libraryInfo.Title.ConvertToAlphanumeric(), libraryInfo.Version, libraryInfo.NameSpace, CompilationTypes.Library, null, depLibraries.ConvertToCornerLibs(), null);
                        projCompileTargetPath = Path.Combine(projectInfo.ProjectDriectory, "content");
                        cornerCompiler.CompileBegin(settings, projCompileTargetPath);
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }

                ExecuteCornerCompileProject(project, cornerCompiler, settings, projectInfo.ProjectType, depLibraries);
                // Corner compile success here.

            }
            catch (Corner.CompilerException e)
            {
                // The error position is mapped to an ErrorMessage in order: an IEC variable's own
                // message, a ready-made ErrorMessage, or a ladder object with its network index.
                // If there is no position, the line and column are used when the line is positive;
                // otherwise an empty message is created.
                ErrorMessage errMsg = null;
                if (e.GraphPosition != null)
                {
                    var iecVar = (e.GraphPosition as Corner.Model.IecVar);
                    if (iecVar != null)
                    {
                        errMsg = iecVar.GetErrorMessage();
                    }
                    else if (e.GraphPosition is ErrorMessage)
                    {
                        errMsg = e.GraphPosition as ErrorMessage;
                    }
                    else
                    {
                        errMsg = new ErrorMessage();
                        // Any other position type is treated as a ladder object with a network,
                        // linking the error to that object's GlobalId and network.
                        LdObjectWithNet obj = e.GraphPosition as LdObjectWithNet;
                        errMsg.Guid = obj.LdObject.GlobalId;
                        errMsg.Net = obj.NetworkIdx;
                        errMsg.Source = e.PouName;
                        errMsg.SourceType = SourceType.Pou;
                    }
                }
                else if (e.Line > 0)
                {
                    errMsg = new ErrorMessage();
                    errMsg.Line = e.Line;
                    errMsg.Column = e.Column;
                    errMsg.Source = e.PouName;
                    errMsg.SourceType = SourceType.Pou;
                }
                else
                {
                    errMsg = new ErrorMessage();
                }
                // Whatever the source, every compiler exception is recorded with this code and the
                // compiler's description, as an Error item.
                errMsg.ErrorCode = "0x1000";
                errMsg.Description = e.ErrorDescription;
                errMsg.ItemType = ErrorListItemType.Error;
                errMsg.CompilerType = ErrorListType.Compiler;
                compilationErrors.Add(errMsg);
            }
            catch (Exception e)
            {
                ErrorMessage errMsg = new ErrorMessage();
                errMsg.Description = e.StackTrace; // For CE debugging purpose.
                errMsg.ItemType = ErrorListItemType.Error;
                errMsg.CompilerType = ErrorListType.Compiler;
                errMsg.SourceType = SourceType.Pou;
                compilationErrors.Add(errMsg);
            }
            finally
            {
                if (cornerCompiler != null)
                {
                    cornerCompiler.CompilerMessageEventHandler -= CornerCompiler_CompilerMessageEventHandler;
                }

                // The IEC variable to message map is cleared after each build, whether it
                // succeeded or failed.
                TagExtensions.IecVarToErrorMessageDic.Clear();
            }

            // Success depends only on the error count, so warnings alone still mark the build as
            // compiled.
            if (compilationErrors.ErrorCount == 0)
            {
                IsCompiled = true;
            }
            else
            {
                IsCompiled = false;
            }

            return IsCompiled;
        }

        /// <summary>
        /// Wraps each compiler message as an Info item linked to this device and adds it to the
        /// error list as it arrives, outside compilationErrors, so it does not affect the error or
        /// warning counts.
        /// </summary>
        private void CornerCompiler_CompilerMessageEventHandler(object sender, Corner.MessageEventArgs e)
        {
            var msg = new ErrorMessage();
            msg.Description = e.Message;
            msg.ItemType = ErrorListItemType.Info;
            msg.CompilerType = ErrorListType.Compiler;
            msg.SourceType = SourceType.None;
            errorClickEventManager.AppendErrorMessageClickEventAndDeviceId(msg, deviceInfo.ID);
            msg.CompilerType = ErrorListType.Compiler;
            UIFrameworkManager.ErrorListManager.AddItem(msg);
        }

        private void CompileSuccess()
        {
            // Handlers receive the same result object this manager reuses, so they should read it
            // before another compile starts.
            CompileSuccesEvent?.Invoke(this, new CornerCompileSuccessEvenArgs(this.compilationErrors));
        }
        /// <summary>
        /// 編譯成功時 Show 編譯結果
        /// </summary>
        private void GetCompileSuccessResult()
        {
            // Runs the address steps, then raises CompileSuccesEvent. Only GetFbInstanceVarAddress
            // has a body.
            ClearAllSystemAddressInVar();
            GetProgramVarAddress();
            GetFunctionVarAddress();
            GetFbInstanceVarAddress();
            GetExecutionCode();
            CompileSuccess();
        }

        private void GetCompileErrorMessage()
        {
        }

        private void ShowCompilationResult()
        {
            // The compiler layout is shown before the messages are added, and again after the
            // summary.
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
            string msgStr;
            if (compilationErrors.ErrorCount == 0)
            {
                // With no errors but at least one warning, the list is posted before success
                // handling, so the warnings appear above the summary.
                if (compilationErrors.WarningCount != 0)
                {
                    ShowCompileErrorMessage();
                }
                GetCompileSuccessResult();
            }
            else
            {
                GetCompileErrorMessage();
                ShowCompileErrorMessage();
            }

            ErrorMessage msgEntity = new ErrorMessage();
            // Example: 0 errors and 2 warnings give the text "<CompileComplete> : 0 <Errors>, 2
            // <Warnings>", with each bracketed part taken from the language resources.
            msgStr = UIFrameworkManager.LanguageManager.GetString("PRG_Compile_CompileComplete") + " : " + compilationErrors.ErrorCount.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Compile_Errors") + ", " + compilationErrors.WarningCount.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Compile_Warnings");
            msgEntity.Description = msgStr;
            msgEntity.ItemType = ErrorListItemType.Info;
            msgEntity.CompilerType = ErrorListType.Compiler;

            UIFrameworkManager.ErrorListManager.AddItem(msgEntity);
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
            CompileFinishEvent?.Invoke();
        }

        /// <summary>
        /// 執行ProgramBuilder後才導入到輸出列表
        /// </summary>
        private void ShowCompileErrorMessage()
        {
            // Each recorded item gets click navigation for this device before it is added to the
            // list.
            foreach (var item in compilationErrors.ErrorMessageList)
            {
                errorClickEventManager.AppendErrorMessageClickEventAndDeviceId(item, deviceInfo.ID);
                item.CompilerType = ErrorListType.Compiler;
                UIFrameworkManager.ErrorListManager.AddItem(item);
            }
        }

        /// <summary>
        /// 清除上一次編譯留下來的資料
        /// </summary>
        private void ClearCompiledResult()
        {
            compilationErrors.ClearResult();
            // compiledLibraries is not cleared here, so cached library builds survive both
            // recompiles and project edits.
            funToBeCompliedList.Clear();
        }

        /// <summary>
        /// 顯示編譯開始訊息
        /// </summary>
        private void ShowStartCompileMessage()
        {
            if (ClearMsgBeforeStart)
            {
                // Only compiler entries are removed, and only when ClearMsgBeforeStart is true.
                UIFrameworkManager.ErrorListManager.ClearItems(ErrorListType.Compiler);
            }
            ErrorMessage msgEntity = new ErrorMessage();
            // The start line names the device being compiled.
            msgEntity.Description = UIFrameworkManager.LanguageManager.GetString("PRG_Compile_CompileStart") + " : " + deviceInfo.Name;
            msgEntity.ItemType = ErrorListItemType.Info;
            msgEntity.CompilerType = ErrorListType.Compiler;
            UIFrameworkManager.ErrorListManager.AddItem(msgEntity);
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
        }

        private void ShowPreCheckErrorMessage(IEnumerable<ErrorMessage> errors)
        {
            foreach (var item in errors)
            {
                errorClickEventManager.AppendErrorMessageClickEventAndDeviceId(item, deviceInfo.ID);
                item.CompilerType = ErrorListType.Compiler;
                UIFrameworkManager.ErrorListManager.AddItem(item);
            }

            ErrorMessage msgEntity = new ErrorMessage();
            // The count includes every item passed in, not only Error-type ones; StartCompile
            // passes all pre-check results.
            string msgStr = UIFrameworkManager.LanguageManager.GetString("PRG_Compile_CompileComplete") + " : " + errors.Count().ToString() + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Compile_Errors");
            msgEntity.Description = msgStr;
            msgEntity.ItemType = ErrorListItemType.Info;
            msgEntity.CompilerType = ErrorListType.Compiler;
            UIFrameworkManager.ErrorListManager.AddItem(msgEntity);
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
        }

        /// <summary>
        /// Runs the checks in stages: DUT build, variable check, FB/POU cycles, then DUT cycles. It
        /// returns as soon as a stage reports problems, so later stages run only when earlier ones
        /// pass. An empty list means every stage passed.
        /// </summary>
        private ICollection<ErrorMessage> CompilationPreCheck(ProgrammingProject programmingProject)
        {
            List<ErrorMessage> buildErrorList = new List<ErrorMessage>();

            var dutBuildResult = dutBuilder.BuildAll(programmingProject);
            if (dutBuildResult.Count() != 0)
            {
                buildErrorList.AddRange(dutBuildResult);
                return buildErrorList;
            }


            var variableCheckResult = variableChecker.CheckAllVariable(programmingProject);
            if (variableCheckResult.Count != 0)
            {
                buildErrorList.AddRange(variableCheckResult);
                return buildErrorList;
            }

            IEnumerable<ErrorMessage> circularDependencyErrors;
            bool hasCircularDependency;
            // The out parameter holds the cycle errors and is used only when the method reports a
            // cycle.
            hasCircularDependency = projectCircularChecker.CheckHasCircularDenpendencyInFbPou(programmingProject, out circularDependencyErrors);
            if (hasCircularDependency)
            {
                buildErrorList.AddRange(circularDependencyErrors);
                return buildErrorList;
            }

            hasCircularDependency = projectCircularChecker.CheckHasCircularDenpendencyInDut(programmingProject, out circularDependencyErrors);
            if (hasCircularDependency)
            {
                buildErrorList.AddRange(circularDependencyErrors);
                return buildErrorList;
            }

            return buildErrorList;
        }

        /// <summary>
        /// 取得可執行檔案之資料
        /// </summary>
        private void GetExecutionCode()
        {
        }

        private void ClearAllSystemAddressInVar()
        {
        }


        /// <summary>
        /// 取得程式中所有變數的時原始位址(從0開始標號)
        /// </summary>
        private void GetProgramVarAddress() { }


        /// <summary>
        /// 取得函式中所有變數的實體位址(從0開始標號)
        /// </summary>
        private void GetFunctionVarAddress() { }


        private void GetFbInstanceVarAddress()
        {
            // Regenerates the FB instance list from the project before walking it, so the walk
            // sees the current instances.
            project.FbInstanceManager.GenerateFbInstances();
            foreach (FbInstance instance in project.FbInstanceManager.FbInstanceList)
            {
                string varName = instance.FullInstancePath;
                // Each instance must have at least one entry in SourceList. Only instances whose
                // first source is a global worksheet take this branch.
                if (project.GlobalVarManager.IsVarWorkSheetExist(instance.SourceList[0]))
                {
                    string[] varNamePath = instance.FullInstancePath.Split('.');
                    // Replaces the first segment of the instance path. For example "GVL1.fb1.x"
                    // becomes "Global.fb1.x".
                    varNamePath[0] = "Global";
                    string path = string.Join(".", varNamePath);
                }
            }
        }

        /// <summary>
        /// <para>當Program內容有更新消息收到時觸發</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProgramModified(object sender, ProjectModifiedEventArgs e)
        {
            // Only edits flagged as needing a recompile reset the state. IsCompiled then stays
            // false until the next successful CornerCompile.
            if (e.IsNeedToReCompile)
            {
                // once the source was modified, clear corresponding compile result
                ClearCompiledResult();
                IsCompiled = false;
            }
        }


        private MemoryLayout GetMemoryLayoutInfo()
        {
            // variableChecker must be a CornerVariableChecker to provide the address manager for
            // the area sizes.
            var cvc = this.variableChecker as CornerVariableChecker;
            var memLayout = new MemoryLayout();
            var addressMgr = cvc.AddressManager;
            // For each of the IB, QB, MB, DB and RB areas, the first range's Count becomes the
            // size of that area. An area whose entry or first range is null keeps the default
            // size.
            var ib = addressMgr.AddressDictionary["IB"];
            if (ib != null)
            {
                var ri = ib.RangeCollection[0];
                if (ri != null)
                {
                    // Example: if the IB area's first range holds 256 entries, I_Size becomes 256.
                    memLayout.I_Size = ri.Count;
                }
            }
            var qb = addressMgr.AddressDictionary["QB"];
            if (qb != null)
            {
                var ri = qb.RangeCollection[0];
                if (ri != null)
                {
                    memLayout.Q_Size = ri.Count;
                }
            }
            var mb = addressMgr.AddressDictionary["MB"];
            if (mb != null)
            {
                var ri = mb.RangeCollection[0];
                if (ri != null)
                {
                    memLayout.M_Size = ri.Count;
                }
            }
            var db = addressMgr.AddressDictionary["DB"];
            if (db != null)
            {
                var ri = db.RangeCollection[0];
                if (ri != null)
                {
                    memLayout.D_Size = ri.Count;
                }
            }
            var rb = addressMgr.AddressDictionary["RB"];
            if (rb != null)
            {
                var ri = rb.RangeCollection[0];
                if (ri != null)
                {
                    memLayout.R_Size = ri.Count;
                }
            }

            return memLayout;
        }
        #endregion
    }
}
