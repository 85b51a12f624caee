/*
 * Bundles a compilation manager with debug, step positioning, program resource and online edit
 * helpers, and forwards check and compile requests to the manager. The constructor subscribes to
 * the manager's compile-success event so that debug info and program resources are produced, then
 * re-raises the event to this class's own subscribers. ProjectCompile switches the manager to a
 * synchronous, quiet compile and restores its flags afterwards. Dispose closes views, disposes the
 * helpers and the manager, and unhooks two of the event handlers.
 */
using System;
using PelreLin.Component.Common.Utils;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Compilation.Function.Allocation;
using PelreLin.DranoVel.Programming.Compilation.Function.Resource;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Security;



namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    /// <summary>
    /// Isp编译功能
    /// </summary>
    public class IspCompilationFunction : IDisposable
    {
        private ICompilationManager compiler;
        private DebugFunction debugFunction;
        private StepPositioningFunction stepPositioningFunction;
        private ProgResourceFunction progResourceFunction;
        private OnlineEditFunction onlineEditFunction;

        public event CompileResultEventHandler CompileSucess;


        /// <summary>
        /// Write-only pass-through; if no online edit helper was supplied, the assigned value is
        /// dropped.
        /// </summary>
        public DownloadProgOption DownloadProgrammingOption
        {
            set
            {
                if (onlineEditFunction != null)
                {
                    onlineEditFunction.DownloadProgrammingOption = value;
                }
            }
        }

        public IspCompilationFunction(ICompilationManager compiler, DebugFunction debugFunction, StepPositioningFunction stepPositioningFunction, ProgResourceFunction progResourceFunction, OnlineEditFunction onlineEditFunction)
        {
            this.compiler = compiler;
            this.debugFunction = debugFunction;
            this.stepPositioningFunction = stepPositioningFunction;
            this.progResourceFunction = progResourceFunction;
            this.onlineEditFunction = onlineEditFunction;
            // The step positioning helper is given the same manager instance that this class
            // compiles with.
            this.stepPositioningFunction.IspCompilationManager = compiler;
            this.compiler.CompileSucess += new CompileResultEventHandler(debugFunction.GenerateDebugInfo); //编译成功生成调试信息
            this.compiler.CompileSucess += new CompileResultEventHandler(progResourceFunction.GetCompileResult); //编译成功生程序资源
            this.compiler.CompileSucess += new CompileResultEventHandler(CompileSucessHandler);
        }

        public void ChangeTempFilePath(string tempFilePath)
        {
            // Only a manager that is an IspCompilationManager accepts this path; for any other
            // implementation the call does nothing.
            var temp = compiler as IspCompilationManager;
            if (temp != null)
            {
                temp.ChangeTempFilePath(tempFilePath);
            }
        }

        public void ChangeTempFileForUserPath(string tempFileForUserPath)
        {
            compiler.ChangeTempFileForUserPath(tempFileForUserPath);
        }

        /// <summary>
        /// Re-raises with the original sender, so subscribers see the compilation manager as
        /// sender, not this wrapper; the null check skips raising when nobody has subscribed.
        /// </summary>
        public void CompileSucessHandler(object sender, CompileResultEventArgs e)
        {
            if (CompileSucess != null)
            {
                CompileSucess(sender, e);
            }
        }

        public OnlineEditFunction OnlineEditFunction
        {
            get { return this.onlineEditFunction; }

        }

        public ICompilationManager IspCompilationManager
        {
            get { return this.compiler; }
        }

        public AllocationResourceManager AllocationResourceManager { get; set; }

        public DebugFunction DebugFunction
        {
            get { return this.debugFunction; }
        }

        public StepPositioningFunction StepPositioningFunction
        {
            get { return this.stepPositioningFunction; }
        }

        public ProgResourceFunction ProgResourceFunction
        {
            get { return this.progResourceFunction; }
        }

        public bool IsCompiling
        {
            get { return compiler.IsCompiling; }
        }

        /// <summary>
        /// 全部检查
        /// </summary>
        public void AllCheck()
        {
            compiler.AllCheck();
        }

        /// <summary>
        /// 检查
        /// </summary>
        public void Check()
        {
            compiler.Check();
        }

        /// <summary>
        /// 编译
        /// </summary>
        public void Compile()
        {
            // ProjectCompile leaves UsingThread false, so each Compile call sets it back to true
            // before starting.
            compiler.UsingThread = true;
            compiler.Compile();
        }

        /// <summary>
        /// 编译
        /// </summary>
        /// <param name="continueWith"></param>
        public void Compile(Action continueWith)
        {
            compiler.UsingThread = true;
            compiler.Compile(continueWith);

        }

        /// <summary>
        /// 工程编译（加上IO信号）
        /// </summary>
        public void ProjectCompile()
        {
            // The finally block restores the message and display flags even if Compile throws;
            // UsingThread is left false rather than true.
            try
            {
                // Keeps messages from earlier steps instead of clearing them before this compile.
                this.compiler.ClearMsgBeforeStart = false; //不清空消息
                this.compiler.UsingThread = false; //不开启线程
                this.compiler.ShowCompilingMessage = false;

                this.compiler.Compile();
            }
            finally
            {
                this.compiler.ClearMsgBeforeStart = true; //清空消息
                this.compiler.UsingThread = false; //不开启线程
                this.compiler.ShowCompilingMessage = true;
            }
        }


        /// <summary>
        /// Views are closed before the program resource helper is disposed.
        /// </summary>
        public void Dispose()
        {
            this.ProgResourceFunction?.CloseAllView();
            this.debugFunction?.Dispose();
            this.onlineEditFunction?.Dispose();
            this.compiler?.Dispose();
            this.progResourceFunction?.Dispose();
            // The handlers are removed only when all three references are present; removing a
            // freshly built delegate works because delegates compare equal by target and method.
            if (this.compiler != null && this.debugFunction != null && this.progResourceFunction != null)
            {
                this.compiler.CompileSucess -= new CompileResultEventHandler(debugFunction.GenerateDebugInfo); //编译成功生成调试信息
                this.compiler.CompileSucess -= new CompileResultEventHandler(progResourceFunction.GetCompileResult); //编译成功生程序资源
            }

            // Clearing the fields makes later forwarding calls on this instance fail instead of
            // reaching disposed helpers.
            this.debugFunction = null;
            this.onlineEditFunction = null;
            this.compiler = null;
            this.stepPositioningFunction = null;
        }
    }
}
