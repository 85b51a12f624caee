/*
 * Runs a debug session against a connected device through the communication process manager, and
 * keeps the session state that the manager's completion events update. Each user command first
 * checks the connection, which raises CommErrorEvent on failure, and then sends one command.
 * Results come back through the event handlers, which update the local breakpoint list, the
 * current step and the run flags, and forward results to the device's debug adaptor. Several
 * commands wait briefly for their reply: they clear a completion flag, send the command, then spin
 * until a handler sets the flag or the timeout passes. Trace-into repeats itself from the
 * next-move handler until execution reaches a new location the UI can show.
 */
namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    using PelreLin.DranoVel.Communication.CommProcessMgr;
    using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
    using PelreLin.DranoVel.Communication.MonitorAdaptor;
    using PelreLin.DranoVel.Communication.Setup;
    using PelreLin.DranoVel.Programming.UI.Utility.Device;
    using PelreLin.DranoVel.Programming.Utility.Debug;
    using PelreLin.DranoVel.Programming.Utility.Language;
    using PelreLin.DranoVel.Threading;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows;

    /// <summary>
    /// DebugManager
    /// </summary>
    public class DebugManager : IDisposable, IDebugManger
    {
        /// <summary>
        /// The debug function
        /// </summary>
        private DebugFunction debugFunction = null;

        /// <summary>
        /// The communication process managemanet instance
        /// </summary>
        private CommProcessManager commProcessMgr;

        /// <summary>
        /// The device object
        /// </summary>
        private DeviceInfoObject deviceObject;

        /// <summary>
        /// The current step number
        /// </summary>
        private uint currentStepNum;

        /// <summary>
        /// Specifies whether is tracing into.
        /// </summary>
        private bool IsTracingInto;

        /// <summary>
        /// When true, the next-move handler keeps tracing into instead of reporting a position, and
        /// Judge_LabelCall may clear it once a captured MAR target returns through RET/SRET or
        /// reaches FEND.
        /// </summary>
        private bool isTraceUntilFend;

        /// <summary>
        /// Specifies whether the turn around from RET of not, default is false.
        /// </summary>
        private bool turnaroundFromRET; 

        /// <summary>
        /// Specifies the holder of compiler.
        /// </summary>
        private IspCompilationManager compiler;

        /// <summary>
        /// Get program location language event
        /// </summary>
        public Func<ProgramLocation, ProgrammingLanguage> GetProgramLocationLanguageEvent;

        /// <summary>
        /// runstate is stop or not
        /// </summary>
        private bool isStop;

        /// <summary>
        /// The state of debug manager running
        /// </summary>
        private RUN_STATE runState = RUN_STATE.RUN_STOP;

        /// <summary>
        /// specifies whether the stop debug is finished or not
        /// </summary>
        private bool isStopDebugFinished;

        /// <summary>
        /// specifies whether the clear All breakpoint is finished or not
        /// </summary>
        private bool isClearAllFinished;

        /// <summary>
        /// command trace into. - for check label call.
        /// the begin location when trace into.
        /// </summary>
        private ProgramLocation beginTraceintoLocation = 
            new ProgramLocation("This_Is_Initial_ProgramLocation_When_IDE_Enter_Debug_Mode_First_Time");

        /// <summary>
        /// Label text taken from a traced MAR line after its first four characters, for example
        /// "MAR SUB1" gives "SUB1"; it is emptied by Reset_LabelCall.
        /// </summary>
        private string targetLabel = string.Empty;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DebugManager" /> class.
        /// </summary>
        /// <param name="deviceObject">The device object.</param>
        /// <param name="debugFunction">The debug function.</param>
        /// <param name="commProcessMgr">The communication process manager.</param>
        /// <param name="compiler">The compiler.</param>
        public DebugManager(DeviceInfoObject deviceObject, DebugFunction debugFunction, CommProcessManager commProcessMgr,IspCompilationManager compiler)
        {
            this.deviceObject = deviceObject;
            this.debugFunction = debugFunction;

            // Routes the debug function's language lookups back through this manager, which
            // forwards them to GetProgramLocationLanguageEvent or falls back to
            // ProgrammingLanguage.All.
            debugFunction.GetProgramLocationLanguageEvent = this.GetProgramLocationLanguageHanlder;

            this.commProcessMgr = commProcessMgr;
            this.compiler = compiler;
            // A null manager leaves every handler unsubscribed. The single-round continue-run
            // event is not hooked here; ContinueRun adds it when needed.
            if (this.commProcessMgr != null)
            {
                this.commProcessMgr.OnFinishStartDebugEvent += this.OnDebug_StartDebugFinish;
                this.commProcessMgr.OnFinishAddBreakpointEvent += this.OnDebug_AddBreakPointFinish;
                this.commProcessMgr.OnFinishDeleteBreakpointEvent += this.OnDebug_DeleteBreakPointFinish;

                this.commProcessMgr.OnFinishNextMoveEvent += this.OnDebug_NextMoveFinish;
                this.commProcessMgr.OnEnterStartContinueRunEvent += this.OnDebug_EnterStartContinueRun;
                this.commProcessMgr.OnFinishStopDebugEvent += this.OnDebug_StopDebugFinish;
            }
        }

        /// <summary>
        /// Occurs when [communication error event].
        /// </summary>
        public event Action<VerifyCommgrResultType> CommErrorEvent;

        /// <summary>
        /// Determines whether [is commgr connected].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is commgr connected]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsCommgrConnected()
        {
            // With no manager this returns false without raising CommErrorEvent; otherwise every
            // result other than VERIFY_COMM_OK is reported through the event before returning
            // false.
            if (this.commProcessMgr != null)
            {
                var retVal = this.commProcessMgr.VerifyCommgrCommunication();
                if (retVal == VerifyCommgrResultType.VERIFY_COMM_OK)
                {
                    return true;
                }

                this.CommErrorEvent?.Invoke(retVal);
            }

            return false;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            if (this.commProcessMgr != null)
            {
                // Removes every handler the constructor added, plus the continue-run round handler
                // that ContinueRun may have added.
                this.commProcessMgr.OnFinishStartDebugEvent -= this.OnDebug_StartDebugFinish;
                this.commProcessMgr.OnFinishAddBreakpointEvent -= this.OnDebug_AddBreakPointFinish;
                this.commProcessMgr.OnFinishDeleteBreakpointEvent -= this.OnDebug_DeleteBreakPointFinish;

                this.commProcessMgr.OnFinishNextMoveEvent -= this.OnDebug_NextMoveFinish;
                this.commProcessMgr.OnFinishStopDebugEvent -= this.OnDebug_StopDebugFinish;
                this.commProcessMgr.OnEnterStartContinueRunEvent -= this.OnDebug_EnterStartContinueRun;
                this.commProcessMgr.OnFinishSingleRoundOfContinueRunEvent -= this.OnDebug_SingleRoundOfContinueRunFinish;
            }

            // Detaches the language callback so the debug function no longer calls back into this
            // instance.
            this.debugFunction.GetProgramLocationLanguageEvent = null;

            this.debugFunction = null;
            this.commProcessMgr = null;
        }

        /// <summary>
        /// Reload all break point. when foce stop / compile error / logoff successful.
        /// </summary>
        /// <returns></returns>
        public List<ProgramLocationInfo> ReloadBreakPoints()
        {
            List<ProgramLocationInfo> list = new List<ProgramLocationInfo>();

            // The location of the current step decides which breakpoint is marked as focused.
            ProgramLocation pos = this.debugFunction.GetLocationByStep((int)currentStepNum, false);

            foreach (var p in this.debugFunction.BreakPointList)
            {
                // For example, with breakpoints at locations A and B and execution stopped at B, A
                // is returned as SET and B as ON_FOCUS.
                if (p.Location.IsSameDebugLoction(pos))
                {
                    list.Add(new ProgramLocationInfo(p.Location, ProgramLocationInfo.BreakPointStatus.ON_FOCUS));
                }
                else
                {
                    list.Add(new ProgramLocationInfo(p.Location, ProgramLocationInfo.BreakPointStatus.SET));
                }
            }

            return list;
        }

        /// <summary>
        /// Resets the first step number to current step num.
        /// </summary>
        public void ResetCurrentStepToFirstStep()
        {
            // Asks the debug function for the first step, stores it as the current step, then
            // moves the editor view there.
            this.currentStepNum = this.debugFunction.GetFirstStepLocation();
            this.debugFunction.MoveToLocationByStep((int)currentStepNum);
        }

        /// <summary>
        /// Starts Debug job.
        /// </summary>
        public void StartDebug()
        {
            if (this.IsCommgrConnected())
            {
                // An empty step-to-code map means no compiled mapping exists yet, so the program
                // is compiled first and debugging starts from the compiler's completion callback.
                if (this.debugFunction.GetStepToCode().Count() == 0)
                {
                    this.compiler.Compile(() =>
                    {
                        this.commProcessMgr.ExeStartDebug();
                    });
                }
                else
                {
                    this.commProcessMgr.ExeStartDebug();
                }
            }
        }

        /// <summary>
        /// Stops the debug and offline.
        /// </summary>
        public void StopDebugAndOffline()
        {
            // The confirmation dialog is evaluated first, so the connection is checked only after
            // the user answers Yes.
            if (InqueryStopDebugMode && this.IsCommgrConnected())
            {
                this.Reset_TracingInto(); 
                this.StopContinueRun();

                // Gives the stop-continue-run command time to reach the device before the
                // breakpoints are cleared.
                Thread.Sleep(100);

                this.isClearAllFinished = false;
                this.commProcessMgr.ExeClearBreakpoints();
                // The SpinUntil results are ignored: debug mode is switched off and the offline
                // operation runs even if either reply timed out.
                SpinWait.SpinUntil(() =>
                {
                    return this.isClearAllFinished;
                }, 300);

                this.isStopDebugFinished = false;
                this.commProcessMgr.ExeStopDebug();
                SpinWait.SpinUntil(() =>
                {
                    return this.isStopDebugFinished;
                }, 1000);

                this.deviceObject.IsDebugMode = false;
                this.deviceObject.DeviceOperationHolder.OfflineOperation.Run(null);
            }
        }

        /// <summary>
        /// Stops the debug when disconnected.
        /// </summary>
        public void StopDebugWhenDisconnected()
        {
            // Changes only local state and sends no command, since the link is already gone; the
            // waiting flags are cleared so no earlier completion is mistaken for a new one.
            this.Reset_TracingInto();
            this.isStop = true;
            this.isClearAllFinished = false;
            this.isStopDebugFinished = false;
            // The run state and the device's debug flag are updated through InvokeHelper, and only
            // when it is supported.
            if (InvokeHelper.IsSupported)
            {
                InvokeHelper.Invoke(o =>
                {
                    this.runState = RUN_STATE.RUN_STOP;
                    this.deviceObject.IsDebugMode = false;
                }, null, false);
            }
        }

        /// <summary>
        /// Stops the debug.
        /// </summary>
        public void StopDebug()
        {
            if (InqueryStopDebugMode && this.IsCommgrConnected())
            {
                this.Reset_TracingInto();
                // Same sequence as StopDebugAndOffline, but it does not wait for the stop reply or
                // go offline; IsDebugMode is cleared later by OnDebug_StopDebugFinish.
                this.StopContinueRun();

                Thread.Sleep(100);

                this.isClearAllFinished = false;
                this.commProcessMgr.ExeClearBreakpoints();
                SpinWait.SpinUntil(() =>
                {
                    return this.isClearAllFinished;
                }, 300);

                this.commProcessMgr.ExeStopDebug();
            }
        }
        
        /// <summary>
        /// Asks whether to exit debug mode.
        /// </summary>
        private bool InqueryStopDebugMode
        {
            get
            {
                string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation");
                string text = UIFrameworkManager.LanguageManager.GetString("PRG_ARE_YOU_SURE_TO_EXIST_DEBUG_MODE");

                // Returns true only when the user picks Yes; any other result keeps the device in
                // debug mode.
                if (MessageBoxService.Show(
                    text,
                    caption,
                    string.Empty,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    ButtonType.YesNo) == MessageBoxResult.Yes)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Try get step by location.
        /// Then tell communication process to add some break point in the specific location.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns></returns>
        public bool TryAddBreakPoint(ProgramLocation location)
        {
            // The limit check comes first, so an over-limit request shows a warning and never
            // reaches the step lookup or the device.
            if (!this.debugFunction.IsAllowAddBreakPoint())
            {
                MessageBoxService.Show(
                    UIFrameworkManager.LanguageManager.GetString("PRG_MORE_THAN_BREAKPOINT_LIMITATION"),
                    UIFrameworkManager.LanguageManager.GetString("BOP_Error"),
                    MessageBoxImage.Exclamation);

                return false;
            }

            int stepValue = 0;
            // Maps the editor location to a device step number; the return value reports only this
            // lookup, not whether the device accepted the breakpoint.
            var retval = this.debugFunction.TryGetStepByLocation(location, out stepValue);

            if (retval && this.IsCommgrConnected())
            {
                this.Reset_TracingInto();

                // Step 0 is never sent to the device. A positive int always parses as uint, so
                // stepNum equals stepValue.
                if (stepValue > 0 && this.commProcessMgr != null)
                {
                    uint stepNum;
                    uint.TryParse(stepValue.ToString(), out stepNum);
                    this.deviceObject.DebugAdaptor.IsSetRstBreakPointFinished = false;
                    this.commProcessMgr.ExeAddBreakpoint(stepNum);
                    // Blocks for up to 300 ms until OnDebug_AddBreakPointFinish records the result
                    // and sets the adaptor flag; the local breakpoint list is updated in that
                    // handler, not here.
                    SpinWait.SpinUntil(() =>
                    {
                        return this.deviceObject.DebugAdaptor.IsSetRstBreakPointFinished;
                    }, 300);
                }
            }

            return retval;
        }

        /// <summary>
        /// Tries to delete break with the corresponding location. 
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns></returns>
        public bool TryDeleteBreakPoint(ProgramLocation location)
        {
            int stepValue = 0;
            var retval = this.debugFunction.TryGetStepByLocation(location, out stepValue);

            // Breakpoints whose location maps to step 0 or to no step are not sent; the lookup
            // result is still returned.
            if (retval && stepValue > 0 && this.IsCommgrConnected())
            {
                this.Reset_TracingInto();

                this.deviceObject.DebugAdaptor.IsSetRstBreakPointFinished = false;
                this.commProcessMgr.ExeDeleteBreakpoint((uint)stepValue);
                // Waits up to 300 ms for OnDebug_DeleteBreakPointFinish, which removes the
                // breakpoint locally and sets the flag.
                SpinWait.SpinUntil(() =>
                {
                    return this.deviceObject.DebugAdaptor.IsSetRstBreakPointFinished;
                }, 300);
            }

            return retval;
        }

        /// <summary>
        /// Clears all break points.
        /// </summary>
        public void ClearAllBreakPoints()
        {
            // If debugFunction is null, the comparison is against null and is false, so nothing
            // happens. An empty list skips the dialog entirely.
            if (this.debugFunction?.BreakPointList.Count() > 0 &&
                this.InqueryClearAllBreakPoints && this.IsCommgrConnected())
            {
                this.Reset_TracingInto();

                // Does not wait; the reply arrives in OnDebug_DeleteBreakPointFinish with
                // UInt32.MaxValue, which clears the local list.
                this.commProcessMgr.ExeClearBreakpoints();
            }
        }

        /// <summary>
        /// Inquery Clear All Points
        /// </summary>
        private bool InqueryClearAllBreakPoints
        {
            get
            {
                string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation");
                string text = UIFrameworkManager.LanguageManager.GetString("PRG_ARE_YOU_SURE_TO_RELEASE_ALL_BREAK_POINTS");

                if (MessageBoxService.Show(
                    text,
                    caption,
                    string.Empty,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    ButtonType.YesNo) == MessageBoxResult.Yes)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Executes "next breakpoint".
        /// </summary>
        public void NextBreakpoint()
        {
            if (this.IsCommgrConnected())
            {
                this.Reset_TracingInto();
                // RUN_STEP keeps OnDebug_EnterStartContinueRun from reporting a continue-run start
                // for this command.
                this.runState = RUN_STATE.RUN_STEP;
                this.commProcessMgr.ExeNextBreakpoint();
            }
        }

        /// <summary>
        /// Get program location language from breakpointlitridge
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public ProgrammingLanguage GetProgramLocationLanguageHanlder(ProgramLocation location)
        {
            if (this.GetProgramLocationLanguageEvent != null)
            {
                return this.GetProgramLocationLanguageEvent(location);
            }

            return ProgrammingLanguage.All;
        }

        /// <summary>
        /// Executes "step over".
        /// </summary>
        public void StepOver()
        {
            if (this.IsCommgrConnected())
            {
                // The step after the current one decides whether this becomes a plain step-over or
                // a trace-into.
                uint nextStepNumber = (uint)(this.debugFunction.TryGetNextStep((int)this.currentStepNum));
                // 說明：[NextBreakpoint]指令是轉到下一個步驟，在此確認該步驟位置; 如果該步驟位置是Jump to next Step，則轉入[TraceInto]等候進程通知準備完成，或繼續Jump until ready。
                if (this.debugFunction.IsJumpToNextStep((int)nextStepNumber))
                {
                    // Tracing-into state is kept here, unlike the step-over path below, which
                    // resets it before sending ExeStepOver.
                    this.TraceInto(); return;
                }
                this.Reset_TracingInto();
                this.runState = RUN_STATE.RUN_STEP;
                this.commProcessMgr.ExeStepOver(nextStepNumber);
            }
        }

        /// <summary>
        /// Executes "trace into".
        /// </summary>
        public void TraceInto()
        {
            if (this.IsCommgrConnected())
            {
                // The begin location is captured only on the first call of a sequence; later calls
                // from the next-move handler keep it, so tracing can tell whether execution has
                // left it.
                if (!this.IsTracingInto)
                {
                    this.Init_TracingInto();
                }
                this.runState = RUN_STATE.RUN_STEP;
                this.commProcessMgr.ExeStepInto();
            }
        }

        /// <summary>
        /// Executes "step out".
        /// </summary>
        public void StepOut()
        {
        }

        /// <summary>
        /// Go to current Step.
        /// </summary>
        public void GoToCurrentStep()
        {
        }

        /// <summary>
        /// Gets the last step num.
        /// </summary>
        /// <returns></returns>
        public ProgramLocation GetCurrentStepNum()
        {
            // Returns the location of the current step, not the number, and null once Dispose has
            // cleared debugFunction.
            if (this.debugFunction != null)
            {
                return this.debugFunction.GetLocationByStep((int)this.currentStepNum, false);
            }

            return null;
        }

        /// <summary>
        /// Run until breakpoint.
        /// </summary>
        public void ContinueRun()
        {
            if (this.IsCommgrConnected())
            {
                // The handler is added only when nobody is subscribed. Each finished round then
                // calls ContinueRun again, so the run repeats until StopContinueRun removes the
                // handler.
                if (this.commProcessMgr?.OnFinishSingleRoundOfContinueRunEventCount == 0)
                {
                    this.commProcessMgr.OnFinishSingleRoundOfContinueRunEvent += this.OnDebug_SingleRoundOfContinueRunFinish;
                }

                this.Reset_TracingInto();
                
                // A pending stop makes this round RUN_STOP, so the enter-run handler does not
                // report a new start to the adaptor.
                if (this.isStop)
                {
                    this.runState = RUN_STATE.RUN_STOP;
                }
                else
                {
                    this.runState = RUN_STATE.RUN_START;
                }
                this.commProcessMgr.ExeStartContinueRun();
            }
        }

        /// <summary>
        /// Stops the continue run.
        /// </summary>
        public void StopContinueRun()
        {
            // The loop handler is removed even when already stopped, so no further round restarts
            // the run. This line needs a non-null commProcessMgr.
            this.commProcessMgr.OnFinishSingleRoundOfContinueRunEvent -= this.OnDebug_SingleRoundOfContinueRunFinish;
            // When isStop is already true, no second stop command is sent; isStop is cleared again
            // by the stop-debug or next-move handlers.
            if (!this.isStop)
            {
                if (this.IsCommgrConnected())
                {
                    this.Reset_TracingInto();
                    this.isStop = true;
                    this.runState = RUN_STATE.RUN_STOP;
                    this.commProcessMgr.ExeStopContinueRun();
                }
            }
        }

        /// <summary>
        /// Called when on finish start debug event.
        /// </summary>
        /// <param name="responseMessage">The response message.</param>
        /// <param name="status">The status.</param>
        private void OnDebug_StartDebugFinish(string responseMessage, ResultStatus status)
        {
            if (InvokeHelper.IsSupported)
            {
                // Debug mode is switched on, on the UI side, only when the device reports success.
                InvokeHelper.Invoke(o =>
                {
                    if (status == ResultStatus.Success)
                    {
                        this.deviceObject.IsDebugMode = true;
                    }
                }, true, false);
            }
        }

        /// <summary>
        /// Called when on finish stop debug event.
        /// </summary>
        /// <param name="responseMessage">The response message.</param>
        /// <param name="status">The status.</param>
        private void OnDebug_StopDebugFinish(string responseMessage, ResultStatus status)
        {
            if (InvokeHelper.IsSupported)
            {
                InvokeHelper.Invoke(o =>
                {
                    if (status == ResultStatus.Success)
                    {
                        this.deviceObject.IsDebugMode = false;
                    }
                }, true, false);
            }

            // These are set outside the invoke, so StopDebugAndOffline's wait ends even when
            // InvokeHelper is not supported.
            this.isStop = false;
            this.isStopDebugFinished = true;
        }

        /// <summary>
        /// Called when on finish add breakpoint event.
        /// </summary>
        /// <param name="responseMessage">The response message.</param>
        /// <param name="status">The status.</param>
        private void OnDebug_AddBreakPointFinish(string responseMessage, ResultStatus status)
        {
            Int32 nStepNum = Int32.MaxValue;
            ProgramLocation location = null;
            // On success, responseMessage carries the step number as decimal text; it is mapped
            // back to a location and added to the local list.
            if (status == ResultStatus.Success)
            {
                nStepNum = Convert.ToInt32(responseMessage);
                location = this.debugFunction.GetLocationByStep(nStepNum, false);
                this.debugFunction.TryAddBreakPoint(location);
            }
            // On failure, a null location is reported. The flag is set last, so a caller waiting
            // in TryAddBreakPoint resumes only after the local list is updated.
            this.deviceObject.DebugAdaptor.ReceiveAddBreakPointResult(location, status);
            this.deviceObject.DebugAdaptor.IsSetRstBreakPointFinished = true;
        }

        /// <summary>
        /// Called when on finish delete breakpoint event.
        /// </summary>
        /// <param name="responseMessage">The response message.</param>
        /// <param name="status">The status.</param>
        private void OnDebug_DeleteBreakPointFinish(string responseMessage, ResultStatus status)
        {
            Int32 nStepNum = Int32.MaxValue;
            ProgramLocation location = null;
            bool isDltAll = false;
            if (status == ResultStatus.Success)
            {
                // A reply of UInt32.MaxValue means every breakpoint was cleared; any other value
                // is the step number of a single deleted breakpoint.
                if (Convert.ToUInt32(responseMessage) == UInt32.MaxValue)
                {
                    isDltAll = true;
                    this.isClearAllFinished = true;
                }
                else
                {
                    nStepNum = Convert.ToInt32(responseMessage);
                    location = this.debugFunction.GetLocationByStep(nStepNum, false);
                    this.debugFunction.TryDeleteBreakPoint(location);
                }
            }

            // The clear-all path does not set IsSetRstBreakPointFinished; the single-delete path
            // does, so TryDeleteBreakPoint's wait can end.
            if (isDltAll)
            {
                this.debugFunction?.ClearBreakPoint();
                this.deviceObject.DebugAdaptor.ReceiveClearAllBreakPointsResult(status);
            }
            else
            {
                this.deviceObject.DebugAdaptor.ReceiveDeleteBreakPointResult(location, status);
                this.deviceObject.DebugAdaptor.IsSetRstBreakPointFinished = true;
            }
        }

        /// <summary>
        /// reload remote breakpoint when clear all breakpoint completed.
        /// </summary>
        /// <param name="responseMessage"></param>
        /// <param name="status"></param>
        private void OnDebug_ClearAllBreakPointsFinish(string responseMessage, ResultStatus status)
        {
            this.debugFunction?.ClearBreakPoint();
            this.deviceObject.DebugAdaptor.ReceiveClearAllBreakPointsResult(status);
        }

        /// <summary>
        /// Called when [on debug finish run until breakpoint].
        /// </summary>
        /// <param name="responseMessage">The response message.</param>
        /// <param name="status">The status.</param>
        private void OnDebug_SingleRoundOfContinueRunFinish(DebugModeInfo location, string responseMessage, ResultStatus status)
        {
            // Starts the next round, which is what keeps a continue-run going until the handler is
            // removed.
            this.ContinueRun();
        }

        /// <summary>
        /// Determines whether this instance can ui position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns>
        ///   <c>true</c> if this instance can ui position; otherwise, <c>false</c>.
        /// </returns>
        private bool CanUIPosition(ProgramLocation position)
        {
            return this.debugFunction.CanUIPosition(position);
        }

        /// <summary>
        /// Called when on debug finish slow mode.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="responseMessage">The response message.</param>
        /// <param name="status">The status.</param>
        private void OnDebug_NextMoveFinish(DebugModeInfo location, bool srcIsStop, string responseMessage, ResultStatus status)
        {
            // Every next-move reply is first reported to the adaptor as a stop-continue-run
            // result, even when no location follows.
            this.deviceObject.DebugAdaptor.ReceiveStopContinueRunResult(status);

            if (srcIsStop)
            {
                this.isStop = false;
            }
            
            // A reply without a location carries no position, so the current step and the view
            // stay unchanged.
            if (location == null)
            {
                return;
            }

            this.currentStepNum = location.StepNumber;

            // A device address of 0xFFFF is turned into -1, so it takes the same path as a
            // negative address below.
            if (location.UDeviceAddr == 0xFFFF)
            {
                location.UDeviceAddr = -1;
            }

            if (location.UDeviceAddr < 0)
            {
                this.debugFunction.MoveToLocationByStep((int)location.StepNumber);
            }
            else
            {
                // For example, an address of 3 moves the view to step StepNumber within "U3.0".
                string udv = "U" + location.UDeviceAddr.ToString() + ".0";
                this.debugFunction.MoveToLocationByStep((int)location.StepNumber, udv);
            }

            // The location is resolved before any step-0 adjustment, and in trace mode when
            // tracing into.
            var loc = this.debugFunction.GetLocationByStep((int)location.StepNumber, this.IsTracingInto);
            // A reply at step 0 leaves the stored current step at the step that follows step 0.
            if (location.StepNumber == 0)
            {
                this.currentStepNum = (uint)this.debugFunction.TryGetNextStep(0);
            }

            if (this.IsTracingInto)
            {
                this.Judge_LabelCall((int)location.StepNumber);
                // Tracing continues while execution is still at the start location, at a main
                // location of 99999 or more, in trace-until-FEND mode, or at a location the UI
                // cannot show; only then does TraceInto send another step-into.
                if (loc.IsSameDebugLoction(this.beginTraceintoLocation) || loc.MainLocation >= 99999
                    || this.isTraceUntilFend
                    || !this.CanUIPosition(loc))
                {
                    this.TraceInto();
                }
                else
                {
                    // Tracing ends here, and the adaptor receives the position that the trace
                    // stopped on.
                    this.Reset_TracingInto();
                    this.deviceObject.DebugAdaptor.ReceiveGoToPositionReadyResult(loc);
                }
            }
            else
            {
                this.deviceObject.DebugAdaptor.ReceiveGoToPositionReadyResult(loc);
            }
        }
        
        /// <summary>
        /// When continue run start, 1st round of it.
        /// </summary>
        /// <param name="status"></param>
        private void OnDebug_EnterStartContinueRun(ResultStatus status)
        {
            // Only RUN_START reports a start; rounds begun as RUN_STOP or RUN_STEP are not
            // reported.
            if (this.runState == RUN_STATE.RUN_START)
            {
                this.deviceObject.DebugAdaptor.ReceiveStartContinueRunResult(status);
            }
        }
        
        /// <summary>
        /// Inits the tracing into.
        /// </summary>
        private void Init_TracingInto()
        {
            if (!this.IsTracingInto)
            {
                // Captures the location of the current step before any step-into is sent, so the
                // next-move handler can compare against it.
                this.beginTraceintoLocation = this.debugFunction.GetLocationByStep((int)currentStepNum, false);
                this.IsTracingInto = true;
            }
        }

        /// <summary>
        /// Resets the tracing into.
        /// </summary>
        private void Reset_TracingInto()
        {
            // Does nothing when not tracing. Reset_LabelCall runs before IsTracingInto is cleared,
            // because it only acts while tracing.
            if (this.IsTracingInto)
            {
                this.Reset_LabelCall();
                this.IsTracingInto = false;
                this.beginTraceintoLocation = null;
            }
        }

        /// <summary>
        /// Judges the call label function.
        /// </summary>
        /// <param name="step"></param>
        private void Judge_LabelCall(int step)
        {
            string code;
            // Looks at the trimmed code line at this step. RET or SRET marks a return, and a MAR
            // line seen before any return records its target label.
            if (this.IsTracingInto && this.TryGetCodeByStep(step, out code))
            {
                string str = code.Trim();
                if (str == "SRET" || str == "RET")
                {
                    this.turnaroundFromRET = true;
                }

                if (!this.turnaroundFromRET && str.StartsWith("MAR"))
                {
                    this.targetLabel = str.Substring(4).Trim();
                }
                else if (this.isTraceUntilFend)
                {
                    // Ends trace-until-FEND once a label is recorded and the trace reaches FEND or
                    // has already passed a return; for example, "MAR SUB1", later "RET", then ends
                    // it.
                    if (!string.IsNullOrWhiteSpace(this.targetLabel) && (str == "FEND" || this.turnaroundFromRET))
                    {
                        this.Reset_LabelCall();
                    }
                }
            }
        }

        /// <summary>
        /// Reset the call label function.
        /// </summary>
        private void Reset_LabelCall()
        {
            if (this.IsTracingInto)
            {
                this.isTraceUntilFend = false;
                this.targetLabel = string.Empty;
                this.turnaroundFromRET = false;
            }
        }

        /// <summary>
        /// Tries the get code by step.
        /// </summary>
        /// <param name="step"></param>
        /// <param name="ilCode"></param>
        /// <returns></returns>
        private bool TryGetCodeByStep(int step, out string ilCode)
        {
            ilCode = string.Empty;
            var dic = this.debugFunction.GetStepToCode();
            if (dic != null)
            {
                List<int> allkeys = dic.Keys.ToList();
                // Takes the last key, in the dictionary's own order, that is not greater than
                // step. For example, with keys 0, 10 and 20, step 15 gives 10.
                int curkey = allkeys.LastOrDefault(x => step >= x);
                // A result of 0, either from a key of 0 or from no key at or below step, falls
                // back to the first key; with keys 0, 10 and 20, step 5 gives 0.
                if (curkey == 0)
                {
                    curkey = allkeys[0];
                }

                if (dic.TryGetValue(curkey, out ilCode))
                {
                    return true;
                }
            }
            return false;
        }        

        /// <summary>
        /// RUN_STATE
        /// </summary>
        private enum RUN_STATE
        {
            /// <summary>
            /// RUN_START is the only state in which OnDebug_EnterStartContinueRun forwards the
            /// start result.
            /// </summary>
            RUN_START,
            RUN_STEP,
            RUN_STOP
        }

    }
}
