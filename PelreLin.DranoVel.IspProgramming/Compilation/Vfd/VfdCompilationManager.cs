using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Xml.Linq;
using BriroNex;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.IspProgramming.Upload;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Checker.Loop;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Compilation.Function.Allocation;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;
using PelreLin.DranoVel.Programming.Compilation.IspSystem.InitialValue;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.IspProgramming.Compilation.Vfd
{
    /// <summary>
    /// The compilation manager of a drive's built-in PLC program. A compile checks the project
    /// (DUTs, variables, duplicate addresses, FB and DUT cycles) and then hands it to the ISP
    /// compiler, whose result (execution code, IL, steps, usage) the CompilationResult keeps, saves
    /// in the project file and passes to the CompileSucess listeners. The download takes the
    /// execution code behind its 64-byte header; an uploaded execution code is turned back into the
    /// project.
    /// </summary>
    public class VfdCompilationManager : IspCompilationManager, ICompilationManager
    {
        private readonly string deviceName;
        private readonly ProgrammingProjectFunction projectFunction;
        private readonly VariableChecker variableChecker;
        private readonly VarAddressChecker addressChecker;
        private readonly ProjectCircularChecker circularChecker;
        private readonly DeviceInfoObject deviceInfo;
        private readonly string resourceFilePath;
        private readonly IErrorClickEventManager errorClickEventManager;
        private readonly CommProcessManager commProcessMgr;
        private readonly CompilationResult result;
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
        private (byte[] executionCode, List<string> ilCodeForUser) backUp;
        private volatile bool isCompiling;

        public VfdCompilationManager(string deviceName, ProgrammingProjectFunction projectFunction, VariableChecker variableChecker,
            VarAddressChecker addressChecker, ProjectCircularChecker circularChecker, DeviceInfoObject deviceInfo,
            string resourceFilePath, string tempFilePath, ErrorCodeDefinitionManager errorCodeDefManager,
            IErrorClickEventManager errorClickEventManager, CommProcessManager commProcessMgr)
        {
            this.deviceName = deviceName;
            this.projectFunction = projectFunction;
            this.variableChecker = variableChecker;
            this.addressChecker = addressChecker;
            this.circularChecker = circularChecker;
            this.deviceInfo = deviceInfo;
            this.resourceFilePath = resourceFilePath;
            this.TempFilePath = tempFilePath;
            this.errorClickEventManager = errorClickEventManager;
            this.commProcessMgr = commProcessMgr;
            this.result = new CompilationResult(errorCodeDefManager);
            this.result.CompileSucess += (sender, e) => this.CompileSucess?.Invoke(sender, e);
            if (this.Project != null)
            {
                this.Project.ProjectModified += this.ProgramModified;
            }
        }

        public event CompileResultEventHandler CompileSucess;

        public event Action IsCompileFinish;

        public bool UsingThread { get; set; } = true;

        public bool ShowOutPut { get; set; } = true;

        public bool ClearMsgBeforeStart { get; set; } = true;

        public bool ShowCompilingMessage { get; set; } = true;

        public bool IsCompiling => this.isCompiling;

        public bool IsCompiled => this.result.IsCompiled;

        public bool ContainDebugInfo => this.result.ContainDebugInfo;

        public byte[] ExecutionCode
        {
            get { return this.result.ExecutionCode; }
            set { this.result.ExecutionCode = value; }
        }

        public List<string> IlCodeForUser
        {
            get { return this.result.IlCodeForUser; }
            set { this.result.IlCodeForUser = value; }
        }

        public DutBuilder DutBuilder => this.projectFunction.DutBuilder;

        public byte[] InitialValueByteArray { get; set; }

        /// <summary>
        /// The address ranges (D, M, T, C) that the compiler allocates variables from; the drive's
        /// programming fills them by model.
        /// </summary>
        public AllocationResourceManager AllocationResourceManager { get; } = new AllocationResourceManager();

        public bool CanMachineTypeSupportOPCUATag => false;

        public int ErrorCount => this.result.ErrorMessageList == null ? 0 : this.result.ErrorCount;

        public string tempFileForUserPath { get; set; }

        /// <summary>
        /// A library project is compiled without a program of its own.
        /// </summary>
        public bool IsLibraryProject { get; set; }

        private ProgrammingProject Project => this.projectFunction?.ProgrammingProject;

        public AllocationResourceManager GetAllocationResourceRange()
        {
            return this.AllocationResourceManager;
        }

        public byte[] GetInitialValueCheckSum()
        {
            var data = this.InitialValueByteArray ?? new byte[0];
            return BitConverter.GetBytes(CommProcessUtilies.OldCheckSum(ref data, data.Length));
        }

        public void GenerateDownloadInitialValueByteArray()
        {
            this.InitialValueByteArray = new NewDownloadInitialValue(new IspVarTypeSizer(), this.Project, this.commProcessMgr, this.projectFunction.VarAddressManager).GenerateDownloadInitialValueByteArray();
        }

        public void BackUpCompilationResult()
        {
            this.backUp = (this.ExecutionCode, this.IlCodeForUser);
        }

        public void RestoreCompilationResult()
        {
            this.ExecutionCode = this.backUp.executionCode;
            this.IlCodeForUser = this.backUp.ilCodeForUser;
        }

        public uint GetExeCodeNewCheckSum()
        {
            var code = this.ExecutionCode ?? new byte[0];
            return CommProcessUtilies.NewCheckSum(ref code, code.Length, this.deviceInfo.HowManyByteOneStep, true);
        }

        public ushort GetExeCodeOldCheckSum()
        {
            var code = this.ExecutionCode ?? new byte[0];
            return (ushort)CommProcessUtilies.OldCheckSum(ref code, code.Length);
        }

        /// <summary>
        /// The 16-bit checksum the drive keeps of its program (D1003, compared when going online):
        /// the byte sum of the execution code.
        /// </summary>
        public ushort GetExeCodeDvpCheckSum()
        {
            return this.GetExeCodeOldCheckSum();
        }

        /// <summary>
        /// The 64-byte header, the execution code and, when given, the initial values.
        /// </summary>
        public byte[] GenerateExecutionCodeWithHeader(byte[] initialValueByteArray)
        {
            var code = this.ExecutionCode ?? new byte[0];
            var header = new ExecutionCodeHeader(this.Project.TaskManager, this.deviceInfo, code).GetHeaderContent();
            return header.Concat(code).Concat(initialValueByteArray ?? new byte[0]).ToArray();
        }

        public void AppendXml(XElement source)
        {
            this.result.AppendXml(source);
        }

        public void ParseXml(XElement source)
        {
            this.result.ParseXml(source);
        }

        public override void Compile(Action continueWith)
        {
            if (this.UsingThread)
            {
                Task.Run(() => this.StartCompile()).ContinueWith(t => continueWith?.Invoke(), TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                this.StartCompile();
                continueWith?.Invoke();
            }
        }

        public void Compile()
        {
            if (this.UsingThread)
            {
                Task.Run(() => this.StartCompile());
            }
            else
            {
                this.StartCompile();
            }
        }

        /// <summary>
        /// The checks a compile starts with, listed in the compiler's error list.
        /// </summary>
        public void Check()
        {
            this.ShowMessages(this.PreCheck(), true);
        }

        /// <summary>
        /// Every check: all stages run, not only up to the first that reports.
        /// </summary>
        public void AllCheck()
        {
            var errors = new List<ErrorMessage>();
            errors.AddRange(this.DutBuilder?.BuildAll(this.Project) ?? Enumerable.Empty<ErrorMessage>());
            errors.AddRange(this.variableChecker.CheckAllVariable(this.Project));
            errors.AddRange(this.addressChecker.CheckDuplicateAddress(this.Project));
            this.circularChecker.CheckHasCircularDenpendencyInFbPou(this.Project, out var fbErrors);
            errors.AddRange(fbErrors ?? Enumerable.Empty<ErrorMessage>());
            this.circularChecker.CheckHasCircularDenpendencyInDut(this.Project, out var dutErrors);
            errors.AddRange(dutErrors ?? Enumerable.Empty<ErrorMessage>());
            this.ShowMessages(errors, true);
        }

        public void Dispose()
        {
            if (this.Project != null)
            {
                this.Project.ProjectModified -= this.ProgramModified;
            }
        }

        /// <summary>
        /// A change of the program makes the compiled code stale: the next download or simulation
        /// compiles first.
        /// </summary>
        public void ProgramModified(object sender, ProjectModifiedEventArgs e)
        {
            this.result.ClearSucessResult();
        }

        public void ChangeTempFileForUserPath(string tempFileForUserPath)
        {
            this.tempFileForUserPath = tempFileForUserPath;
        }

        /// <summary>
        /// Turns an uploaded execution code back into the POUs of project (function blocks get the
        /// sub password).
        /// </summary>
        public bool RestoreProjectFormExeCode(byte[] uploadExeCode, string subPassword, ProgrammingProject project)
        {
            return new ExeCodeToProjectConverter(this.deviceName, this.resourceFilePath, this.TempFilePath).RestoreProjectFormExeCode(uploadExeCode, subPassword, project);
        }

        /// <summary>
        /// A request while a compile runs is dropped.
        /// </summary>
        private void StartCompile()
        {
            if (this.isCompiling)
            {
                return;
            }
            this.isCompiling = true;
            try
            {
                this.OnUi(() =>
                {
                    if (this.ClearMsgBeforeStart)
                    {
                        UIFrameworkManager.ErrorListManager.ClearItems(ErrorListType.Compiler);
                    }
                    if (this.ShowCompilingMessage)
                    {
                        this.AddInfo(UIFrameworkManager.LanguageManager.GetString("PRG_Compile_CompileStart") + " : " + this.deviceInfo.Name);
                    }
                });
                this.result.ClearAllResult();

                var errors = this.PreCheck().ToList();
                CompilationResultWrapper build = null;
                if (!errors.Any(x => x.ItemType == ErrorListItemType.Error) && !this.TryBuild(out build, errors))
                {
                    build = null;
                }
                this.result.TransferErrorMessageList(new List<ErrorMessageWrapper>());
                this.result.ErrorMessageList.AddRange(errors);
                if (build != null)
                {
                    this.result.TransferCompilationResult(build);
                }
                this.OnUi(() => this.ShowMessages(errors, this.ShowOutPut));
            }
            finally
            {
                this.isCompiling = false;
                this.IsCompileFinish?.Invoke();
            }
        }

        /// <summary>
        /// DUT build, variables, duplicate addresses, then FB and DUT cycles; the first stage that
        /// reports anything gives its messages alone.
        /// </summary>
        private ICollection<ErrorMessage> PreCheck()
        {
            var errors = this.DutBuilder?.BuildAll(this.Project).ToList() ?? new List<ErrorMessage>();
            if (errors.Count != 0)
            {
                return errors;
            }
            var variableErrors = this.variableChecker.CheckAllVariable(this.Project);
            if (variableErrors.Count != 0)
            {
                return variableErrors;
            }
            var addressErrors = this.addressChecker.CheckDuplicateAddress(this.Project).ToList();
            if (addressErrors.Count != 0)
            {
                return addressErrors;
            }
            if (this.circularChecker.CheckHasCircularDenpendencyInFbPou(this.Project, out var fbErrors))
            {
                return fbErrors.ToList();
            }
            if (this.circularChecker.CheckHasCircularDenpendencyInDut(this.Project, out var dutErrors))
            {
                return dutErrors.ToList();
            }
            return errors;
        }

        /// <summary>
        /// The ISP compiler (native, wrapped by PelreLin.DranoVel.Compiler.IspCompilerWrapper) turns the checked
        /// project, as the program writes it, into the drive's execution code.
        /// </summary>
        private bool TryBuild(out CompilationResultWrapper build, List<ErrorMessage> errors)
        {
            build = new PelreLin.DranoVel.Compiler.IspCompilerWrapper.IspCompilerWrapper().Compile(this.Project.GetXml().ToString());
            return build.executionCode != null;
        }

        private void ShowMessages(IEnumerable<ErrorMessage> messages, bool showLayout)
        {
            var list = messages.ToList();
            foreach (var item in list)
            {
                this.errorClickEventManager?.AppendErrorMessageClickEventAndDeviceId(item, this.deviceInfo.ID);
                item.CompilerType = ErrorListType.Compiler;
                UIFrameworkManager.ErrorListManager.AddItem(item);
            }
            this.AddInfo(UIFrameworkManager.LanguageManager.GetString("PRG_Compile_CompileComplete") + " : "
                + list.Count(x => x.ItemType == ErrorListItemType.Error) + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Compile_Errors") + ", "
                + list.Count(x => x.ItemType == ErrorListItemType.Warning) + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Compile_Warnings"));
            if (showLayout)
            {
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
            }
        }

        private void AddInfo(string text)
        {
            UIFrameworkManager.ErrorListManager.AddItem(new ErrorMessage { Description = text, ItemType = ErrorListItemType.Info, CompilerType = ErrorListType.Compiler });
        }

        private void OnUi(Action action)
        {
            if (this.dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                this.dispatcher.Invoke(DispatcherPriority.Normal, action);
            }
        }
    }
}
