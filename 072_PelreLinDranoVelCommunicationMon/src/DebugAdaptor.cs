/*
 * Wraps an IDebugManger so callers issue debugger commands through one object and learn the
 * outcomes through events. Command methods forward to the manager, and three of them first record
 * the operation in currentAction. The Receive… methods take results passed in from outside and
 * re-raise each one as its matching event. StartDebug depends on a CheckIfContainDebugInfo
 * subscriber, which decides whether to run the callback that actually starts debugging.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.Utility.Debug;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    public class DebugAdaptor
    {
        private IDebugManger debugManger;
        /// <summary>
        /// Only ClearAllBreakPoints, NextBreakPoint and StepOver write this field, and other
        /// commands leave the previous value in place. Before any of those three runs, it holds the
        /// enum default DBG_START (0).
        /// </summary>
        private DEBUG_OPERATION currentAction;

        public event Action<Action> CheckIfContainDebugInfo;               /* 檢查是否有需要偵錯的區塊 */
        public event StartDebugHandler ReceiveStartDebugStateEvent;        /* 開始Debug時收到的狀態 */
        public event AddBreakPointHandler ReceiveSetBreakPointStateEvent;   /* 設定中斷點時收到的狀態 */
        public event DeleteBreakPointHandler ReceiveUnsetBreakPointStateEvent;    /* 取消設定中斷點時收到的狀態 */
        public event ClearAllBreakPointsHandler ReceiveClearAllBreakPointsEvent;    /* 清除全部設定中斷點時收到的狀態 */
        public event StartContinueRunHandler ReceiveStartContinueRunEvent;         /* 開始連續執行時收到的狀態 */
        public event GoToPositionReadyHandler ReceiveGoToPositionReadyEvent;       /* 連續執行HWIN把目前暫停的步驟號傳回來 */
        public event StopContinueRunHandler ReceiveStopContinueRunEvent;         /* 停止連續執行時收到的狀態 */
        public event StopDebugHandler ReceiveStopDebugStateEvent;          /* 停止Debug時收到的狀態 */
        public DEBUG_OPERATION CurrentAction
        {
            get { return currentAction; }
        }
        public bool IsSetRstBreakPointFinished { get; set; } = true;

        public enum DEBUG_OPERATION
        {
            DBG_START = 0,
            DBG_TOGGLE_BREAKPOINT,
            DBG_CLEAR_ALL_BREAKPOINT,
            DBG_NEXT_BREAKPOINT,

            DBG_STEPOVER,
            DBG_TRACEINTO,
            DBG_STEPOUT,
            DBG_GO_TO_CURRENT_STEP,
            DBG_CONTINUE_RUN,
            DBG_STOP_CONTINUE_RUN,

            DBG_STOP,
            /// <summary>
            /// The explicit 11 matches what implicit numbering would give after DBG_STOP (10), so
            /// the values run 0 to 30 with no gaps. Inserting a member above this line would shift
            /// DBG_STOP to 11, and it would then share that value with CLEAR_BREAK_POINT.
            /// </summary>
            CLEAR_BREAK_POINT = 11,
            ClearAllBreakPoints,
            DEBUG_OPERATION_START,
            DEBUG_OPERATION_STEP_CLEARBREAKPOINT,
            DEBUG_OPERATION_STEP_CONTINUERUN,
            DEBUG_OPERATION_STEP_NEXTBREAKPOINT,
            DEBUG_OPERATION_STEP_SETUNSETBREAKPOINT,
            DEBUG_OPERATION_STEP_STEPOVER,
            DEBUG_OPERATION_STEP_STOP,
            DEBUG_OPERATION_STEP_TRACEINTO,
            DEBUG_OPERATION_STOP,
            DEBUG_RUN,
            DEBUG_STEP_OVER,
            Exit,
            GotoCurrentPos,
            NOP,
            Next,
            SetUnsetBreakPoint,
            StartMonitor,
            StopMonitor,
        };

        /// <summary>
        /// The manager is stored as given, and every command method below calls into it.
        /// </summary>
        public DebugAdaptor(IDebugManger debugManger)
        {
            this.debugManger = debugManger;
        }



        /// <summary>
        /// Each Receive… method passes its arguments unchanged to the current subscribers of its
        /// event. When no handler is attached, the null-conditional call drops the result silently.
        /// </summary>
        public void ReceiveStartDebugResult(ResultStatus status)
        {
            ReceiveStartDebugStateEvent?.Invoke(status);
        }

        public void ReceiveStopDebugResult(ResultStatus status)
        {
            ReceiveStopDebugStateEvent?.Invoke(status);
        }

        public void ReceiveAddBreakPointResult(ProgramLocation location, ResultStatus status)
        {
            ReceiveSetBreakPointStateEvent?.Invoke(location, status);
        }

        public void ReceiveDeleteBreakPointResult(ProgramLocation location, ResultStatus status)
        {
            ReceiveUnsetBreakPointStateEvent?.Invoke(location, status);
        }

        public void ReceiveClearAllBreakPointsResult(ResultStatus status)
        {
            ReceiveClearAllBreakPointsEvent?.Invoke(status);
        }

        public void ReceiveStartContinueRunResult(ResultStatus status)
        {
            ReceiveStartContinueRunEvent?.Invoke(status);
        }

        public void ReceiveStopContinueRunResult(ResultStatus status)
        {
            ReceiveStopContinueRunEvent?.Invoke(status);
        }

        public void ReceiveGoToPositionReadyResult(ProgramLocation location)
        {
            ReceiveGoToPositionReadyEvent?.Invoke(location);
        }

        /// <summary>
        /// Returns the manager's list directly, with no filtering or caching here.
        /// </summary>
        public List<ProgramLocationInfo> ReloadBreakPoints()
        {
            return debugManger.ReloadBreakPoints();
        }

        public void StartDebug()
        {
            // Unlike the events above, this one is invoked without a null check, so it must have a
            // subscriber or Invoke throws NullReferenceException. debugManger.StartDebug runs only
            // when a subscriber calls the passed callback, which could happen never or more than
            // once.
            CheckIfContainDebugInfo.Invoke(() =>
            {
                debugManger.StartDebug();
            });
        }

        public void StopDebug()
        {
            debugManger.StopDebug();
        }

        /// <summary>
        /// The manager's success flag is returned as is, and currentAction is not touched by this
        /// method or by UnsetBreakPoint.
        /// </summary>
        public bool SetBreakPoint(ProgramLocation location)
        {
            return debugManger.TryAddBreakPoint(location);
        }

        public bool UnsetBreakPoint(ProgramLocation location)
        {
            return debugManger.TryDeleteBreakPoint(location);
        }

        public void ClearAllBreakPoints()
        {
            // The action is recorded before forwarding, so it remains set even if the manager call
            // throws.
            currentAction = DEBUG_OPERATION.DBG_CLEAR_ALL_BREAKPOINT;
            debugManger.ClearAllBreakPoints();
        }

        public void NextBreakPoint()
        {
            currentAction = DEBUG_OPERATION.DBG_NEXT_BREAKPOINT;
            debugManger.NextBreakpoint();
        }

        public void StepOver()
        {
            currentAction = DEBUG_OPERATION.DBG_STEPOVER;
            debugManger.StepOver();
        }

        public void TraceInto()
        {
            // TraceInto, StepOut, GoToCurrentStep, ContinueRun and StopContinueRun do not update
            // currentAction, so CurrentAction still reports the last operation recorded.
            debugManger.TraceInto();
        }

        public void StepOut()
        {
            debugManger.StepOut();
        }

        public void GoToCurrentStep()
        {
            debugManger.GoToCurrentStep();
        }

        public void ContinueRun()
        {
            debugManger.ContinueRun();
        }

        public void StopContinueRun()
        {
            debugManger.StopContinueRun();
        }

        public bool CheckCurrentStepIsInlineST()
        {
            var currentStep = debugManger.GetCurrentStepNum();
            // If the manager reports no current step, the method returns false. Otherwise it
            // returns true only when StartLocation has a value; for example, a step whose
            // StartLocation is null also yields false.
            if (!(currentStep is null))
            {
                return currentStep.StartLocation.HasValue;
            }

            return false;
        }
    }
}
