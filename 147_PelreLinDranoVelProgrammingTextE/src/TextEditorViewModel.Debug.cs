/*
 * Mirrors a connected device's state into a text editor view-model and passes the editor's debug,
 * online-edit and forced-value requests back to the device. Device property changes arrive in
 * DeviceInfoObject_PropertyChanged, which calls GetOnlineStatus to reduce the device flags to one
 * ONLINE_MODE and stores the result in the shared onLineStatus field. SetEditorStatus,
 * SetReadOnlyStatus, ContextMenuCommands and DebugModeToEnableBreakPointLeftMargin all read that
 * field. So it must be refreshed before they run, and whenever it changes SetEditorStatus is
 * scheduled through InvokeHelper. Online-edit requests go out through events that
 * DeviceInfoObject_AttachEevnts binds to the device's OnlineEditAdaptor; debug requests are raised
 * as events, and each raise is skipped when no handler is attached.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.IntelliSense;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
// using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Rendering;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public abstract partial class TextEditorViewModel
    {
        #region 调试

        /// <summary>
        /// Written by SetEditorStatus from the online mode and run state; DebugStartIsEnabled
        /// returns it to the toolbar.
        /// </summary>
        public bool CanStartDebugMode
        {
            get { return GetProperty(() => CanStartDebugMode); }
            set { SetProperty(() => CanStartDebugMode, value); }
        }

        /// <summary>
        /// A new list is built on every read, so callers get a fresh list each time while the
        /// command objects come from BreakPointCollection.
        /// </summary>
        public IEnumerable<ICommandModel> DebugToolBarCommands { get { return GetDebugToolBarCommands(); } }

        public IEnumerable<ICommandModel> OnlineEditToolBarCommands { get { return GetOnlineEditToolBarCommands(); } }


        /// <summary>
        /// Resolved through DeviceInfoObject on every access, so the editor always sees the
        /// collection of the current device object.
        /// </summary>
        public BreakPointCollection BreakPointCollection { get { return DeviceInfoObject.BreakPointCollection; } }

        #endregion

        #region 在线编辑

        /// <summary>
        /// Recomputed from CanStartOnlineChangedEvent in SyncOnlineStatus and SetEditorStatus; it
        /// is false when no handler is bound.
        /// </summary>
        public bool OnlineEditEnabled
        {
            get { return GetProperty(() => OnlineEditEnabled); }
            set { SetProperty(() => OnlineEditEnabled, value); }
        }

        /// <summary>
        /// Set only by OnLineChanged, and it follows IsOnline.
        /// </summary>
        public bool DebugAndOnlineModeIsVisible
        {
            get { return this.GetProperty(() => DebugAndOnlineModeIsVisible); }
            set { SetProperty(() => DebugAndOnlineModeIsVisible, value); }
        }

        /// <summary>
        /// The setter passes OnDebugChanged, so every assignment makes WPF re-query command states;
        /// ContinueRunChanged and DebugStopContinueRunIsEnabled write it.
        /// </summary>
        public bool Debug_StopContinueRunEnabled
        {
            get { return GetProperty(() => Debug_StopContinueRunEnabled); }
            set { SetProperty(() => Debug_StopContinueRunEnabled, value, OnDebugChanged); }
        }

        /// <summary>
        /// 当调试的属性变化时执行
        /// </summary>
        private void OnDebugChanged()
        {
            // Dispatcher.Invoke runs the requery synchronously on the UI thread, so toolbar
            // buttons bound to CanExecute refresh even when the change comes from another thread.
            Application.Current.Dispatcher.Invoke(new Action(() => {
                CommandManager.InvalidateRequerySuggested();
            }));
        }
        #endregion

        #region 机台状态信息构建

        /// <summary>
        /// The debug toolbar holds only the commands that BreakPointCollection creates, copied into
        /// a new list.
        /// </summary>
        public IEnumerable<ICommandModel> GetDebugToolBarCommands()

        {
            var debugToolBarCommands = new List<ICommandModel>();

            debugToolBarCommands.AddRange(BreakPointCollection.CreateLdDebugToolBarCommands());

            return debugToolBarCommands;
        }

        /// <summary>
        /// Returns two items: the start/leave online-edit command and the global download command.
        /// </summary>
        public IEnumerable<ICommandModel> GetOnlineEditToolBarCommands()
        {
            var onlineEditToolBarCommands = new List<ICommandModel>();

            // The start command is created once and reused, so later state set on it (see
            // SetOnlineEditTooltip) reaches the same instance the toolbar shows.
            if (onlineEditStartCommand == null)
            {
                onlineEditStartCommand = new OnlineEditStartCommand();
            }
            // The download command is looked up by type in the framework's command manager rather
            // than created here, so all editors share it.
            var replace_Download = UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadOnlineEditContentCommand));

            onlineEditToolBarCommands.Add(onlineEditStartCommand);

            onlineEditToolBarCommands.Add(replace_Download);
            return onlineEditToolBarCommands;
        }

        /// <summary>
        /// Handles device property changes by name and ignores a null argument or an empty name.
        /// Except for IsRun, every named change then recomputes onLineStatus and raises
        /// ContextMenuCommands, so the menu follows the new mode.
        /// </summary>
        public void DeviceInfoObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var proName = e?.PropertyName;
            if (!string.IsNullOrEmpty(proName))
            {
                switch (proName)
                {
                    // The editor's IsOnline copy is updated before onlineAction runs, so that
                    // callback sees the new value.
                    case "IsOnline":
                        IsOnline = deviceInfoObject.IsOnline;
                        onlineAction?.Invoke();
                        break;
                    case "OnlineEditTarget":
                        OnlineEditTargetChanged();
                        break;
                    case "IsOnlineEditMode":
                        EnterOrLeaveOnlineEdit();
                        break;
                    default:
                        // IsRun changes only schedule SetEditorStatus and return early, which
                        // skips the status recompute and the menu refresh below; when InvokeHelper
                        // is unsupported nothing happens.
                        if (proName == "IsRun" )
                        {
                            if (InvokeHelper.IsSupported)
                            {
                                InvokeHelper.Invoke((o) =>
                                {
                                    SetEditorStatus();
                                }, null, false);
                            }
                            return;
                        }
                        break;
                }
                onLineStatus = GetOnlineStatus();
                RaisePropertyChanged("ContextMenuCommands");
            }
        }

        /// <summary>
        /// Registers for device property changes and binds the six online-edit events to the
        /// device's OnlineEditAdaptor. OnlineEditStart, DownloadOnlineEditContent and the enable
        /// checks depend on this binding. Without it they do nothing or report false.
        /// </summary>
        protected virtual void DeviceInfoObject_AttachEevnts()
        {
            if (deviceInfoObject != null)
            {
                deviceInfoObject.WeekRegisterEvent(DeviceInfoObject_PropertyChanged);
                ActionTryEnterOnlineEditModeEvent += deviceInfoObject.OnlineEditAdaptor.TryEnterOnlineEditMode;
                CanEnterOnlineEditModeEvent += deviceInfoObject.OnlineEditAdaptor.CanEnterOnlineEditMode;
                ActionStartOnlineChangedEvent += deviceInfoObject.OnlineEditAdaptor.StartOnlineChanged;
                CanStartOnlineChangedEvent += deviceInfoObject.OnlineEditAdaptor.CanStartOnlineChanged;
                ActionLeaveOnlineEditModeEvent += deviceInfoObject.OnlineEditAdaptor.LeaveOnlineEditMode;
                CanLeaveOnlineEditModeEvent += deviceInfoObject.OnlineEditAdaptor.CanLeaveOnlineEditMode;
            }
        }

        /// <summary>
        /// Must run while deviceInfoObject still refers to the object that was attached. The
        /// removals name that object's adaptor methods, so running it after the field changes would
        /// leave the old handlers bound.
        /// </summary>
        protected virtual void DeviceInfoObject_DetachEevnts()
        {
            if (deviceInfoObject != null)
            {
                ActionTryEnterOnlineEditModeEvent -= deviceInfoObject.OnlineEditAdaptor.TryEnterOnlineEditMode;
                CanEnterOnlineEditModeEvent -= deviceInfoObject.OnlineEditAdaptor.CanEnterOnlineEditMode;
                ActionStartOnlineChangedEvent -= deviceInfoObject.OnlineEditAdaptor.StartOnlineChanged;
                CanStartOnlineChangedEvent -= deviceInfoObject.OnlineEditAdaptor.CanStartOnlineChanged;
                ActionLeaveOnlineEditModeEvent -= deviceInfoObject.OnlineEditAdaptor.LeaveOnlineEditMode;
                CanLeaveOnlineEditModeEvent -= deviceInfoObject.OnlineEditAdaptor.CanLeaveOnlineEditMode;
            }
        }

        /// <summary>
        /// Copies the three device flags, then recomputes the online-edit enable flag, the mode and
        /// the menu. With a null device the flags keep their last values and the mode becomes
        /// OFFLINE.
        /// </summary>
        public virtual void SyncOnlineStatus()
        {
            if (deviceInfoObject != null)
            {
                IsOnline = deviceInfoObject.IsOnline;
                IsDebugMode = deviceInfoObject.IsDebugMode;
                IsOnlineEditMode = deviceInfoObject.IsOnlineEditMode;
            }
            // With several handlers attached, the null-conditional Invoke returns only the last
            // handler's result; with none it yields false.
            OnlineEditEnabled = CanStartOnlineChangedEvent?.Invoke() ?? false;
            onLineStatus = GetOnlineStatus();
            RaisePropertyChanged("ContextMenuCommands");
        }
        /// <summary>
        /// Reduces the device flags to one mode, and debug takes precedence over edit. For example,
        /// online with IsDebugMode and IsOnlineEditMode both true gives DEBUG; online with only
        /// edit gives EDIT; online with neither gives MONITOR. A null device or an offline device
        /// gives OFFLINE. The editor's three flags are overwritten from the device on the way.
        /// </summary>
        protected ONLINE_MODE GetOnlineStatus()
        {
            var tempStatus = ONLINE_MODE.OFFLINE;
            // Captures the stored mode before the caller assigns the result, so the comparison
            // below detects a real transition.
            var onlineTempStatus = onLineStatus;
            if (deviceInfoObject != null)
            {
                IsOnline = deviceInfoObject.IsOnline;
                IsDebugMode = deviceInfoObject.IsDebugMode;
                IsOnlineEditMode = deviceInfoObject.IsOnlineEditMode;
                if (IsOnline)
                {
                    if (IsDebugMode)
                    {
                        tempStatus = ONLINE_MODE.DEBUG;
                    }
                    else if (IsOnlineEditMode)
                    {
                        tempStatus = ONLINE_MODE.EDIT;
                    }
                    else
                    {
                        tempStatus = ONLINE_MODE.MONITOR;
                    }
                }
            }
            // Editor status is refreshed only on a mode change; IsRun changes are handled
            // separately in DeviceInfoObject_PropertyChanged.
            if (onlineTempStatus != tempStatus)
            {
                if (InvokeHelper.IsSupported)
                {
                    InvokeHelper.Invoke((o) =>
                    {
                        SetEditorStatus();
                    }, null, false);
                }
            }
            return tempStatus;
        }

        /// <summary>
        /// Decides whether debug and online-edit start are offered, then updates read-only state
        /// and the online-edit enable flag. The last two steps run in every mode.
        /// </summary>
        protected virtual void SetEditorStatus()
        {

            //保证程序和和功能块只有一个在线
            var isPouProgram = pouOrDut is POU;

            if (isPouProgram)
            {
                isPouProgram = (pouOrDut as POU).PouType == PouType.Program;
            }

            // Since && binds tighter than ||, a Program POU qualifies only when it is the active
            // POU, while function blocks, data types and other content always qualify. A Program
            // that is not active gets both flags false.
            if (isPouProgram && IsActivePou || !isPouProgram)
            {
                switch (onLineStatus)
                {
                    case ONLINE_MODE.MONITOR:

                        if (deviceInfoObject.IsRun && deviceInfoObject.IsMonitorable)//运行时所有程序、实例、功能块都允许进入调试
                        {
                            CanStartDebugMode = true;
                            OnlineEditStartEnabled = true;
                        }
                        else
                        {
                            CanStartDebugMode = false;
                            OnlineEditStartEnabled = false;
                        }

                        break;
                    // In debug mode debugging stays available (so it can be stopped) and online
                    // edit is blocked; the breakpoint margin is switched on if needed.
                    case ONLINE_MODE.DEBUG:
                        CanStartDebugMode = true;
                        OnlineEditStartEnabled = false;
                        DebugModeToEnableBreakPointLeftMargin();
                        break;
                    case ONLINE_MODE.EDIT:
                        // In online edit, starting debug is never offered; the online-edit command
                        // stays enabled only while the device is monitorable.
                        if (deviceInfoObject.IsMonitorable)
                        {
                            CanStartDebugMode = false;
                            OnlineEditStartEnabled = true;
                        }
                        else
                        {
                            CanStartDebugMode = false;
                            OnlineEditStartEnabled = false;
                        }
                        break;
                    // OFFLINE lands here and disables both features.
                    default:
                        CanStartDebugMode = false;
                        OnlineEditStartEnabled = false;
                        break;
                }
            }
            else
            {
                CanStartDebugMode = false;
                OnlineEditStartEnabled = false;
            }

            SetReadOnlyStatus();
            OnlineEditEnabled = CanStartOnlineChangedEvent?.Invoke() ?? false;
        }

        /// <summary>
        /// A POU is editable offline, or in EDIT mode when CheckOnlineEditTarget approves this
        /// editor. A data type is editable only offline. Any other content leaves IsReadOnly
        /// unchanged. Read-only also limits mouse selection to whole lines.
        /// </summary>
        protected void SetReadOnlyStatus()
        {
            var pou = pouOrDut as POU;
            if (pou != null)
            {
                var isEditable = onLineStatus == ONLINE_MODE.OFFLINE ||
                                 (onLineStatus == ONLINE_MODE.EDIT && CheckOnlineEditTarget());
                IsReadOnly = !isEditable;

                OnlyMouseLeftButtonSelectLine(IsReadOnly);
                return;
            }

            var dataType = pouOrDut as Tag.DataType;
            if (dataType != null)
            {
                var isEditable = onLineStatus == ONLINE_MODE.OFFLINE;
                IsReadOnly = !isEditable;

                OnlyMouseLeftButtonSelectLine(IsReadOnly);
            }
        }

        /// <summary>
        /// Read-only appearance: online brushes, and matched-string highlighting turned off;
        /// SetReadWriteColors restores the offline brushes and turns highlighting back on.
        /// </summary>
        protected void SetReadOnlyColors()
        {
            TextEditorView.Options.HighlightMatchedStrings =
                false;
            TextEditorView.Background = onlineBackGroundBrush;
            Caret.CaretBrush = onlineCaretBrush;
            TextEditorView.TextArea.TextView.CurrentLineBackground =
                onlineCurrentLineBrush;
        }


        protected void SetReadWriteColors()
        {
            TextEditorView.Options.HighlightMatchedStrings =
                true;
            TextEditorView.Background = offlineBackGroundBrush;
            Caret.CaretBrush = offlineCaretBrush;
            TextEditorView.TextArea.TextView.CurrentLineBackground =
                offlineCurrentLineBrush;
        }


        /// <summary>
        /// Shows the debug/online controls exactly when online, recomputes the mode, then notifies
        /// IsOnlineChanged listeners.
        /// </summary>
        protected void OnLineChanged()
        {
            if (IsOnline)
            {
                DebugAndOnlineModeIsVisible = true;
            }
            else
            {
                DebugAndOnlineModeIsVisible = false;
            }
            onLineStatus = GetOnlineStatus();
            IsOnlineChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Swaps the run icon and enables the stop-continuous-run button only while continuous run
        /// is active, then passes the new flag to IsContinueRunChanged.
        /// </summary>
        protected void ContinueRunChanged()
        {
            if (IsContinueRun)
            {
                ContinueRunIcon = iconStopContinueRun;

                Debug_StopContinueRunEnabled = true;
            }
            else
            {
                ContinueRunIcon = iconStartContinueRun;

                Debug_StopContinueRunEnabled = false;
            }
            IsContinueRunChanged?.Invoke(IsContinueRun);
        }

        /// <summary>
        /// 在线编辑关联的目标发生变化时执行
        /// </summary>
        protected virtual void OnlineEditTargetChanged()
        {
            // The status refresh is scheduled through InvokeHelper and skipped when it is
            // unsupported.
            if (InvokeHelper.IsSupported)
            {
                InvokeHelper.Invoke((o) =>
                {
                    SetEditorStatus();
                }, null, false);
            }
        }

        /// <summary>
        /// Breakpoint icons reload only while in debug mode (ReloadBreakPoint checks IsDebugMode)
        /// before listeners are told.
        /// </summary>
        protected void DebugModeChanged()
        {
            ReloadBreakPoint();
            IsDebugModeChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// isVisibleLine false is used for INTERNAL_WAITFOR positions; CURRENTLINE and
        /// NEXTBREAKPOINT_TEMP pass true.
        /// </summary>
        public void HighLightRuningLine(int lineNumber, bool isVisibleLine = true)
        {
            TextEditorView.TextArea.TextView.SetDebugRuningLine(lineNumber, isVisibleLine);
        }

        public void CancelHighLightRuningLine()
        {
            TextEditorView.TextArea.TextView.CancelDebugRuningLine();
        }


        public void ClearAllBreakPoint()
        {
            BookmarkMargin?.TextView?.ClearAllBreakPoints();
        }


        /// <summary>
        /// Assumes the editor holds a POU. When the location's source is this POU, it is applied
        /// only if the member name equals SfcElementName, or always when no SFC element is set.
        /// When the source is another POU, the running-line highlight is cleared unless
        /// MainLocation is at or above 99999.
        /// </summary>
        public void JumpToBreakPoint(ProgramLocation location, BreakPointStatus status)
        {
            if ((pouOrDut as POU).Name.Equals(location.SourceName))
            {
                if (!string.IsNullOrEmpty(SfcElementName))
                {
                    if (SfcElementName.Equals(location.MemberName))
                    {
                       RunToBreakPoint(location, status);
                    }
                }
                else
                {
                   RunToBreakPoint(location, status);
                }
            }
            else
            {
                //在程序不同的情况下，高亮行取消
                if (location.MainLocation >= 99999)
                    return;
                CancelHighLightRuningLine();
            }
        }

        /// <summary>
        /// 开始调试
        /// </summary>
        protected void OnStartDebug()
        {
            if (IsDebugMode)
            {
                //判断是否继续运行模式
                StopContinueRunEvent?.Invoke();

                StopDebugEvent?.Invoke();
            }
            else
            {
                StartDebugEvent?.Invoke();
            }
            onLineStatus = GetOnlineStatus();
        }

        /// <summary>
        /// 添加断点
        /// </summary>
        public void OnAddBreakPoint()
        {
            int lineNumber = CurrentLineNumber;
            ProgramLocation location;
            if (SfcElementName != null && SfcElementName != string.Empty)
            {
                // The location carries the POU name (null for non-POU content), the SFC element
                // name or an empty string, the line number and an empty Guid.
                location = new ProgramLocation((pouOrDut as POU)?.Name, SfcElementName, lineNumber, Guid.Empty);
            }
            else
            {
                location = new ProgramLocation((pouOrDut as POU)?.Name, string.Empty, lineNumber, Guid.Empty);
            }
            var isExistBreakpoint = false;
            if (BreakPointLines != null)
            {
                isExistBreakpoint = BreakPointLines.Select(x => x.LineNumber).Contains(lineNumber);
            }

            if (isExistBreakpoint)
            {
                DeleteBreakPointEvent?.Invoke(location);
            }
            else
            {
                AddBreakPointEvent?.Invoke(location);
            }
        }

        /// <summary>
        /// 下一个断点
        /// </summary>
        protected void OnNextBreakPoint()
        {
            NextBreakPointEvent?.Invoke();
        }


        /// <summary>
        /// 单步
        /// </summary>
        protected void OnStepOver()
        {
            StepOverBreakPointEvent?.Invoke();
        }

        /// <summary>
        /// 跟进单步
        /// </summary>
        protected void OnStepInto()
        {
            StepIntoBreakPointEvent?.Invoke();
        }

        /// <summary>
        /// 开始连续运行
        /// </summary>
        protected void OnStartContinueRun()
        {
            StartContinueRunEvent?.Invoke();
        }

        /// <summary>
        /// 结束连续运行
        /// </summary>
        protected void OnStopContinueRun()
        {
            StopContinueRunEvent?.Invoke();
        }

        /// <summary>
        /// 清除当前的所有断点
        /// </summary>
        protected void OnRemoveAllBreakPoints()
        {
            ClearAllBreakPointEvent?.Invoke();
        }

        /// <summary>
        /// 将断点运行到当前行
        /// </summary>
        protected void RunToBreakPoint(ProgramLocation location, BreakPointStatus status)
        {
            var lineNum = location.MainLocation;
            if (lineNum >= 99999)
                return;

            switch (status)
            {
                // NORMAL redraws the breakpoint glyph only on lines already listed, then removes
                // the running-line pointer.
                case BreakPointStatus.NORMAL:
                    if (BreakPointLines.Select(x => x.LineNumber).Contains(lineNum))
                    {
                        BookmarkMargin.TextView.SetBreakPoint(lineNum);
                    }
                    // 清除当前的黄色指针
                    CancelHighLightRuningLine();
                    break;

                // The glyph is added only if the line is not yet listed. The pointer is cleared
                // only when the listed entry is flagged as run-here or run-inside.
                case BreakPointStatus.ADDBP_CURLINE:
                    if (!BreakPointLines.Select(x => x.LineNumber).Contains(lineNum))
                    {
                        BookmarkMargin.TextView.SetBreakPoint(lineNum);
                    }
                    if (BreakPointLines.Select(x => x.LineNumber).Contains(lineNum))
                    {
                        var breakLine =
                            BreakPointLines.FirstOrDefault(x => x.LineNumber.Equals(lineNum));
                        if (breakLine.IsDebugRunHere || breakLine.IsDebugRunInside)
                        {
                            // 清除当前的黄色指针
                            CancelHighLightRuningLine();
                        }
                    }
                    break;

                case BreakPointStatus.CURRENTLINE:
                    //运行到此行
                    HighLightRuningLine(lineNum, true);
                    break;

                case BreakPointStatus.INTERNAL_WAITFOR:
                    //运行到内部程序
                    HighLightRuningLine(lineNum, false);
                    break;

                case BreakPointStatus.NEXTBREAKPOINT_TEMP:
                    //运行到此行
                    HighLightRuningLine(lineNum, true);
                    break;

                case BreakPointStatus.REMOVEALL:
                    // 清除当前的黄色指针
                    CancelHighLightRuningLine();
                    break;
            }
        }

        /// <summary>
        /// Follows the device's flag at the moment of the change, so the editor enters or leaves
        /// the same way the device did.
        /// </summary>
        protected virtual void EnterOrLeaveOnlineEdit()
        {
            if (deviceInfoObject.IsOnlineEditMode)
            {
                InitialEnterOnlineEdit();
            }
            else
            {
                InitialLeaveOnlineEdit();
            }
        }

        /// <summary>
        /// Collapses every folded-out online text box and blocks further fold-outs. It also unhooks
        /// ResetAllFoldingIn from the current-line renderer, so moving the caret no longer triggers
        /// it during online edit.
        /// </summary>
        protected virtual void InitialEnterOnlineEdit()
        {
            if (onlineTextBoxGenerator != null)
            {
                onlineTextBoxGenerator.ResetAllFoldingIn();
                onlineTextBoxGenerator.CanFoldOut = false;
                var currentLineHighlightRenderer = TextEditorView.TextArea.TextView.BackgroundRenderers.OfType<CurrentLineHighlightRenderer>().FirstOrDefault();

                if (currentLineHighlightRenderer.LineChangedEventHandlerCount > 0)
                {
                    currentLineHighlightRenderer.LineChanged -= onlineTextBoxGenerator.ResetAllFoldingIn;
                }

            }
        }

        /// <summary>
        /// Reverses entry: fold-outs are allowed again and the handler is reattached. The
        /// zero-count check keeps repeated calls from subscribing it twice.
        /// </summary>
        protected virtual void InitialLeaveOnlineEdit()
        {
            if (onlineTextBoxGenerator != null)
            {
                onlineTextBoxGenerator.CanFoldOut = true;
                var currentLineHighlightRenderer = TextEditorView.TextArea.TextView.BackgroundRenderers.OfType<CurrentLineHighlightRenderer>().FirstOrDefault();

                if (currentLineHighlightRenderer.LineChangedEventHandlerCount == 0)
                {
                    currentLineHighlightRenderer.LineChanged += onlineTextBoxGenerator.ResetAllFoldingIn;
                }
            }
        }


        #endregion
        #region 强制值

        /// <summary>
        /// Passes the address, value, format and size to the write adaptor; a null device or
        /// adaptor makes this do nothing.
        /// </summary>
        protected void ValueSettingExecute(string address, string value, DisplayFormat format, DisplayBit size)
        {
            DeviceInfoObject?.WriteRegAdaptor?.TrySetRegisterValue(address, value, format, size);
        }

        /// <summary>
        /// Sends a single-entry list to ExeForceSetResetBit with command value 65535; LockExecute
        /// uses the same path with 1 or 0.
        /// </summary>
        protected void UnLockExecute(string address)//地址+存储器类型
        {
            var registerInfoList = new List<RegisterDataInfo>();
            var rinfo = new RegisterDataInfo();
            rinfo.RegisterName = address;
            rinfo.RegisterCommand = 65535;
            registerInfoList.Add(rinfo);
            DeviceInfoObject?.MonitorAdaptor?.CommunicationProcessMgr?.ExeForceSetResetBit(registerInfoList);
        }

        /// <summary>
        /// state true sends command 1, false sends 0, for the one register named by address.
        /// </summary>
        protected void LockExecute(string address, bool state)//地址+存储器类型
        {
            var registerInfoList = new List<RegisterDataInfo>();
            var rinfo = new RegisterDataInfo();
            rinfo.RegisterName = address;
            if (state)
            {
                rinfo.RegisterCommand = 1;
            }
            else
            {
                rinfo.RegisterCommand = 0;
            }
            registerInfoList.Add(rinfo);
            DeviceInfoObject?.MonitorAdaptor?.CommunicationProcessMgr?.ExeForceSetResetBit(registerInfoList);
        }

        /// <summary>
        /// Releases all forced bits in one call instead of per address.
        /// </summary>
        protected void UnLockAllExecute()
        {
            DeviceInfoObject?.MonitorAdaptor?.CommunicationProcessMgr?.ExeReleaseAllForceBitValue();
        }

        protected void RisingTriggerExecute(string address)//地址+存储器类型
        {
            DeviceInfoObject?.MonitorAdaptor?.CommunicationProcessMgr?.ExeControllerRegisterRisingTrigger(address);
        }

        protected void FallingTriggerExecute(string address)//地址+存储器类型
        {
            DeviceInfoObject?.MonitorAdaptor?.CommunicationProcessMgr?.ExeControllerRegisterFallingTrigger(address);
        }

        /// <summary>
        /// Both Bool helpers write the literal text TRUE or FALSE with Bool format and Bit32 size
        /// through the prefixed write variant.
        /// </summary>
        protected void BoolSetOnExecute(string address)
        {
            DeviceInfoObject?.WriteRegAdaptor?.TrySetRegisterValue_WithPrefix(address, "TRUE", DisplayFormat.Bool, DisplayBit.Bit32);
        }

        protected void BoolSetOffExecute(string address)
        {
            DeviceInfoObject?.WriteRegAdaptor?.TrySetRegisterValue_WithPrefix(address, "FALSE", DisplayFormat.Bool, DisplayBit.Bit32);
        }
        #endregion

        #region 私有函数

        /// <summary>
        /// Only turns the bookmark margin on, and only in debug mode; nothing here turns it off
        /// again.
        /// </summary>
        protected void DebugModeToEnableBreakPointLeftMargin()
        {
            if (onLineStatus == ONLINE_MODE.DEBUG && !EnableBookmark)
            {
                EnableBookmark = true;
            }
        }

        /// <summary>
        /// Finds the selection mouse handler among the default input handler's nested handlers and
        /// sets its whole-line selection flag.
        /// </summary>
        protected void OnlyMouseLeftButtonSelectLine(bool yesOrNo)
        {
            ((TextAreaInputHandler)TextEditorView.TextArea.DefaultInputHandler).NestedInputHandlers.OfType<SelectionMouseHandler>().FirstOrDefault().OnlyMouseLeftButtonSelectLine = yesOrNo;
        }


        /// <summary>
        /// Reads IsReadOnly, so it should follow SetReadOnlyStatus for the colours to match the
        /// editability.
        /// </summary>
        protected void SetTextViewColors()
        {
            if (IsReadOnly)
            {
                SetReadOnlyColors();
            }
            else
            {
                SetReadWriteColors();
            }
        }


        /// <summary>
        /// 加载成功后重启断点图标
        /// </summary>
        public void ReloadBreakPointAndSetDebugIcon()
        {
            // Runs through InvokeHelper, and ReloadBreakPoint itself acts only in debug mode, so
            // outside debug mode this changes nothing.
            if (InvokeHelper.IsSupported)
            {
                InvokeHelper.Invoke((o) =>
                {
                    ReloadBreakPoint();
                }, null, false);
            }
        }

        protected void SetOnlineEditTooltip()
        {
            // Calling the toolbar builder guarantees the start command exists; the returned list
            // is discarded.
            if (onlineEditStartCommand == null)
            {
                GetOnlineEditToolBarCommands();
            }
            // The command shows the online-edit state only when the mode is active and starting is
            // enabled; otherwise it is reset to false.
            if (IsOnlineEditMode && OnlineEditStartEnabled)
            {
                onlineEditStartCommand.IsOnlineEdit = true;
            }
            else
            {
                onlineEditStartCommand.IsOnlineEdit = false;
            }
        }

        protected void ReloadBreakPoint()
        {
            if (IsDebugMode)
            {
                //重新加载断点图标
                ReloadBreakPointEvent?.Invoke();
            }
        }


        /// <summary>
        /// Public entry with the same toggle logic as OnStartDebug: stop continuous run, then stop
        /// debug, or start debug, then recompute the mode.
        /// </summary>
        public void OnDebugStart()
        {
            if (IsDebugMode)
            {
                //判断是否继续运行模式
                StopContinueRunEvent?.Invoke();

                StopDebugEvent?.Invoke();
            }
            else
            {
                StartDebugEvent?.Invoke();
            }
            onLineStatus = GetOnlineStatus();
        }

        /// <summary>
        /// Public wrappers that raise the same debug events as the protected handlers; step-out and
        /// go-to-current-step exist only as these public entries.
        /// </summary>
        public void OnDebugClearBreakpoint()
        {
            ClearAllBreakPointEvent?.Invoke();
        }

        public void OnDebugNextBreakpoint()
        {
            NextBreakPointEvent?.Invoke();
        }

        public void OnDebugStepOver()
        {
            StepOverBreakPointEvent?.Invoke();
        }

        public void OnDebugStepOut()
        {
            StepOutBreakPointEvent?.Invoke();
        }

        public void OnDebugGoToCurrentStep()
        {
            GoToCurrentStepEvent?.Invoke();
        }

        public void OnDebugTraceInto()
        {
            StepIntoBreakPointEvent?.Invoke();
        }

        public void OnDebugContinueRun()
        {
            StartContinueRunEvent?.Invoke();
        }

        public void OnDebugStopContinueRun()
        {
            StopContinueRunEvent?.Invoke();
        }

        /// <summary>
        /// Returns the value SetEditorStatus last computed.
        /// </summary>
        public bool DebugStartIsEnabled()
        {
            return CanStartDebugMode;
        }

        public bool DebugIsEnabled()
        {
            return IsOnline && IsDebugMode;
        }

        /// <summary>
        /// Starting continuous run is offered only in online debug mode while it is not already
        /// running. For example, online, debugging and not running gives true.
        /// </summary>
        public bool DebugStartContinueRunIsEnabled(bool IsStepInCommand = false)
        {
            if (DebugStopContinueRunIsEnabled())
            {
                return false;
            }
            else
            {
                return DebugIsEnabled();
            }
        }

        /// <summary>
        /// Recomputes and stores the flag, and the setter triggers a command requery. Online,
        /// debugging and continuously running gives true; any false input gives false.
        /// </summary>
        public bool DebugStopContinueRunIsEnabled()
        {
            Debug_StopContinueRunEnabled = IsOnline && IsDebugMode && IsContinueRun;
            return Debug_StopContinueRunEnabled;
        }


        /// <summary>
        /// Toggles online edit through the adaptor-bound events and then recomputes the mode. It
        /// reads deviceInfoObject directly, so a device must be attached.
        /// </summary>
        public void OnlineEditStart()
        {
            if (deviceInfoObject.IsOnlineEditMode)
            {
                ActionLeaveOnlineEditModeEvent?.Invoke();
            }
            else
            {
                ActionTryEnterOnlineEditModeEvent?.Invoke();
            }
            onLineStatus = GetOnlineStatus();
        }


        /// <summary>
        ///运行中修改命令下载
        /// </summary>
        public void DownloadOnlineEditContent()
        {
            // Raises the event bound to the adaptor's StartOnlineChanged; when no device was
            // attached nothing is sent.
            ActionStartOnlineChangedEvent?.Invoke();
        }

        #endregion

        #region 菜单

        /// <summary>
        /// Picks one of four prebuilt menus from the stored mode. OFFLINE, and any unlisted mode,
        /// get the offline menu. Raised after the mode updates in DeviceInfoObject_PropertyChanged
        /// and SyncOnlineStatus.
        /// </summary>
        public virtual ObservableCollection<ICommandModel> ContextMenuCommands
        {
            get
            {
                switch (onLineStatus)
                {
                    case ONLINE_MODE.MONITOR:
                        return onlineMonitorContextMenu;

                    case ONLINE_MODE.DEBUG:
                        return onlineDebugContextMenu;

                    case ONLINE_MODE.EDIT:
                        return onlineEditContextMenu;

                    default:
                        return offlineContextMenu;
                }
            }
        }

        /// <summary>
        /// Each editing command is created on first access and cached, so bindings always get the
        /// same instance.
        /// </summary>
        public ICommand RedoCommand
        {
            get { return redoCommand ?? (redoCommand = DelegateCommandFactory.Create(OnRedo, CanRedo)); }
        }

        public ICommand UndoCommand
        {
            get { return undoCommand ?? (undoCommand = DelegateCommandFactory.Create(OnUndo, CanUndo)); }
        }

        public ICommand LineCommentCmd {
            get { return lineCommentCmd ?? (lineCommentCmd = DelegateCommandFactory.Create(OnLineComment, CanLineComment)); }
        }

        public ICommand AreaCommentCmd{
            get { return areaCommentCmd ?? (areaCommentCmd = DelegateCommandFactory.Create(OnAreaComment, CanAreaComment)); }
        }
        #endregion
    }
}
