/*
 * Backs the bottom-docked breakpoint panel and is the debug entry point for the toolbar. Every
 * property and command goes through the current BreakPointCollection and its TaskManager, so
 * replacing the collection changes what the panel shows and what each command acts on.
 * GetCommandHandler pairs each debug command type with a handler that calls back into one of the
 * OnDebug methods. It also pairs each command type with the IsEnabled checks that handler uses.
 * When the collection is replaced, the setter moves the task-selection subscription to the new
 * collection's task manager. OnBreakPointCollectionChanged then re-announces the dependent
 * properties.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    using PelreLin.DranoVel.Programming.UI.Utility.Command;
    using PelreLin.DranoVel.Programming.UI.Utility.Module;
    using PelreLin.DranoVel.UIFramework.Commands;
    using PelreLin.DranoVel.UIFramework.Globalization;
    using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
    using PelreLin.DranoVel.UIFramework.Modules.Layout;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    ///  ViewModel of BreakPoint Window
    /// </summary>
    public class BreakPointViewModel : LayoutPanelViewModel, ICommandRerouter, IDebugFunction, IDetachProject
    {
        private ICommand deleteSelectedItemCommand;

        /// <summary>
        /// Gets the DeleteSelectedItem Command
        /// </summary>
        public ICommand DeleteSelectedItemCommand
        {
            // Created lazily on the first read and cached in the field, so every later read
            // returns the same command instance.
            get { return deleteSelectedItemCommand = deleteSelectedItemCommand ?? DelegateCommandFactory.Create(OnDeleteSelectedItem); }
        }

        private void OnDeleteSelectedItem()
        {
            // Each link is null-conditional, so nothing happens when there is no collection, no
            // selected item, or the item has no delete command.
            BreakPointCollection?.SelectedItem?.DeleteBreakPointCommand?.Execute(null);
        }

        #region LayoutPanelViewModel

        /// <summary>
        /// Gets the name of the object to uniquely identify tool
        /// </summary>
        public override string ObjectName
        {
            get
            {
                // Fixed identifier for this panel, independent of the localized DisplayName.
                return "BreakPointPanel";
            }
        }

        /// <summary>
        /// Gets LocationPanel
        /// </summary>
        protected override LayoutPanelPosition WorkspaceName
        {
            get
            {
                // Places the panel in the bottom layout area.
                return LayoutPanelPosition.Bottom;
            }
        }

        #endregion LayoutPanelViewModel

        #region Property

        /// <summary>
        /// Gets or sets Break Point Collection
        /// </summary>
        public BreakPointCollection BreakPointCollection
        {
            get { return GetProperty(() => BreakPointCollection); }
            set
            {
                // Unsubscribes from the outgoing collection's task manager before the swap, so an
                // old task manager cannot keep raising SelectedTask notifications on this view
                // model.
                if (this.BreakPointCollection?.TaskManager is ITaskSwitching cornerTaskManager)
                {
                    cornerTaskManager.SelectedTaskChanged -= CornerTaskManager_SelectedTaskChanged;
                }

                // OnBreakPointCollectionChanged then subscribes to the new task manager and
                // re-announces the properties derived from the collection.
                SetProperty(() => BreakPointCollection, value, OnBreakPointCollectionChanged);
            }
        }

        /// <summary>
        /// SelectedTask has no backing field, so a selection change inside the task manager is
        /// passed on as a SelectedTask change to make bindings read it again.
        /// </summary>
        private void CornerTaskManager_SelectedTaskChanged()
        {
            RaisePropertyChanged(() => SelectedTask);
        }

        /// <summary>
        /// Gets the bool value implies whether debug TaskManager is ITaskSwitching
        /// </summary>
        public bool CanTaskSwitching => this.BreakPointCollection?.TaskManager is ITaskSwitching;

        /// <summary>
        /// Gets the onlie tasks
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Project.Instance.IecTask> TaskList
        {
            get
            {
                // Returns the task manager's own collection rather than a copy, and returns null
                // when there is no collection or no task manager.
                return this.BreakPointCollection?.TaskManager?.TaskList;
            }
        }

        /// <summary>
        /// Gets or sets the selected online task
        /// </summary>
        public Project.Instance.IecTask SelectedTask
        {
            get
            {
                // Reads straight from the task manager and yields null when the task manager does
                // not support task switching.
                return (this.BreakPointCollection?.TaskManager as ITaskSwitching)?.SelectedTask;
            }

            set
            {
                // A null assignment is ignored, so the task manager keeps its current task.
                if (value == null)
                {
                    return;
                }

                if (this.BreakPointCollection?.TaskManager is ITaskSwitching controlPanelTaskManager)
                {
                    // Writes and notifies only when the task actually differs, which avoids a
                    // redundant notification when a binding sets back the same task.
                    if (controlPanelTaskManager.SelectedTask != value)
                    {
                        controlPanelTaskManager.SelectedTask = value;
                        RaisePropertyChanged("SelectedTask");
                    }
                }
            }
        }

        /// <summary>
        /// Gets ToolBarCommands
        /// </summary>
        public IEnumerable<ICommandModel> ToolBarCommands
        {
            get
            {
                // Each read asks the collection to build its toolbar command models again, so the
                // localization key below is applied to every newly built set.
                var commandModels = BreakPointCollection?.CreateDebugToolBarCommands();

                // 解決圖示的localization, 因為一開始建立時會lang=default, 這之後再去改lang的話並不會改變key
                var cmd = commandModels?.FirstOrDefault((x) => x is DeleteBreakPointCommand);
                // Only the first DeleteBreakPointCommand found gets its key replaced, and nothing
                // happens when the collection is null or has no such command.
                if (cmd != null)
                {
                    ((IKeyword)cmd).Key = "PRG_UnsetBreakPoint";
                }
                return commandModels;
            }
        }

        /// <summary>
        /// Gets or sets ContextMenuViewModel
        /// </summary>
        public ContextMenuViewModel ContextMenuViewModel
        {
            get { return GetProperty(() => ContextMenuViewModel); }
            set { SetProperty(() => ContextMenuViewModel, value); }
        }

        #endregion Property

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the BreakPointViewModel class
        /// </summary>
        public BreakPointViewModel()
        {
            DisplayName = "Break Point";
            Key = "PRG_BreakPoint";
            string uri = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Toolbox_16x16.png";
            Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(uri));
            // Assigned through the property setter rather than the field, so the setter's
            // task-manager hookup and change notifications apply from the start.
            BreakPointCollection = new BreakPointCollection(null);
        }

        #endregion Constructor

        #region Events

        /// <summary>
        /// Detach Project
        /// </summary>
        public void DetachProject()
        {
            // Forwards directly to the collection, which the constructor assigns at creation.
            BreakPointCollection.DetachProject();
        }

        /// <summary>
        /// 語言有變動時, 重新建立ToolBarCommands和右下角資訊面板
        /// </summary>
        public void OnLanguageChanged()
        {
            BreakPointCollection?.OnLanguageChanged();
        }

        /// <summary>
        /// if set OnlineTask must register event
        /// </summary>
        private void OnBreakPointCollectionChanged()
        {
            // Subscribes to the new task manager, matching the unsubscribe in the setter, so only
            // the current collection's task selection is relayed.
            if (this.BreakPointCollection?.TaskManager is ITaskSwitching cornerTaskManager)
            {
                cornerTaskManager.SelectedTaskChanged += CornerTaskManager_SelectedTaskChanged;
            }
            // The toolbar commands, the task-switching flag, the task list and the selected task
            // are all read through BreakPointCollection, so each must be announced again after a
            // swap.
            RaisePropertyChanged("ToolBarCommands");
            RaisePropertyChanged("CanTaskSwitching");
            RaisePropertyChanged("TaskList");
            RaisePropertyChanged("SelectedTask");
            OnLanguageChanged();
        }

        #endregion Events

        #region Debug Command
        /// <summary>
        /// [ICommandRerouter] 跳到選擇的Element
        /// </summary>
        public void OnJumpToSelectedItem()
        {
            // Asks the collection to navigate to its selected item, which may be null when nothing
            // is selected.
            BreakPointCollection?.JumpTo(BreakPointCollection.SelectedItem);
        }

        #endregion

        #region 執行繞道命令 Reroute
        /// <summary>
        /// 取得命令專屬的命令處理物件
        /// </summary>
        /// <param name="command">此ViewModel的命令物件集合(GetCommandModels方法回傳值)</param>
        /// <returns>屬於此命令的命令處理物件</returns>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // Returns a new handler bound to this view model on each call, or null for a command
            // type it does not know. The checks run in order and the first matching type wins.
            ICommandHandler handler = null;
            if (command is SetDebugModeCommand)
            {
                handler = new SetDebugModeCommandHandler(this);
            }
            else if (command is DeleteBreakPointCommand)
            {
                handler = new DeleteBreakPointCommandHandler(this);
            }
            else if (command is ClearAllBreakPointCommand)
            {
                handler = new ClearAllBreakPointCommandHandler(this);
            }
            else if (command is NextBreakPointCommand)
            {
                handler = new NextBreakPointCommandHandler(this);
            }
            else if (command is StepOverCommand)
            {
                handler = new StepOverCommandHandler(this);
            }
            else if (command is GoToCurrentStepCommand)
            {
                handler = new GoToCurrentStepCommandHandler(this);
            }
            else if (command is StepOutCommand)
            {
                handler = new StepOutCommandHandler(this);
            }
            else if (command is StepInCommand)
            {
                handler = new StepInCommandHandler(this);
            }
            else if (command is StartContinueRunCommand)
            {
                handler = new StartContinueRunCommandHandler(this);
            }
            else if (command is StopContinueRunCommand)
            {
                handler = new StopContinueRunCommandHandler(this);
            }
            return handler;
        }

        /// <summary>
        /// 執行Debug功能：啟動、停止Debug
        /// </summary>
        public void OnDebugStart()
        {
            if (BreakPointCollection == null)
                return;
            // Toggles debug mode: stops it when it is active, otherwise starts it.
            if (BreakPointCollection.IsDebugMode)
            {
                BreakPointCollection.OnStopDebug();
            }
            else
            {
                BreakPointCollection.OnStartDebug();
            }
            return;
        }

        /// <summary>
        /// Debug功能：設定或解除Breakpoint
        /// </summary>
        public void OnDebugSetUnsetBreakpoint()
        {
            if (BreakPointCollection == null)
                return;
            // Deletes the breakpoint at the selected item's ProgramLocation, and does nothing when
            // no item is selected.
            if (BreakPointCollection.SelectedItem != null)
            {
                BreakPointCollection.OnDeleteBreakPoint(BreakPointCollection.SelectedItem.ProgramLocation);
            }
        }


        /// <summary>
        /// Debug功能：清除所有Breakpoint
        /// </summary>
        public void OnDebugClearBreakpoint()
        {
            if (BreakPointCollection == null)
                return;
            BreakPointCollection.OnClearAllBreakPoint();
        }

        /// <summary>
        /// Like the other step and run methods below, this does nothing when there is no collection
        /// and otherwise forwards to the matching collection method.
        /// </summary>
        public void OnDebugNextBreakpoint()
        {
            if (BreakPointCollection == null)
                return;
            BreakPointCollection.OnNextBreakPoint();
        }

        public void OnDebugStepOver()
        {
            if (BreakPointCollection == null)
                return;
            BreakPointCollection.OnStepOverBreakPoint();
        }

        public void OnDebugTraceInto()
        {
            if (BreakPointCollection == null)
                return;
            // The trace-into command maps to the collection's step-into operation.
            BreakPointCollection.OnStepIntoBreakPoint();
        }

        public void OnDebugStepOut()
        {
            if (BreakPointCollection == null)
                return;
            BreakPointCollection.OnStepOutBreakPoint();
        }

        public void OnDebugGoToCurrentStep()
        {
            if (BreakPointCollection == null)
                return;
            BreakPointCollection.OnGoToCurrentStep();
        }

        public void OnDebugContinueRun()
        {
            if (BreakPointCollection == null)
                return;
            BreakPointCollection.OnStartContinueRun();
        }

        public void OnDebugStopContinueRun()
        {
            if (BreakPointCollection == null)
                return;
            BreakPointCollection.OnStopContinueRun();
        }

        /// <summary>
        /// Debug Start是否可用的回應
        /// </summary>
        /// <returns>回應</returns>
        public bool DebugStartIsEnabled()
        {
            if (BreakPointCollection == null)
                return false;
            // Starting or stopping debug depends only on CanDebugMode, not on whether debugging is
            // already active.
            return BreakPointCollection.CanDebugMode;
        }

        /// <summary>
        /// Debug其他功能是否可用的回應
        /// </summary>
        /// <returns>回應</returns>
        public bool DebugIsEnabled()
        {
            if (BreakPointCollection == null)
                return false;
            // Enables the other debug commands only when the target is online and debug mode is
            // on.
            return BreakPointCollection.IsOnline && BreakPointCollection.IsDebugMode;
        }

        public bool DebugStartContinueRunIsEnabled(bool IsStepInCommand = false)
        {
            // Starting a continuous run is blocked while one is already running. For example, when
            // the target is online, in debug mode and IsContinueRun is true, this method returns
            // false.
            if (DebugStopContinueRunIsEnabled())
                return false;
            // For step-in only, the command is also disabled when the debug adaptor reports that
            // the current step is inline ST. Without a debug adaptor this check is skipped.
            if (IsStepInCommand && BreakPointCollection != null && BreakPointCollection.DebugAdaptor != null)
                if (BreakPointCollection.DebugAdaptor.CheckCurrentStepIsInlineST())
                    return false;
            return DebugIsEnabled();
        }

        public bool DebugStopContinueRunIsEnabled()
        {
            if (BreakPointCollection == null)
                return false;
            // Stopping is possible only while all three conditions hold: online, debug mode and an
            // active continuous run.
            return BreakPointCollection.IsOnline && BreakPointCollection.IsDebugMode && BreakPointCollection.IsContinueRun;
        }
        #endregion


    }
}
