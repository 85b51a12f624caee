/*
 * View model behind the ladder editor's debug toolbar. It holds two delegates, supplied by the
 * constructor, that return the canvas view and the current online mode; both are called again each
 * time they are needed, never cached. Each debug command checks the online mode at call time, and
 * only when the mode matches does it notify the canvas view model, record the operation in
 * LastDebugOperation, and call the DebugAdaptor of BreakPointCollection, usually in that order.
 * The enable flags are public and nothing in this class assigns them; the query methods only read
 * them back, and a change to Debug_StopContinueRunEnabled asks WPF to re-evaluate command states.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;

#endregion using

namespace PelreLin.DranoVel.Programming.LadderEditor
{
    public class LadderEditorVMDebugFunction : UIViewModelBase, IDebugFunction
    {
        /// <summary>
        /// Returns the canvas view as a plain object; the LadderCanvasVM property casts it to
        /// LadderCanvasView every time it is read.
        /// </summary>
        private Func<Object> getLadderCanvasView = null;
        /// <summary>
        /// Called at the start of each command, so the mode check reflects the state at that moment
        /// rather than at construction.
        /// </summary>
        private Func<ProgrammingDef.ONLINE_MODE> getOnlineStatus = null;

        #region Properties
        /// <summary>
        /// 實際斷點收集
        /// </summary>
        public BreakPointCollection BreakPointCollection
        {
            // The command methods use this collection and its DebugAdaptor without checking for
            // null, so it must be assigned before any command runs in a matching mode.
            get { return GetProperty(() => BreakPointCollection); }
            set { SetProperty(() => BreakPointCollection, value); }
        }

        /// <summary>
        /// 功能表內容
        /// </summary>
        public IEnumerable<ICommandModel> DebugToolBarCommands
        {
            get
            {
                return GetDebugToolBarCommands();
            }
        }

        /// <summary>
        /// Builds a new list on every call and returns an empty list while BreakPointCollection is
        /// null; DebugToolBarCommands calls this, so each read of that property rebuilds the list.
        /// </summary>
        public IEnumerable<ICommandModel> GetDebugToolBarCommands()
        {
            List<ICommandModel> debugToolBarCommands = new List<ICommandModel>();
            if (BreakPointCollection != null)
            {
                debugToolBarCommands.AddRange(BreakPointCollection.CreateDebugToolBarCommands());
            }
            return debugToolBarCommands;
        }

        public bool OnlineFuncVisible
        {
            get { return GetProperty(() => OnlineFuncVisible); }
            set { SetProperty(() => OnlineFuncVisible, value); }
        }


        /// <summary>
        /// Resolved on every access through the view's DataContext. If the delegate returns
        /// something other than a LadderCanvasView, the `as` cast yields null and reading
        /// DataContext throws NullReferenceException.
        /// </summary>
        LadderCanvasVM LadderCanvasVM
        {
            get { return (getLadderCanvasView() as LadderCanvasView).DataContext as LadderCanvasVM; }
        }

        #region 按鈕的Tooltip
        /// <summary>
        /// These tooltip texts are read from the language manager once, when the object is created,
        /// and are not refreshed on their own. Most combine a localized label, a space and the
        /// shortcut text, for example the StepOver label followed by " " and StepOverString.
        /// </summary>
        private Object tootipDebug = UIFrameworkManager.LanguageManager.GetString("PRG_StartDebug");
        private Object tootipSetUnsetBreakPoint = string.Concat(UIFrameworkManager.LanguageManager.GetString("PRG_SetUnsetBreakPoint"), " ", Project.UI.Module.GraphEditor.LadderEditorKeyGesture.SetBreakpointString);
        private Object tootipStepOver = string.Concat(UIFrameworkManager.LanguageManager.GetString("PRG_StepOver"), " ", Project.UI.Module.GraphEditor.LadderEditorKeyGesture.StepOverString);
        private Object tootipStepOut = string.Concat(UIFrameworkManager.LanguageManager.GetString("PRG_StepOut"), " ", Project.UI.Module.GraphEditor.LadderEditorKeyGesture.StepOutString);
        private Object tootipGoToCurrentStep = UIFrameworkManager.LanguageManager.GetString("PRG_GoToCurrentStep") + " " + Project.UI.Module.GraphEditor.LadderEditorKeyGesture.GoToCurrentStepString;
        private Object tootipTraceInto = string.Concat(UIFrameworkManager.LanguageManager.GetString("PRG_TraceInto"), " ", Project.UI.Module.GraphEditor.LadderEditorKeyGesture.TraceIntoString);
        /// <summary>
        /// 開始除錯
        /// </summary>
        public Object TootipDebug
        {
            get
            {
                return tootipDebug;
            }
            set
            {
                tootipDebug = value;
                RaisePropertyChanged("TootipDebug");
            }
        }

        /// <summary>
        /// 開始除錯
        /// </summary>
        private ImageSource iconDebug = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_StartDebug.ico"));
        /// <summary>
        /// The setter raises IconDebug change notification so a bound toolbar image updates.
        /// </summary>
        public ImageSource IconDebug
        {
            get
            {
                return iconDebug;
            }
            set
            {
                iconDebug = value;
                RaisePropertyChanged("IconDebug");
            }
        }

        /// <summary>
        /// 設置及解除斷點
        /// </summary>
        public Object TootipSetUnsetBreakPoint
        {
            get
            {
                return tootipSetUnsetBreakPoint;
            }
            set
            {
                tootipSetUnsetBreakPoint = value;
                RaisePropertyChanged("TootipSetUnsetBreakPoint");
            }
        }

        /// <summary>
        /// 跳至下一步
        /// </summary>
        public Object TootipStepOver
        {
            get
            {
                return tootipStepOver;
            }
            set
            {
                tootipStepOver = value;
                RaisePropertyChanged("TootipStepOver");
            }
        }

        /// <summary>
        /// 跳出
        /// </summary>
        public Object TootipStepOut
        {
            get
            {
                return tootipStepOut;
            }
            set
            {
                tootipStepOut = value;
                RaisePropertyChanged("TootipStepOut");
            }
        }

        /// <summary>
        /// 跳至目前停止點
        /// </summary>
        public Object TootipGoToCurrentStep
        {
            get
            {
                return tootipGoToCurrentStep;
            }
            set
            {
                tootipGoToCurrentStep = value;
                RaisePropertyChanged("TootipGoToCurrentStep");
            }
        }

        /// <summary>
        /// 跳進
        /// </summary>
        public Object TootipTraceInto
        {
            get
            {
                return tootipTraceInto;
            }
            set
            {
                tootipTraceInto = value;
                RaisePropertyChanged("TootipTraceInto");
            }
        }
        #endregion


        /// <summary>
        /// Read back by DebugStartIsEnabled.
        /// </summary>
        public bool DebugStartEnabled
        {
            get { return GetProperty(() => DebugStartEnabled); }
            set { SetProperty(() => DebugStartEnabled, value); }
        }

        /// <summary>
        /// Read by DebugIsEnabled, and returned by DebugStartContinueRunIsEnabled once its earlier
        /// checks pass.
        /// </summary>
        public bool DebugEnabled
        {
            get { return GetProperty(() => DebugEnabled); }
            set { SetProperty(() => DebugEnabled, value); }
        }

        public bool Debug_StopContinueRunEnabled
        {
            get { return GetProperty(() => Debug_StopContinueRunEnabled); }
            // Passes OnDebugChanged to SetProperty, so updating this flag also triggers a requery
            // of command enable states.
            set { SetProperty(() => Debug_StopContinueRunEnabled, value, OnDebugChanged); }
        }

        #endregion Properties

        public LadderEditorVMDebugFunction(Func<Object> getLadderCanvasView, Func<ProgrammingDef.ONLINE_MODE> getOnlineStatus)
        {
            this.getLadderCanvasView = getLadderCanvasView;
            this.getOnlineStatus = getOnlineStatus;
        }

        /// <summary>
        /// 除錯狀態改變
        /// </summary>
        private void OnDebugChanged()
        {
            // Makes WPF re-run CanExecute on its commands, so buttons that depend on the stop flag
            // refresh without further user input.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Returns the inverse of the flag: continue-run is reported enabled only while the
        /// stop-continue-run flag is false.
        /// </summary>
        public bool OnIsDebugContinueRunEnabled()
        {
            return !Debug_StopContinueRunEnabled;
        }

        /// <summary>
        /// Acts as a start/stop toggle chosen by the mode. In DEBUG_RUN it starts debugging, in
        /// DEBUG_STOP it stops it, and in any other mode it does nothing.
        /// </summary>
        public void OnDebugStart()
        {
            if (getOnlineStatus() == ProgrammingDef.ONLINE_MODE.ONLINE_MODE_DEBUG_RUN)
            {
                LadderCanvasVM.OnDebugStart();
                LadderCanvasVM.LastDebugOperation = DebugAdaptor.DEBUG_OPERATION.DEBUG_OPERATION_START;
                BreakPointCollection.DebugAdaptor.StartDebug();
            }
            else if (getOnlineStatus() == ProgrammingDef.ONLINE_MODE.ONLINE_MODE_DEBUG_STOP)
            {
                LadderCanvasVM.OnDebugStop();
                LadderCanvasVM.LastDebugOperation = DebugAdaptor.DEBUG_OPERATION.DEBUG_OPERATION_STOP;
                BreakPointCollection.DebugAdaptor.StopDebug();
            }
        }

        public void OnDebugSetUnsetBreakpoint()
        {
            if (getOnlineStatus() == ProgrammingDef.ONLINE_MODE.ONLINE_MODE_DEBUG_STOP)
            {
                // Unlike the other commands, this one records the operation before notifying the
                // canvas and does not call the DebugAdaptor.
                LadderCanvasVM.LastDebugOperation = DebugAdaptor.DEBUG_OPERATION.DEBUG_OPERATION_STEP_SETUNSETBREAKPOINT;
                LadderCanvasVM.OnDebugSetUnsetBreakpoint();
            }
        }

        /// <summary>
        /// Clears breakpoints in two places: on the canvas first and then in the adaptor through
        /// ClearAllBreakPoints.
        /// </summary>
        public void OnDebugClearBreakpoint()
        {
            if (getOnlineStatus() == ProgrammingDef.ONLINE_MODE.ONLINE_MODE_DEBUG_STOP)
            {
                LadderCanvasVM.OnDebugClearBreakpoint();
                LadderCanvasVM.LastDebugOperation = DebugAdaptor.DEBUG_OPERATION.DEBUG_OPERATION_STEP_CLEARBREAKPOINT;
                BreakPointCollection.DebugAdaptor.ClearAllBreakPoints();
            }
        }

        /// <summary>
        /// Same mode guard and call order as the other stepping commands: canvas, then operation
        /// record, then adaptor.
        /// </summary>
        public void OnDebugNextBreakpoint()
        {
            if (getOnlineStatus() == ProgrammingDef.ONLINE_MODE.ONLINE_MODE_DEBUG_STOP)
            {
                LadderCanvasVM.OnDebugNextBreakpoint();
                LadderCanvasVM.LastDebugOperation = DebugAdaptor.DEBUG_OPERATION.DEBUG_OPERATION_STEP_NEXTBREAKPOINT;
                BreakPointCollection.DebugAdaptor.NextBreakPoint();
            }
        }

        public void OnDebugStepOver()
        {
            if (getOnlineStatus() == ProgrammingDef.ONLINE_MODE.ONLINE_MODE_DEBUG_STOP)
            {
                LadderCanvasVM.OnDebugStepOver();
                LadderCanvasVM.LastDebugOperation = DebugAdaptor.DEBUG_OPERATION.DEBUG_OPERATION_STEP_STEPOVER;
                BreakPointCollection.DebugAdaptor.StepOver();
            }
        }

        public void OnDebugTraceInto()
        {
            if (getOnlineStatus() == ProgrammingDef.ONLINE_MODE.ONLINE_MODE_DEBUG_STOP)
            {
                LadderCanvasVM.OnDebugTraceInto();

                // The operation is recorded even when the adaptor call below is skipped.
                LadderCanvasVM.LastDebugOperation = DebugAdaptor.DEBUG_OPERATION.DEBUG_OPERATION_STEP_TRACEINTO;

                // When the current step is inline ST, the canvas is still notified but the
                // adaptor's TraceInto is not called.
                if (!BreakPointCollection.DebugAdaptor.CheckCurrentStepIsInlineST())
                {
                    BreakPointCollection.DebugAdaptor.TraceInto();
                }
            }
        }

        public void OnDebugStepOut()
        {
            if (getOnlineStatus() == ProgrammingDef.ONLINE_MODE.ONLINE_MODE_DEBUG_STOP)
            {
                // StepOut and GoToCurrentStep do not update LastDebugOperation, so it keeps the
                // value left by the previous command.
                LadderCanvasVM.OnDebugStepOut();
                BreakPointCollection.DebugAdaptor.StepOut();
            }
        }

        public void OnDebugGoToCurrentStep()
        {
            if (getOnlineStatus() == ProgrammingDef.ONLINE_MODE.ONLINE_MODE_DEBUG_STOP)
            {
                LadderCanvasVM.OnDebugGoToCurrentStep();
                BreakPointCollection.DebugAdaptor.GoToCurrentStep();
            }
        }

        /// <summary>
        /// Runs only in DEBUG_STOP and resumes execution through the adaptor's ContinueRun.
        /// </summary>
        public void OnDebugContinueRun()
        {
            if (getOnlineStatus() == ProgrammingDef.ONLINE_MODE.ONLINE_MODE_DEBUG_STOP)
            {
                LadderCanvasVM.OnDebugContinueRun();
                LadderCanvasVM.LastDebugOperation = DebugAdaptor.DEBUG_OPERATION.DEBUG_OPERATION_STEP_CONTINUERUN;
                BreakPointCollection.DebugAdaptor.ContinueRun();
            }
        }

        public void OnDebugStopContinueRun()
        {
            if (getOnlineStatus() == ProgrammingDef.ONLINE_MODE.ONLINE_MODE_DEBUG_STOP)
            {
                LadderCanvasVM.OnDebugStopContinueRun();

                // Records DEBUG_OPERATION_STEP_STOP; no separate value for stopping a continue-run
                // appears here.
                LadderCanvasVM.LastDebugOperation = DebugAdaptor.DEBUG_OPERATION.DEBUG_OPERATION_STEP_STOP;
                BreakPointCollection.DebugAdaptor.StopContinueRun();
            }
        }

        /// <summary>
        /// Returns the stored flag directly without checking the online mode.
        /// </summary>
        public bool DebugStartIsEnabled()
        {
            return DebugStartEnabled;
        }
        public bool DebugIsEnabled()
        {
            return DebugEnabled;
        }

        /// <summary>
        /// 繼續執行是否開啟
        /// </summary>
        /// <returns></returns>
        public bool DebugStartContinueRunIsEnabled(bool IsStepInCommand = false)
        {
            // The checks are ordered: the forced-stop flag wins first, then the inline-ST test for
            // step-in commands, then DebugEnabled. For example, with the stop flag false,
            // IsStepInCommand true and the current step inline ST, the result is false even when
            // DebugEnabled is true. A null collection or adaptor only skips the inline-ST test.
            if (DebugStopContinueRunIsEnabled())//強制中斷時
            {
                return false;
            }

            if (IsStepInCommand)
            {
                if (null != this.BreakPointCollection &&
                    null != this.BreakPointCollection.DebugAdaptor &&
                    this.BreakPointCollection.DebugAdaptor.CheckCurrentStepIsInlineST())
                {
                    return false;
                }
            }
            return DebugEnabled;
        }

        /// <summary>
        /// 繼續執行強制中斷是否開啟
        /// </summary>
        /// <returns></returns>
        public bool DebugStopContinueRunIsEnabled()
        {
            // Reads the same flag that OnIsDebugContinueRunEnabled inverts.
            return Debug_StopContinueRunEnabled;
        }

        /// <summary>
        /// 開啟斷點條件設定畫面
        /// </summary>
        public void OnDebugBreakpointCondition()
        {
            // Unlike the other commands, this one has no online-mode check and goes straight to
            // the canvas.
            LadderCanvasVM.OnDebugBreakpointCondition();
        }
    }
}
