/*
 * View model for a grid that lists IEC tasks with their POU instances nested beneath them,
 * exposing commands for reordering, copy, cut, paste, delete, activation toggles, undo/redo,
 * printing and find/replace. At construction each model task in TaskManager.TaskList is wrapped in
 * an IecTaskViewModel. Later changes to a task's model POUInstances collection are mirrored into
 * the row view models by POUInstanceCollectionChanged. One UndoableActionManager is shared with
 * every task and POU view model, and multi-item commands wrap their steps in a transaction on it.
 * Most commands resolve their target from CurrentItem, and GetParentTask caches the owning task in
 * parentTask for later steps. Search walks rows in display order through NextItem and keeps its
 * position in fields between FindNext calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using DelegateFunction = PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Extension;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.Command;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    /// <summary>
    /// Fills ICommandRerouter through GetCommandHandler and IFindReplace through FindAll, FindNext,
    /// Replace and ReplaceAll. Task-specific behaviour such as adding tasks, usage counts and
    /// binding data is left to the virtual members that derived classes override.
    /// </summary>
    public class TaskManagerViewModel : DeviceDocumentPanelViewModel, ICommandRerouter, IFindReplace, IDeviceOption
    {
        #region Commands

        /// <summary>
        /// Unlike the other command fields, this one is overwritten with a fresh command on every
        /// read of AddPOUInstanceViewCommand.
        /// </summary>
        private System.Windows.Input.ICommand addPOUInstanceViewCommand;

        private System.Windows.Input.ICommand addTaskCommand;

        private System.Windows.Input.ICommand moveUpCommand;

        private System.Windows.Input.ICommand moveDownCommand;

        private System.Windows.Input.ICommand deleteCommand;

        private System.Windows.Input.ICommand cutCommand;

        private System.Windows.Input.ICommand copyCommand;

        private System.Windows.Input.ICommand pasteCommand;

        private System.Windows.Input.ICommand checkCommand;

        private System.Windows.Input.ICommand checkAllCommand;

        private System.Windows.Input.ICommand uncheckAllCommand;

        private System.Windows.Input.ICommand undoCommand;

        private System.Windows.Input.ICommand redoCommand;

        #endregion

        #region Private Field

        /// <summary>
        /// One task map one cyclic task list, levelOneOptionManager contain each task level one UI option
        /// </summary>
        protected ObservableCollection<IecTaskViewModel> iecTaskViewModelList;

        /// <summary>
        /// Use ChosenDevice to get the task configuration.
        /// </summary>
        private ITaskOptionManager chosenDevice;

        /// <summary>
        /// taskManager contain all the data, but for the view, it need to use level one option manager
        /// </summary>
        protected TaskManager taskManager;

        /// <summary>
        /// Holds either an IecTaskViewModel or a PouInstanceViewModel, and most commands branch on
        /// which of the two it is. It is written through CurrentItem, which ignores null.
        /// </summary>
        protected object currentItem = null;

        /// <summary>
        /// Grid column to focus. MoveToCell sets it to the GridColumns entry whose Name matches the
        /// requested column.
        /// </summary>
        private object currentColumn = null;

        /// <summary>
        /// Only use for select POU Instance. Selected POU need to record the parent which task belong to.
        /// </summary>
        protected object selectedItem;

        /// <summary>
        /// Cell editor reported by the view. While IsEditing is true, cut, copy, paste and delete
        /// act on it when it is a TextEdit instead of acting on rows.
        /// </summary>
        private object activeEditor = null;

        /// <summary>
        /// When true, clipboard commands work on the active cell text instead of on rows, and undo
        /// and redo are disabled.
        /// </summary>
        private bool isEditing = false;

        /// <summary>
        /// Set to false by ChangeEditableState while the device is online and back to true when it
        /// goes offline.
        /// </summary>
        private bool buttonIsEnabled = true;

        /// <summary>
        /// For grid in editable mode, the cells can be entered with a single click and commit text by pressing Enter.
        /// </summary>
        private GridViewNavigationStyle navigationStyle = GridViewNavigationStyle.Cell;

        /// <summary>
        /// For Copy Selected Item, need to paste the copy item back to tack manager
        /// </summary>
        private List<object> copiedRowHandles = new List<object>();

        /// <summary>
        /// Grid selection, which may mix task and POU view models. CopyExecute snapshots it, and
        /// DeleteExecute iterates a copy because deleting rows changes it.
        /// </summary>
        private ObservableCollection<Object> selectedItems = new ObservableCollection<object>();

        /// <summary>
        /// Need to know whether can add new task, and task name are duplicated
        /// </summary>
        protected int taskCount;

        /// <summary>
        /// Overwritten by every GetParentTask call. MoveUpExecute and MoveDownExecute read it after
        /// their can-execute checks have called GetParentTask for the same CurrentItem.
        /// </summary>
        private IecTaskViewModel parentTask = null;

        /// <summary>
        /// At initial, all the task manager will assign the same undo action manager.
        /// Each time task manager action function has been call, it will store the actions.
        /// </summary>
        protected UndoableActionManager undoActionManager = new UndoableActionManager();

        /// <summary>
        /// StoredCurrentPOUIndex record the current item index, it will help to fix datagrid focus after delete item.
        /// </summary>
        private int storedCurrentPOUIndex = 0;

        /// <summary>
        /// This list will help to move to the right cell.
        /// </summary>
        private List<string> traversedColumn = new List<string>();

        #endregion

        #region Public Event
        /// <summary>
        /// Raised by AddPOUInstanceViewCommand with the task that owns the current row (null when
        /// nothing is current) and with CanAddTask. The subscriber performs the actual insertion.
        /// </summary>
        public event Action<IecTaskViewModel, bool?> AddPOUInstance;
        /// <summary>
        /// Raised with the task manager and the current culture by the constructor and by
        /// ReloadTask, which runs on every language change.
        /// </summary>
        public event Action<TaskManager, System.Globalization.CultureInfo> ReloadTaskLocalization;
        #endregion

        #region Print and Print Preview Events

        // Print Preview/Print related members
        private System.Windows.Input.ICommand _printPreviewCommand;
        private System.Windows.Input.ICommand _printCommand;

        /// <summary>  
        /// Get count of PrintPreview Event listeners.  
        /// </summary>  
        /// <returns></returns>  
        public int GetPrintPreviewEventCount
        {
            get
            {
                // GetInvocationList returns one entry per subscribed delegate, so a handler
                // attached twice counts twice. A null event means there are no subscribers and
                // gives 0.
                return (PrintPreviewEvent == null) ? 0 : PrintPreviewEvent.GetInvocationList().Length;
            }
        }

        /// <summary>  
        /// Get count of Print Event listeners.  
        /// </summary>  
        /// <returns></returns>  
        public int GetPrintEventCount
        {
            get
            {
                return (PrintEvent == null) ? 0 : PrintEvent.GetInvocationList().Length;
            }
        }

        /// <summary>
        /// Raised by OnPrintPreview, which both PrintPreviewCommand and PrintDocument call.
        /// </summary>
        public event DelegateFunction.PrintPreviewHandler PrintPreviewEvent;

        /// <summary>
        /// Raised by OnPrint through PrintCommand.
        /// </summary>
        public event DelegateFunction.PrintHandler PrintEvent;

        #endregion

        #region Public Func

        /// <summary>
        /// Created once on first read and reused afterwards. Its can-execute check caches
        /// parentTask as a side effect.
        /// </summary>
        public ICommand MoveUpCommand
        {
            get
            {
                return this.moveUpCommand ?? (
                    this.moveUpCommand = DelegateCommandFactory.Create(
                        this.MoveUpExecute, this.CanMoveUpExecute));
            }
        }

        /// <summary>
        /// Records a SetNodeIndexUndoableAction for a POU row or for a task row. The undoable
        /// action is what performs the reorder, and recording it also makes the step undoable.
        /// </summary>
        private void MoveUpExecute()
        {
            int oldIndex;
            int newIndex;
            if (CurrentItem is PouInstanceViewModel)
            {
                // parentTask here is the task GetParentTask cached while CanMoveUpExecute ran, so
                // this branch relies on that check having run for the current row. The target
                // index is one less than the POU's position in that task.
                undoActionManager.RecordAction(new SetNodeIndexUndoableAction(
                this, taskManager.TaskList, CurrentItem, parentTask.POUInstanceViewModels.IndexOf(CurrentItem as PouInstanceViewModel) - 1));
            }
            else if (CurrentItem is IecTaskViewModel)
            {
                // Task rows are located in the model TaskList, and the two lambdas keep the
                // view-model list in step with the model move.
                IecTaskViewModel selectedTask = CurrentItem as IecTaskViewModel;

                oldIndex = taskManager.TaskList.IndexOf(selectedTask.IecTask);
                newIndex = oldIndex - 1;

                // Example: a task at index 2 gives newIndex 1. Executing moves the view row 2 to
                // 1, and undoing moves it 1 back to 2.
                Action moveUp = () => this.IecTaskViewModelList.Move(oldIndex, newIndex);
                Action moveDown = () => this.IecTaskViewModelList.Move(newIndex, oldIndex);

                // PostExecute and PostUnExecute run the view-list moves alongside the model
                // reorder so the grid order matches TaskList after both execute and undo.
                undoActionManager.RecordAction(new SetNodeIndexUndoableAction(
                    this, taskManager.TaskList, CurrentItem, newIndex)
                {
                    PostExecute = moveUp,
                    PostUnExecute = moveDown,
                });
            }
        }

        /// <summary>
        /// Cannot move at the first task(CanAddTask = true)
        /// Cannot move at the first pou
        /// </summary>
        /// <returns></returns>
        private bool CanMoveUpExecute()
        {
            // The first gate passes for a POU that is not first in its task, or for a task that is
            // not first while tasks are user-defined and the list is non-empty.
            if (!(IsNotTopPOU() || (IsNotFirstTask() && IecTaskViewModelList != null && IecTaskViewModelList.Count > 0)))
            {
                return false;
            }

            // A null DeviceInfoObject gives null, which is not equal to false, so a missing device
            // disables the command just as CanNotEdit being true does.
            if (this.DeviceInfoObject?.CanNotEdit != false)
            {
                return false;
            }

            // Moving applies to exactly one row, so a multi-row or empty selection disables it.
            if (SelectedItems.Count != 1)
            {
                return false;
            }

            // Even when the earlier gates pass for a task row, this last check enables the command
            // only for POU instance rows.
            return CurrentItem is PouInstanceViewModel;
        }

        private bool IsNotTopPOU()
        {
            // Called for its side effect of caching parentTask, which MoveUpExecute later reads.
            GetParentTask();
            // True when the POU has at least one sibling above it. Index 0 means it is already at
            // the top.
            return CurrentItem is PouInstanceViewModel && parentTask.POUInstanceViewModels.IndexOf(CurrentItem as PouInstanceViewModel) > 0;
        }

        private bool IsNotFirstTask()
        {
            // Task reordering is considered only when CanAddTask is exactly true. A null or false
            // value means the device fixes the tasks.
            if (CurrentItem is IecTaskViewModel && CanAddTask == true)
            {
                return IecTaskViewModelList.IndexOf(CurrentItem as IecTaskViewModel) > 0;
            }

            return false;
        }

        public ICommand MoveDownCommand
        {
            get
            {
                // Created once on first read. Its can-execute check caches parentTask, which
                // MoveDownExecute reads.
                return this.moveDownCommand ?? (
                    this.moveDownCommand = DelegateCommandFactory.Create(
                        this.MoveDownExecute, this.CanMoveDownExecute));
            }
        }

        /// <summary>
        /// Mirror of MoveUpExecute with the target index one higher.
        /// </summary>
        private void MoveDownExecute()
        {
            int oldIndex;
            int newIndex;
            if (CurrentItem is PouInstanceViewModel)
            {
                // Uses parentTask cached by CanMoveDownExecute. The target index is one past the
                // POU's current position.
                undoActionManager.RecordAction(new SetNodeIndexUndoableAction(
                this, taskManager.TaskList, CurrentItem, parentTask.POUInstanceViewModels.IndexOf(CurrentItem as PouInstanceViewModel) + 1));
            }
            else if (CurrentItem is IecTaskViewModel)
            {
                IecTaskViewModel selectedTask = CurrentItem as IecTaskViewModel;

                oldIndex = taskManager.TaskList.IndexOf(selectedTask.IecTask);
                newIndex = oldIndex + 1;

                // moveUp shifts the view row from oldIndex to the later newIndex and moveDown
                // restores it. Example: a task at index 1 moves to 2 on execute and back to 1 on
                // undo.
                Action moveUp = () => this.IecTaskViewModelList.Move(oldIndex, newIndex);
                Action moveDown = () => this.IecTaskViewModelList.Move(newIndex, oldIndex);

                // As in MoveUpExecute, the post actions keep IecTaskViewModelList aligned with
                // TaskList in both directions.
                undoActionManager.RecordAction(new SetNodeIndexUndoableAction(
                    this, taskManager.TaskList, CurrentItem, newIndex)
                {
                    PostExecute = moveUp,
                    PostUnExecute = moveDown,
                });
            }
        }

        /// <summary>
        /// Cannot move at the last task(CanAddTask = true)
        /// Cannot move at the last pou
        /// </summary>
        /// <returns></returns>
        private bool CanMoveDownExecute()
        {
            // Unlike CanMoveUpExecute, the null and empty list test here applies to POU rows as
            // well as task rows.
            if (!(IsNotLastPOU() || IsNotLastTask()) || IecTaskViewModelList == null || IecTaskViewModelList.Count == 0)
            {
                return false;
            }

            // A null DeviceInfoObject or CanNotEdit being true disables moving.
            if (this.DeviceInfoObject?.CanNotEdit != false)
            {
                return false;
            }

            // Moving applies to exactly one row, so a multi-row or empty selection disables it.
            if (SelectedItems.Count != 1)
            {
                return false;
            }

            // Only POU instance rows enable the command, whatever the earlier checks found for
            // task rows.
            return CurrentItem is PouInstanceViewModel;
        }

        private bool IsNotLastPOU()
        {
            GetParentTask();
            // Example: with four POUs the last index is 3, so a POU at index 2 can still move down
            // and one at index 3 cannot.
            return CurrentItem is PouInstanceViewModel && parentTask.POUInstanceViewModels.IndexOf(CurrentItem as PouInstanceViewModel) < parentTask.POUInstanceViewModels.Count - 1;
        }

        private bool IsNotLastTask()
        {
            if (CurrentItem is IecTaskViewModel && CanAddTask == true)
            {
                // Compares the task's position with the last index of the view list.
                return IecTaskViewModelList.IndexOf(CurrentItem as IecTaskViewModel) < IecTaskViewModelList.Count - 1;
            }

            return false;
        }

        public ICommand AddTaskCommand
        {
            get
            {
                return this.addTaskCommand ?? (
                    this.addTaskCommand = DelegateCommandFactory.Create(AddTaskExecute));
            }
        }

        /// <summary>
        /// The base implementation does nothing, so adding tasks happens only in a derived class
        /// that overrides this.
        /// </summary>
        protected virtual void AddTaskExecute()
        {
            // add task business logic
        }

        public ICommand AddPOUInstanceViewCommand
        {
            get
            {
                // The command asks GetParentTask for the target when it runs, so the event
                // receives the task of whatever row is current at that moment.
                return this.addPOUInstanceViewCommand = DelegateCommandFactory.Create(
                    () => AddPOUInstance?.Invoke(GetParentTask(), CanAddTask),
                    CanAddPOUInstanceExecute);
            }
        }

        private bool CanAddPOUInstanceExecute()
        {
            // IsOnline must be exactly false, so a null DeviceInfoObject also disables adding.
            return IecTaskViewModelList != null && IecTaskViewModelList.Count > 0 && DeviceInfoObject?.IsOnline == false;
        }

        public ICommand PasteCommand
        {
            get
            {
                return this.pasteCommand ?? (
                    this.pasteCommand = DelegateCommandFactory.Create(
                        this.PasteExecute, this.CanPasteExecute));
            }
        }

        /// <summary>
        /// Pastes rows from copiedRowHandles when no cell is being edited, and otherwise pastes
        /// clipboard text into the active TextEdit.
        /// </summary>
        private void PasteExecute()
        {
            if (!IsEditing)
            {
                // Stops before any change when a copied task fails the removal or usage checks in
                // IsVaildAction.
                if (!IsVaildAction(copiedRowHandles))
                {
                    return;
                }

                PasteTaskManagerTreeNodes(copiedRowHandles);
                // When tasks are fixed by the device, the copied rows are used for one paste only.
                // With CanAddTask true or null the same rows stay available for repeated pastes.
                if (CanAddTask == false)
                {
                    copiedRowHandles.Clear();
                }
            }
            else
            {
                if (ActiveEditor is TextEdit)
                {
                    (ActiveEditor as TextEdit).Paste();
                }
            }
        }

        /// <summary>
        /// Requires a non-empty task list, something to paste, no SFC instance headed for a
        /// non-Freewheeling task, and IsOnline exactly false.
        /// </summary>
        public bool CanPasteExecute()
        {
            return IecTaskViewModelList != null && IecTaskViewModelList.Count > 0 && IsCopiedAnySameObject() && IsSFCCopyToFreeWheeling() && DeviceInfoObject?.IsOnline == false;
        }

        private bool IsSFCCopyToFreeWheeling()
        {
            // Counts SFC-language POU instances among the copied rows. Copied tasks are ignored.
            int sfcCount = 0;
            foreach (var copiedNode in copiedRowHandles)
            {
                if (copiedNode is PouInstanceViewModel && (copiedNode as PouInstanceViewModel).POUType.CodeLanguage == ProgrammingLanguage.SFC)
                {
                    sfcCount++;
                }
            }
            // Example: copying two SFC instances while the current row belongs to a Cyclic task
            // gives sfcCount 2 and a non-Freewheeling parent, so paste is refused. The same copy
            // into a Freewheeling task is allowed.
            return GetParentTask().Type == TaskMode.Freewheeling || sfcCount == 0;
        }

        private bool IsCopiedAnySameObject()
        {
            // Equivalent to "copied rows exist or a cell is being edited". While editing, text
            // paste is always offered.
            return (copiedRowHandles.Count > 0 && !IsEditing) || IsEditing;
        }

        /// <summary>
        /// Pastes copied rows as one undo transaction. POUs are assigned to the focused task or the
        /// current row's task, and tasks are added as new rows.
        /// </summary>
        public void PasteTaskManagerTreeNodes(IEnumerable<object> taskTreeNodes)
        {
            // The enumerable is counted once here and enumerated again below, so it should be a
            // stable collection such as copiedRowHandles.
            if (taskTreeNodes.Count() > 0)
            {
                // clear the selecteditems to avoid exceptions.
                this.SelectedItems.Clear();

                // Every action recorded until CommitTransaction belongs to this one transaction,
                // including those recorded before an early return.
                undoActionManager.CreateTransaction(false);
                foreach (object item in taskTreeNodes)
                {
                    int usageCountOfThisPOU = 0;

                    if (item is PouInstanceViewModel)
                    {
                        // Counts the POU instances of the same POU type across all tasks. Example:
                        // a type used once in Task A and once in Task B gives 2.
                        usageCountOfThisPOU = IecTaskViewModelList
                                                .SelectMany(taskViewModel => taskViewModel.POUInstanceViewModels, (taskViewModel, pouInstanceViewModel) => new { taskViewModel, pouInstanceViewModel })
                                                .Where(a => a.pouInstanceViewModel.POUType == (item as PouInstanceViewModel).POUType)
                                                .Select(a => a.pouInstanceViewModel)
                                                .Count();
                    }

                    // Only POU types not yet placed in any task are pasted, and copies of used
                    // types are skipped silently. Tasks keep a count of 0 and always reach this
                    // branch.
                    if (usageCountOfThisPOU <= 0)
                    {
                        // With a task row focused, the POU is attached to that task directly
                        // rather than through GetParentTask.
                        if (IsFocusedOnTaskPastePOU(item))
                        {
                            var pouInstanceViewModel = item as PouInstanceViewModel;
                            var taskViewModel = CurrentItem as IecTaskViewModel;

                            // Builds a new PouInstance from the copied instance, bound to the
                            // focused task's model IecTask, and records its assignment.
                            undoActionManager.RecordAction(new AssignPOUInstanceUndoableAction(new PouInstance(pouInstanceViewModel.PouInstance, taskViewModel.IecTask), CurrentItem));
                        }
                        else
                        {
                            if (item is IecTaskViewModel)
                            {
                                string itemType = (item as IecTaskViewModel).Type.ToString();
                                // Per-task check. Failure ends the whole paste, but anything
                                // already recorded in this loop stays committed.
                                if (!IsVaildAction(item as IecTaskViewModel, itemType))
                                {
                                    undoActionManager.CommitTransaction();
                                    return;
                                }
                            }

                            // Creates the node through the overridable builder, which records POU
                            // assignments or adds task rows.
                            ConstructNodeToList(item);
                        }
                    }
                }

                // Sync the copied FBD Task to the same position of selected task
                MoveCurrentItem(this.PreCurrentItem);

                // Closes the transaction opened above. The early return inside the loop commits it
                // as well, so no transaction is left open.
                undoActionManager.CommitTransaction();
            }
        }

        /// <summary>
        /// A task is invalid when its ItemData forbids removing its type, or when the type is
        /// Cyclic and that entry's usage count is already 3 or more. A task without ItemData is
        /// always valid.
        /// </summary>
        private bool IsVaildAction(IecTaskViewModel item, string itemType)
        {
            bool isVaild = true;
            if (item.ItemData != null)
            {
                // Picks the TaskTypeCollection entries whose Type string equals the task's mode
                // name. The query runs when it is counted below.
                IEnumerable<QuamevikTypeViewModel> quamevikResult = from stu in item.ItemData.TaskTypeCollection
                                                          where stu.Type == itemType
                                                          select stu;

                // CanRemoveItem is checked first, so a type that cannot be removed is rejected
                // whatever its usage count.
                if (!item.ItemData.CanRemoveItem(item.Type.ToString()))
                {
                    isVaild = false;
                }
                else if (itemType == Enum.GetName(typeof(TaskMode), TaskMode.Cyclic) && quamevikResult?.Count() > 0 && quamevikResult?.First()?.GetUsageCount() >= 3)
                {
                    // Example: a Cyclic entry reporting GetUsageCount() of 3 makes the paste
                    // invalid, while 2 passes.
                    isVaild = false;
                }
            }

            return isVaild;
        }

        /// <summary>
        /// Same rule as the single-task overload, applied to every copied task and stopping at the
        /// first invalid one. POU rows always pass.
        /// </summary>
        private bool IsVaildAction(IEnumerable<object> taskTreeNodes)
        {
            bool isValid = true;
            foreach (object item in taskTreeNodes)
            {
                if (item is IecTaskViewModel)
                {
                    string itemType = ((IecTaskViewModel)item).Type.ToString();
                    // Resets the type's usage count to 0 through the virtual hook before checking.
                    // The base hook does nothing, so only an override affects the GetUsageCount
                    // result below.
                    SetTypeUsageCount(itemType, 0);

                    if (((IecTaskViewModel)item).ItemData != null)
                    {
                        IEnumerable<QuamevikTypeViewModel> quamevikResult = from stu in ((IecTaskViewModel)item)?.ItemData?.TaskTypeCollection
                                                                  where stu.Type == itemType
                                                                  select stu;
                        // Rejects the paste when the copied task's type may not be removed.
                        if (!((IecTaskViewModel)item).ItemData.CanRemoveItem(((IecTaskViewModel)item).Type.ToString()))
                        {
                            isValid = false;
                        }
                        else if (itemType == Enum.GetName(typeof(TaskMode), TaskMode.Cyclic) && quamevikResult?.Count() > 0 && quamevikResult?.First()?.GetUsageCount() >= 3)
                        {
                            isValid = false;
                        }
                    }
                }

                // Stops at the first invalid task, since the result can no longer turn valid.
                if (!isValid)
                {
                    break;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Virtual so derived classes can change how pasted rows are built.
        /// </summary>
        protected virtual void ConstructNodeToList(object copiedNode)
        {
            if (copiedNode is PouInstanceViewModel)
            {
                // Refreshes parentTask from CurrentItem, so a POU pasted while a POU row is
                // focused lands in that row's task.
                GetParentTask();
                // The new PouInstance is bound to the model task, and recording the assignment
                // makes it undoable.
                this.undoActionManager.RecordAction(new AssignPOUInstanceUndoableAction(new PouInstance((copiedNode as PouInstanceViewModel).PouInstance, ParentTask.IecTask), CurrentItem));
            }
            else
            {
                // Builds a new row from the copied task view model rather than reusing the copied
                // instance.
                var iecTaskViewModel = new IecTaskViewModel((IecTaskViewModel)copiedNode);
                // The new task's model POU collection must be watched so that later POU
                // assignments to it appear in the grid.
                iecTaskViewModel.IecTask.POUInstances.CollectionChanged += new WeakEventHandler<NotifyCollectionChangedEventArgs>(POUInstanceCollectionChanged).Handler;

                // Adding fires TaskCollectionChanged, which sets PreCurrentItem to this task.
                // PasteTaskManagerTreeNodes then moves focus there.
                IecTaskViewModelList.Add(iecTaskViewModel);
            }
        }

        /// <summary>
        /// True only when a task row is focused and the pasted item is a POU, which sends the POU
        /// straight to that task.
        /// </summary>
        private bool IsFocusedOnTaskPastePOU(object copiedNode)
        {
            return CurrentItem is IecTaskViewModel && copiedNode is PouInstanceViewModel;
        }

        public ICommand CopyCommand
        {
            get
            {
                return this.copyCommand ?? (
                    this.copyCommand = DelegateCommandFactory.Create(
                        this.CopyExecute, this.CanCopyExecute));
            }
        }

        /// <summary>
        /// Replaces the copied rows with the current selection. While editing it copies the active
        /// text instead.
        /// </summary>
        private void CopyExecute()
        {
            // The row clipboard is cleared even when only text is copied, so an earlier row copy
            // is lost.
            copiedRowHandles.Clear();
            if (!IsEditing)
            {
                foreach (var item in SelectedItems)
                {
                    copiedRowHandles.Add(item);
                }
            }
            else if (ActiveEditor is TextEdit)
            {
                (ActiveEditor as TextEdit).Copy();
            }
        }

        public bool CanCopyExecute()
        {
            // When tasks are fixed by the device, copying is disabled during cell editing. When
            // CanAddTask is true it is always offered, and when it is null it is never offered.
            return IecTaskViewModelList != null && IecTaskViewModelList.Count > 0 && ((CanAddTask == false && !isEditing) || CanAddTask == true) && DeviceInfoObject?.IsOnline == false;
        }

        /// <summary>
        /// Decides whether cut and delete are offered based on the mix of selected rows, the active
        /// editor's text selection and CanAddTask.
        /// </summary>
        private bool CheckIfAnyItemIsSelected()
        {
            TextEdit textEditor = ActiveEditor as TextEdit;

            // Collects the POU rows of the selection to compare against the full selection.
            List<object> selectedItemList = SelectedItems.Where(x => x is PouInstanceViewModel).ToList();
            
            // True when the selection holds only tasks or only POUs. Example: one task and one POU
            // selected gives 1 against 2, so it is false.
            bool allItemSelected = selectedItemList.Count() == 0 || selectedItemList.Count() == SelectedItems.Count();

            // When ActiveEditor is not a TextEdit the null-conditional yields null, which is
            // unequal to string.Empty, so this stays true and only matters while a TextEdit is
            // active.
            bool isTextSelected = textEditor?.SelectedText != string.Empty;

            // With fixed tasks, only a current POU row allows cut or delete. With user-defined
            // tasks, task rows qualify as well.
            if (allItemSelected && isTextSelected && ((CanAddTask == false && currentItem is PouInstanceViewModel) || CanAddTask == true))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exposes the live list, so callers see and can change the copied rows directly.
        /// </summary>
        public List<object> CopiedRowHandles => this.copiedRowHandles;

        /// <summary>
        /// Appends to the existing copied rows without clearing them first, unlike CopyExecute.
        /// </summary>
        public void RecordCopyItem(IEnumerable<object> items)
        {
            CopiedRowHandles.AddRange(items);
        }

        public ICommand CutCommand
        {
            get
            {
                return this.cutCommand ?? (
                    this.cutCommand = DelegateCommandFactory.Create(
                        this.CutExecute, this.CanCutExecute));
            }
        }

        /// <summary>
        /// A row cut is a copy followed by a delete, so the deleted rows stay available to paste.
        /// While editing it cuts text from the active TextEdit.
        /// </summary>
        private void CutExecute()
        {
            if (!IsEditing)
            {
                CopyExecute();
                DeleteExecute();
            }
            else
            {
                if (ActiveEditor is TextEdit)
                {
                    (ActiveEditor as TextEdit).Cut();
                }
            }
        }

        /// <summary>
        /// Uses the same selection rule as delete, and additionally requires a non-empty list and
        /// IsOnline exactly false.
        /// </summary>
        private bool CanCutExecute()
        {
            return IecTaskViewModelList != null && IecTaskViewModelList.Count > 0 &&
                   CheckIfAnyItemIsSelected() && DeviceInfoObject?.IsOnline == false;
        }

        public ICommand DeleteCommand
        {
            get
            {
                return this.deleteCommand ?? (
                    this.deleteCommand = DelegateCommandFactory.Create(
                        this.DeleteExecute, this.CanDeleteExecute));
            }
        }

        /// <summary>
        /// Deletes the selected rows in one undo transaction, or deletes text from the active
        /// TextEdit while editing.
        /// </summary>
        protected virtual void DeleteExecute()
        {
            if (!IsEditing)
            {
                undoActionManager.CreateTransaction(false);

                // Copy to prevent iterating through the enumerable that is being modified
                var selectedItemsCopy = new List<object>(SelectedItems);

                // Iterates the copy because deleting rows changes SelectedItems.
                foreach (var item in selectedItemsCopy)
                {
                    if (item is PouInstanceViewModel)
                    {
                        // POU deletion goes through an undoable action that receives this view
                        // model.
                        undoActionManager.RecordAction(new DeletePOUInstanceUndoalbleAction(this, item as PouInstanceViewModel));
                    }
                    else
                    {
                        // When a task's type may not be removed, the transaction is committed with
                        // whatever was already deleted and the remaining selected items stay in
                        // place.
                        if (!(item as IecTaskViewModel).ItemData.CanRemoveItem((item as IecTaskViewModel).Type.ToString()))
                        {
                            undoActionManager.CommitTransaction();
                            return;
                        }

                        // The task row is removed from the view list directly rather than through
                        // RecordAction. TaskCollectionChanged then detaches its POU handler and
                        // moves PreCurrentItem to the first remaining task.
                        IecTaskViewModelList.Remove((IecTaskViewModel)item);
                    }
                }

                undoActionManager.CommitTransaction();
            }
            else
            {
                if (ActiveEditor is TextEdit)
                {
                    (ActiveEditor as TextEdit).Delete();
                }
            }
        }

        /// <summary>
        /// Uses the same selection rule as cut and requires IsOnline exactly false.
        /// </summary>
        private bool CanDeleteExecute()
        {
            return IecTaskViewModelList != null && IecTaskViewModelList.Count > 0 && CheckIfAnyItemIsSelected() && DeviceInfoObject?.IsOnline == false;
        }

        public ICommand CheckCommand => this.checkCommand ??
                                        (this.checkCommand = DelegateCommandFactory.Create(
                                            this.CheckExecute, this.CanCheckExecute));

        /// <summary>
        /// Toggles Active on each selected row inside one transaction. Task rows toggle only when
        /// the device has IsActiveEnabled set.
        /// </summary>
        private void CheckExecute()
        {
            // The view models share undoActionManager since SetUpTaskAndPOUInstanceViewModel, so
            // the transaction groups what they record while their Active values change.
            undoActionManager.CreateTransaction(false);
            foreach (var item in SelectedItems)
            {
                if (item is PouInstanceViewModel)
                {
                    (item as PouInstanceViewModel).Active = !(item as PouInstanceViewModel).Active;
                }
                else if (chosenDevice.IsActiveEnabled)
                {
                    (item as IecTaskViewModel).Active = !(item as IecTaskViewModel).Active;
                }
            }
            undoActionManager.CommitTransaction();
        }

        private bool CanCheckExecute()
        {
            // Shared by all three activation commands. IsOnline must be exactly false, so a null
            // device disables them.
            return this.DeviceInfoObject?.IsOnline == false;
        }

        public ICommand CheckAllCommand => this.checkAllCommand ??
                                           (this.checkAllCommand = DelegateCommandFactory.Create(
                                               this.CheckAllExecute, this.CanCheckExecute));

        /// <summary>
        /// Activates every task and every POU instance. Unlike CheckExecute, tasks are set here
        /// without checking IsActiveEnabled.
        /// </summary>
        private void CheckAllExecute()
        {
            // The transaction is opened with true here, whereas the row-level commands open theirs
            // with false.
            undoActionManager.CreateTransaction(true);
            foreach (var task in iecTaskViewModelList)
            {
                task.Active = true;
                foreach (var item in task.POUInstanceViewModels)
                {
                    item.Active = true;
                }
            }
            undoActionManager.CommitTransaction();
        }

        public ICommand UncheckAllCommand => this.uncheckAllCommand ??
                                            (this.uncheckAllCommand = DelegateCommandFactory.Create(
                                                this.UncheckAllExecute, this.CanCheckExecute));

        /// <summary>
        /// Deactivates every POU instance. Tasks are deactivated only when the device allows task
        /// activation to change.
        /// </summary>
        private void UncheckAllExecute()
        {
            undoActionManager.CreateTransaction(true);
            foreach (var task in iecTaskViewModelList)
            {
                // Without IsActiveEnabled the task's Active value is left untouched.
                if (chosenDevice.IsActiveEnabled)
                {
                    task.Active = false;
                }
                foreach (var item in task.POUInstanceViewModels)
                {
                    item.Active = false;
                }
            }
            undoActionManager.CommitTransaction();
        }

        public ICommand UndoCommand
        {
            get
            {
                return this.undoCommand ?? (
                    this.undoCommand = DelegateCommandFactory.Create(
                        this.UndoExecute, this.CanUndoExecute));
            }
        }

        /// <summary>
        /// Undoes the latest entry or transaction on the shared manager, including moves, pastes
        /// and deletions recorded by the commands above.
        /// </summary>
        private void UndoExecute()
        {
            undoActionManager.Undo();
        }

        private bool CanUndoExecute()
        {
            // A missing DeviceInfoObject counts as online, so undo is unavailable until a device
            // is present and offline.
            if (DeviceInfoObject?.IsOnline ?? true)
            {
                return false;
            }

            // Undo is blocked during cell editing so it cannot act on rows while text is being
            // changed.
            if (IsEditing)
            {
                return false;
            }

            if (!undoActionManager.CanUndo)
            {
                return false;
            }

            return true;
        }

        public ICommand RedoCommand
        {
            get
            {
                return this.redoCommand ?? (
                    this.redoCommand = DelegateCommandFactory.Create(
                        this.RedoExecute, this.CanRedoExecute));
            }
        }

        /// <summary>
        /// Redoes the latest undone entry or transaction on the shared manager.
        /// </summary>
        private void RedoExecute()
        {
            undoActionManager.Redo();
        }

        private bool CanRedoExecute()
        {
            // A missing DeviceInfoObject counts as online, so redo is unavailable until a device
            // is present and offline.
            if (DeviceInfoObject?.IsOnline ?? true)
            {
                return false;
            }

            // Redo is blocked during cell editing, as undo is.
            if (IsEditing)
            {
                return false;
            }

            if (!undoActionManager.CanRedo)
            {
                return false;
            }

            return true;
        }

        public ICommand PrintPreviewCommand
        {
            get
            {
                return this._printPreviewCommand ??
                        (this._printPreviewCommand = DelegateCommandFactory.Create(this.OnPrintPreview, true));
            }
        }

        /// <summary>
        /// Printing the document opens the print preview through PrintPreviewEvent and reports
        /// false.
        /// </summary>
        public override bool PrintDocument(object sender)
        {
            bool res = false;

            this.OnPrintPreview();

            return res;
        }

        public override bool CanPrintDocument(object sender)
        {
            // Printing is offered in every state, online or offline.
            return true;
        }

        /// <summary>
        /// Does nothing when no listener is attached.
        /// </summary>
        public void OnPrintPreview()
        {
            if (this.PrintPreviewEvent != null)
                this.PrintPreviewEvent();
        }

        public ICommand PrintCommand
        {
            get
            {
                return this._printCommand ?? (this._printCommand = DelegateCommandFactory.Create(this.OnPrint, true));
            }
        }

        /// <summary>
        /// Does nothing when no listener is attached.
        /// </summary>
        public void OnPrint()
        {
            if (this.PrintEvent != null)
                this.PrintEvent();
        }
        #endregion

        #region Public Property

        /// <summary>
        /// Read-only. The model is fixed at construction.
        /// </summary>
        public TaskManager TaskManager
        {
            get => taskManager;
        }

        /// <summary>
        /// Task view for PouinstanceView.
        /// </summary>
        public IecTaskViewModel ParentTask
        {
            // Plain get and set with no change notification. GetParentTask writes it and the
            // command methods read it.
            get { return parentTask; }
            set { parentTask = value; }
        }

        public ObservableCollection<IecTaskViewModel> IecTaskViewModelList
        {
            // Built by SetUpTaskAndPOUInstanceViewModel, with no setter, so a derived class that
            // replaces the list does so through the protected field.
            get => iecTaskViewModelList;
        }

        public bool IsEditing
        {
            get { return this.isEditing; }
            // Raises change notification so the view and the command checks see editing start and
            // stop.
            set { SetProperty(ref this.isEditing, value, () => IsEditing); }
        }

        public bool? ContextMenuVisibility
        {
            // Stored in the base class property bag. ChangeEditableState sets it to false while
            // the device is online.
            get { return this.GetProperty(() => ContextMenuVisibility); }
            set { this.SetProperty(() => ContextMenuVisibility, value); }
        }

        public object ActiveEditor
        {
            get { return this.activeEditor; }
            // Written by the view when a cell editor opens, so clipboard commands can reach it
            // during editing.
            set { SetProperty(ref this.activeEditor, value, () => ActiveEditor); }
        }

        /// <summary>
        /// Virtual so derived classes can react when focus moves between rows.
        /// </summary>
        public virtual object CurrentItem
        {
            get { return this.currentItem; }
            set
            {
                // Null is ignored, so the grid clearing its focus never leaves commands without a
                // current row.
                if (value != null)
                {
                    SetProperty(ref this.currentItem, value, () => CurrentItem);
                    // Stores the row index after every accepted change, for use by
                    // POUInstanceViewModelCollectionChanged after deletions.
                    StoreCurrentItemIndex();
                }
            }
        }

        public virtual object SelectedItem
        {
            get { return this.selectedItem; }
            // Search reads it as its starting point, and MoveCurrentItem keeps it equal to
            // CurrentItem.
            set { SetProperty(ref this.selectedItem, value, () => SelectedItem); }
        }

        public virtual object CurrentColumn
        {
            get { return this.currentColumn; }
            set { SetProperty(ref this.currentColumn, value, () => CurrentColumn); }
        }

        /// <summary>
        /// Read-only reference. The view adds and removes entries in this collection rather than
        /// replacing it.
        /// </summary>
        public ObservableCollection<Object> SelectedItems => this.selectedItems;

        /// <summary>
        /// Task List will check the conditions of this property for enable the task types
        /// </summary>
        public ObservableCollection<TaskMode> TaskTypeList => this.chosenDevice?.TaskTypeSupportList;

        /// <summary>
        /// Rebuilt from the option manager whenever TaskOptionManager is assigned, and once more at
        /// the end of the constructor.
        /// </summary>
        public ObservableCollection<EnumToMultiLanguage<TaskMode>> TaskTypeSupportList { get; set; }

        /// <summary>
        /// Can add new task by Device level one.
        /// </summary>
        public bool? CanAddTask => this.chosenDevice?.CanUserDefineTask;

        /// <summary>
        /// When assigned a null value, the view will not get the right level1 option manager.
        /// View need to pass level1OptionManager into view model first.
        /// Meaning OptionManager cannot assign a null value.
        /// </summary>
        public ITaskOptionManager TaskOptionManager
        {
            // Returns the same object stored in chosenDevice.
            get => this.chosenDevice;
            set
            {
                // Must be assigned before the task list is built, because each IecTaskViewModel
                // receives it.
                this.chosenDevice = value;
                // Regenerates the localized mode list so it matches the new option manager.
                TaskTypeSupportList = GenerateTaskTypeList();
            }
        }

        /// <summary>
        /// Store the taskviewmodel temporary, prevent the out of range exception occur at PreSync.
        /// </summary>
        public object PreCurrentItem { get; set; }

        /// <summary>
        /// For reference source, pass grid view view model. 
        /// </summary>
        public GridColumnCollection GridColumns { get; set; }

        public bool ButtonIsEnabled
        {
            get { return this.buttonIsEnabled; }
            // Raises change notification so bound buttons follow the online state.
            set { SetProperty(ref this.buttonIsEnabled, value, () => ButtonIsEnabled); }
        }

        public GridViewNavigationStyle NavigationStyle
        {
            get { return this.navigationStyle; }
            // Cell allows clicking into cells for editing, and None blocks it while the device is
            // online.
            set { SetProperty(ref this.navigationStyle, value, () => NavigationStyle); }
        }

        /// <summary>
        /// The property of Undo Action Manager can be assigned by outer class(TaskManager).
        /// </summary>
        public UndoableActionManager UndoActionManager => this.undoActionManager;

        /// <summary>
        /// Set by ChangeEditableState, WhiteSmoke while the device is online and White when
        /// offline.
        /// </summary>
        public SolidColorBrush GridControlBackground
        {
            get { return this.GetProperty(() => GridControlBackground); }
            set { this.SetProperty(() => GridControlBackground, value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the rows, hooks change notifications and focuses the first task.
        /// </summary>
        public TaskManagerViewModel(TaskManager taskManager, ITaskOptionManager taskOptionManager)
        {
            // Set first, because GenerateTaskTypeList and the IecTaskViewModel constructor both
            // read the option manager.
            this.TaskOptionManager = taskOptionManager;

            this.taskManager = taskManager;

            // Needs taskManager, assigned on the line above, to enumerate TaskList.
            SetUpTaskAndPOUInstanceViewModel();

            // Raised with the model and the current culture before any handler has been attached
            // in this constructor.
            ReloadTaskLocalization?.Invoke(taskManager, UIFrameworkManager.LanguageManager.CurrentCulture);

            // Rebuilds the same list the TaskOptionManager setter produced.
            TaskTypeSupportList = GenerateTaskTypeList();
            // Passes add and remove lambdas to WeakEventHandler.Register. Every language change
            // then reaches LanguageManager_LanguageChanged, which reloads localization.
            WeakEventHandler.Register(
                UIFrameworkManager.LanguageManager,
                (source, eventHandler) => source.LanguageChanged += eventHandler,
                (source, eventHandler) => source.LanguageChanged -= eventHandler,
                this,
                (Listener, sender, eventArgs) => Listener.LanguageManager_LanguageChanged(sender, eventArgs));

            if (IecTaskViewModelList != null)
            {
                // Task additions and removals must reach TaskCollectionChanged to keep
                // PreCurrentItem and the POU handlers current.
                IecTaskViewModelList.CollectionChanged += new WeakEventHandler<NotifyCollectionChangedEventArgs>(TaskCollectionChanged).Handler;

                foreach (IecTaskViewModel iecTaskViewModel in IecTaskViewModelList)
                {
                    // Watching the view-model collection lets focus follow added POU rows and
                    // recover after deletions.
                    iecTaskViewModel.POUInstanceViewModels.CollectionChanged += new WeakEventHandler<NotifyCollectionChangedEventArgs>(POUInstanceViewModelCollectionChanged).Handler;
                    // Watching the model collection keeps the POU rows in step with the model
                    // task.
                    iecTaskViewModel.IecTask.POUInstances.CollectionChanged += new WeakEventHandler<NotifyCollectionChangedEventArgs>(POUInstanceCollectionChanged).Handler;
                }

                if (CurrentItem == null && IecTaskViewModelList.Count != 0)
                {
                    // Starts with the first task focused so the commands have a row to act on.
                    CurrentItem = IecTaskViewModelList[0];
                }
            }
        }
        #endregion

        #region Private Func

        /// <summary>
        /// Generate selectable task type list
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<EnumToMultiLanguage<TaskMode>> GenerateTaskTypeList()
        {
            // Wraps each supported TaskMode in an EnumToMultiLanguage entry, in the order the
            // option manager lists them.
            ObservableCollection<EnumToMultiLanguage<TaskMode>> TaskTypeTable = new ObservableCollection<EnumToMultiLanguage<TaskMode>>();
            foreach (TaskMode option in this.chosenDevice?.TaskTypeSupportList)
            {
                TaskTypeTable.Add(new EnumToMultiLanguage<TaskMode>(option));
            }
            return TaskTypeTable;
        }

        /// <summary>
        /// Replaces the task list with one row per model task. Virtual so derived classes can build
        /// their own rows.
        /// </summary>
        protected virtual void SetUpTaskAndPOUInstanceViewModel()
        {
            // Always a new collection, so handlers attached to an earlier list do not carry over.
            iecTaskViewModelList = new ObservableCollection<IecTaskViewModel>();

            if (taskManager != null)
            {
                foreach (IecTask cyclicTask in taskManager.TaskList)
                {
                    IecTaskViewModel iecTaskViewModel = new IecTaskViewModel(cyclicTask, TaskOptionManager);

                    // Sharing one manager lets undo and redo span task rows and POU rows alike.
                    iecTaskViewModel.UndoActionManager = undoActionManager;

                    foreach (PouInstanceViewModel pouInstanceViewModel in iecTaskViewModel.POUInstanceViewModels)
                    {
                        // The POU rows created inside the task view model also get the shared
                        // manager.
                        pouInstanceViewModel.UndoActionManager = undoActionManager;
                    }

                    iecTaskViewModelList.Add(iecTaskViewModel);
                }
            }
        }

        /// <summary>
        /// Update ParentTask everytime for searching and copy and paste searching and paste
        /// </summary>
        /// <returns></returns>
        protected IecTaskViewModel GetParentTask()
        {
            // Returns the current task row, or the task owning the current POU row, and caches it
            // in ParentTask. Returns null and leaves ParentTask as it was when nothing is current.
            if (CurrentItem != null)
            {
                if (CurrentItem is IecTaskViewModel)
                {
                    return ParentTask = CurrentItem as IecTaskViewModel;
                }
                else
                {
                    // Any current item that is not a task is treated as a POU view model and
                    // resolved through its ParentTaskViewModel.
                    return ParentTask = (CurrentItem as PouInstanceViewModel).ParentTaskViewModel;
                }
            }

            return null;
        }

        /// <summary>
        /// Keeps PreCurrentItem and the model POU subscriptions in step with the rows added to or
        /// removed from the task list.
        /// </summary>
        private void TaskCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (IecTaskViewModel taskViewModel in e.NewItems)
                {
                    // The POU view-model handler is attached to the added task's model
                    // POUInstances collection and detached from it again on removal.
                    taskViewModel.IecTask.POUInstances.CollectionChanged += POUInstanceViewModelCollectionChanged;
                    // With several tasks added at once, PreCurrentItem ends up on the last one.
                    // Paste moves focus there afterwards.
                    PreCurrentItem = taskViewModel;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (IecTaskViewModel oldItem in e.OldItems)
                {
                    oldItem.IecTask.POUInstances.CollectionChanged -= POUInstanceViewModelCollectionChanged;
                    // After a removal, focus falls back to the first remaining task, or to null
                    // when the list is empty.
                    PreCurrentItem = iecTaskViewModelList?.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Records the current row's index within its task's model POUInstances, and only when
        /// CurrentItem is a PouInstance model object.
        /// </summary>
        protected void StoreCurrentItemIndex()
        {
            if (CurrentItem is PouInstance)
            {
                storedCurrentPOUIndex = (CurrentItem as PouInstance).ParentTask.POUInstances.IndexOf(CurrentItem as PouInstance);
            }
        }

        /// <summary>
        /// Mirrors changes in a model task's POUInstances into that task's POU view models and
        /// keeps the unassigned POU flags current.
        /// </summary>
        protected void POUInstanceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // For each added instance, the UnassignedPOUList entry for its POU type is marked
                // assigned. Single requires exactly one entry for that type.
                foreach (PouInstance pouInstance in e.NewItems)
                {
                    (TaskManager.UnassignedPOUList.Single(x => x.POUBase == pouInstance.POUType)).IsAssigned = true;

                    // Finds the row whose model task owns the instance. When no row matches, no
                    // POU row is created.
                    IecTaskViewModel parentTaskViewModel = IecTaskViewModelList.Where(x => x.IecTask == pouInstance.ParentTask).SingleOrDefault();
                    if (parentTaskViewModel != null)
                    {
                        var pouInstanceViewModel = new PouInstanceViewModel(pouInstance, parentTaskViewModel);
                        pouInstanceViewModel.UndoActionManager = undoActionManager;

                        // Inserts at the model's index so both lists keep the same order. Example:
                        // an instance added at model index 2 goes to view index 2, but when the
                        // view list is empty it goes to 0.
                        int insertIndex = e.NewStartingIndex;
                        if (parentTaskViewModel.POUInstanceViewModels.Count == 0)
                        {
                            insertIndex = 0;
                        }

                        parentTaskViewModel.POUInstanceViewModels.Insert(insertIndex, pouInstanceViewModel);
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (PouInstance pouInstance in e.OldItems)
                {
                    // The unassigned entry is cleared only when one exists for the type, so
                    // removing an instance with no entry does not throw.
                    if (TaskManager.UnassignedPOUList.Contains(TaskManager.UnassignedPOUList.SingleOrDefault(x => x.POUBase == pouInstance.POUType)))
                    {
                        (TaskManager.UnassignedPOUList.Single(x => x.POUBase == pouInstance.POUType)).IsAssigned = false;
                    }

                    // Resolved from the removed instance's own ParentTask, so a removal finds its
                    // row wherever the event came from.
                    var parentTask = pouInstance.ParentTask;
                    IecTaskViewModel parentTaskViewModel = iecTaskViewModelList.Where(x => x.IecTask == parentTask).SingleOrDefault();

                    // Null-conditional lookups leave the view untouched when either the row or its
                    // POU row is absent.
                    PouInstanceViewModel pouInstanceViewModel = parentTaskViewModel?.POUInstanceViewModels?.Where(x => x.PouInstance == pouInstance)?.SingleOrDefault();
                    if (pouInstanceViewModel != null)
                    {
                        parentTaskViewModel.POUInstanceViewModels.Remove(pouInstanceViewModel);
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                foreach (PouInstance pouInstance in e.NewItems)
                {
                    var parentTask = pouInstance.ParentTask;
                    // Unlike the other branches, a move requires exactly one matching task row.
                    IecTaskViewModel parentTaskViewModel = iecTaskViewModelList.Where(x => x.IecTask == parentTask).Single();
                    if (parentTaskViewModel.POUInstanceViewModels.Where(x => x.PouInstance == pouInstance).SingleOrDefault() != null)
                    {
                        // Applies the model's old and new indices to the view list, which relies
                        // on both lists having the same order.
                        parentTaskViewModel.POUInstanceViewModels.Move(e.OldStartingIndex, e.NewStartingIndex);
                    }
                }
            }

            // A model change made outside an executing undoable action makes earlier undo entries
            // stale, so the history is dropped. Changes made by undo or redo keep it.
            if (!undoActionManager.ActionIsExecuting)
            {
                undoActionManager.Clear();
            }
        }

        /// <summary>
        /// Moves focus after POU rows are added or removed in the grid.
        /// </summary>
        protected void POUInstanceViewModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object pouInstance in e.NewItems)
                {
                    if (pouInstance is PouInstanceViewModel)
                    {
                        // Deferred through BeginInvoke so focus moves after the current collection
                        // change finishes.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MoveCurrentItem(pouInstance);
                        }));
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var pouInstanceViewModel in e.OldItems)
                {
                    if (pouInstanceViewModel is PouInstanceViewModel)
                    {
                        var parentTaskViewModel = ((PouInstanceViewModel)pouInstanceViewModel).ParentTaskViewModel;

                        // Example: a task with three POUs and stored index 2 loses one, so 2 >= 2
                        // and focus moves to the new last POU at index 1. When no POUs remain,
                        // focus is left as it is.
                        if (parentTaskViewModel.POUInstanceViewModels.Count() > 0 && storedCurrentPOUIndex >= parentTaskViewModel.POUInstanceViewModels.Count())
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MoveCurrentItem((pouInstanceViewModel as PouInstanceViewModel).ParentTaskViewModel.POUInstanceViewModels.Last());
                            }));
                        }
                    }
                }
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Any language change reloads task localization through ReloadTaskLocalization.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            ReloadTask();
        }

        /// <summary>
        /// Keeps the focused row and the selected row identical, and search starts from
        /// SelectedItem.
        /// </summary>
        public void MoveCurrentItem(object currentItem)
        {
            CurrentItem = currentItem;
            SelectedItem = currentItem;
        }

        public void MoveToCell(object rowItem, string columnName)
        {
            // Runs synchronously on the UI thread so the cell is focused before the caller
            // continues.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MoveCurrentItem(rowItem);
                // GridColumns must have been supplied by the view. A name with no matching column
                // sets CurrentColumn to null.
                CurrentColumn = GridColumns.FirstOrDefault(x => x.Name == columnName);
            }));
        }

        /// <summary>
        /// Change Task View and POU view
        /// When offline is true, taskview and pouinstanceview will disable editable func
        /// </summary>
        public void DeviceInfoObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to CanNotEdit switch the grid between editable and read-only.
            if (e.PropertyName == "CanNotEdit")
            {
                ChangeEditableState(this.DeviceInfoObject.CanNotEdit);
            }
        }

        /// <summary>
        /// Removing POUs from the project invalidates recorded actions that refer to them, so the
        /// undo history is cleared.
        /// </summary>
        public void POUCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                undoActionManager.Clear();
            }
        }

        /// <summary>
        /// When CanNotEdit returns true, the device is online.
        /// When the device is online (CanNotEdit = true):
        /// 1. The current item cell will not go into editable mode.
        /// 2. Disable pouinstance and task context menu.
        /// </summary>
        /// <param name="isOnline"></param>
        public void ChangeEditableState(bool isOnline)
        {
            // True switches to read-only: no cell navigation, disabled buttons, hidden context
            // menu and a WhiteSmoke background.
            if (isOnline)
            {
                NavigationStyle = GridViewNavigationStyle.None;
                ButtonIsEnabled = false;
                ContextMenuVisibility = false;
                GridControlBackground = new SolidColorBrush(Colors.WhiteSmoke);
            }
            else
            {
                // Offline restores cell navigation, the buttons, the context menu and a White
                // background.
                NavigationStyle = GridViewNavigationStyle.Cell;
                ButtonIsEnabled = true;
                ContextMenuVisibility = true;
                GridControlBackground = new SolidColorBrush(Colors.White);
            }
        }

        /// <summary>
        /// Reloads localization only when a listener is attached.
        /// </summary>
        public void ReloadTask()
        {
            ReloadTaskLocalization?.Invoke(taskManager, UIFrameworkManager.LanguageManager.CurrentCulture);
        }

        #endregion

        #region Virtual Func

        /// <summary>
        /// The task types of the device; null for devices without typed tasks (IDeviceOption).
        /// </summary>
        public virtual ItemViewModel ItemData { get; set; }

        /// <summary>
        /// The base does nothing. IsVaildAction calls this with 0 before each copied task's usage
        /// check.
        /// </summary>
        public virtual void SetTypeUsageCount(string SelectType, int Count)
        {
            // wait for overwrite
        }

        /// <summary>
        /// The base returns null for every type.
        /// </summary>
        public virtual object GetBindingData(string SelectType)
        {
            // wait for overwrite
            return null;
        }

        #endregion

        #region Search and Replace

        /// <summary>
        /// Row on which the current search began. A full round ends when the row after the last
        /// searched row is this one again.
        /// </summary>
        private object firstSearchItem = null;

        /// <summary>
        /// Search settings of the previous FindNext call. Different settings restart the search
        /// from the current row.
        /// </summary>
        private IFindReplaceInfo oldSearchInfo = null;

        /// <summary>
        /// Last row whose columns were fully searched, or null right after a restart.
        /// </summary>
        private object previousSearchedItem = null;

        /// <summary>
        /// Set when a search has gone all the way round without another match, so the next call
        /// begins a new round after the last searched row.
        /// </summary>
        private bool roundOver;

        /// <summary>
        /// Clear some global or static values that will record data from searching.
        /// </summary>
        public void ClearOldSearchingData()
        {
            firstSearchItem = null;
            // With oldSearchInfo null, the next FindNext treats its settings as new and anchors at
            // the current row.
            oldSearchInfo = null;
            previousSearchedItem = null;
            roundOver = false;
        }

        /// <summary>
        /// Lists every matching cell. Task rows check Name, Event, Priority and Comment, and POU
        /// rows check Name and Comment, each result jumping to its cell.
        /// </summary>
        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            List<IFindResultInfo> resultList = new List<IFindResultInfo>();

            // A null regex from StringMatch means no valid pattern, and the result list stays
            // empty.
            Regex condition = StringMatch.GetRegEx(info, false);

            // num is the 1-based display row minus one. Example: Task A with two POUs followed by
            // Task B gives rows 1, 2, 3 and 4, with Task B on row 4.
            int num = 0;

            if (condition != null)
            {
                for (int i = 0; i < IecTaskViewModelList.Count(); i++)
                {
                    if (condition.Match(IecTaskViewModelList[i].Name).Success)
                    {
                        // Copied into a local per iteration because a lambda capturing the
                        // for-loop variable i would see its final value.
                        int searchIndex = i;
                        resultList.Add(
                            new FindResultInfo(
                                $"\"{IecTaskViewModelList[i].Name}\"{UIFrameworkManager.LanguageManager.GetString("PRG_VAR_AT_LINE")}{(num + 1).ToString()}.",
                                       null,
                                       null,
                                       () => {
                                           // Jumps to the task's Name cell and brings this
                                           // document to the front.
                                           MoveToCell(IecTaskViewModelList[searchIndex], "Name");
                                           this.Activate();
                                       }
                           ));
                    }

                    // The event column is searched only for tasks that have an event.
                    if (IecTaskViewModelList[i].TaskEvent != null)
                    {
                        if (condition.Match(IecTaskViewModelList[i].TaskEvent?.Name).Success)
                        {
                            int searchIndex = i;
                            resultList.Add(
                                new FindResultInfo(
                                    $"\"{IecTaskViewModelList[i].TaskEvent.Name}\"{UIFrameworkManager.LanguageManager.GetString("PRG_VAR_AT_LINE")}{(num + 1).ToString()}.",
                                           null,
                                           null,
                                           () => {
                                               MoveToCell(IecTaskViewModelList[searchIndex], "Event");
                                               this.Activate();
                                           }
                               ));
                        }
                    }

                    // Priority is matched as text, like the other columns.
                    if (condition.Match(IecTaskViewModelList[i].Priority).Success)
                    {
                        int searchIndex = i;
                        resultList.Add(
                            new FindResultInfo(
                                $"\"{IecTaskViewModelList[i].Priority}\"{UIFrameworkManager.LanguageManager.GetString("PRG_VAR_AT_LINE")}{(num + 1).ToString()}.",
                                       null,
                                       null,
                                       () => {
                                           MoveToCell(IecTaskViewModelList[searchIndex], "Priority");
                                           this.Activate();
                                       }
                           ));
                    }

                    if (condition.Match(IecTaskViewModelList[i].Comment).Success)
                    {
                        int searchIndex = i;
                        resultList.Add(
                            new FindResultInfo(
                                $"\"{IecTaskViewModelList[i].Comment}\"{UIFrameworkManager.LanguageManager.GetString("PRG_VAR_AT_LINE")}{(num + 1).ToString()}.",
                                       null,
                                       null,
                                       () => {
                                           MoveToCell(IecTaskViewModelList[searchIndex], "Comment");
                                           this.Activate();
                                       }
                           ));
                    }

                    // Counts the task's own row before its POU rows are numbered.
                    num++;

                    for (int j = 0; j < IecTaskViewModelList[i].POUInstanceViewModels.Count; j++)
                    {
                        // Per-iteration copies so each result's lambda keeps its own task and POU
                        // indices.
                        int searchTaskIndex = i;
                        int searchPOUIndex = j;

                        if (condition.Match(IecTaskViewModelList[i].POUInstanceViewModels[j].Name).Success)
                        {
                            resultList.Add(
                                new FindResultInfo(
                                    $"\"{IecTaskViewModelList[i].POUInstanceViewModels[j].Name}\"{UIFrameworkManager.LanguageManager.GetString("PRG_VAR_AT_LINE")}{(num + 1).ToString()}.",
                                       null,
                                       null,
                                       () => {
                                           MoveToCell(IecTaskViewModelList[searchTaskIndex].POUInstanceViewModels[searchPOUIndex], "Name");
                                           this.Activate();
                                       }
                           ));
                        }

                        if (condition.Match(IecTaskViewModelList[i].POUInstanceViewModels[j].Comment).Success)
                        {
                            resultList.Add(
                                new FindResultInfo(
                                    $"\"{IecTaskViewModelList[i].POUInstanceViewModels[j].Comment}\"{UIFrameworkManager.LanguageManager.GetString("PRG_VAR_AT_LINE")}{(num + 1).ToString()}.",
                                       null,
                                       null,
                                       () => {
                                           MoveToCell(IecTaskViewModelList[searchTaskIndex].POUInstanceViewModels[searchPOUIndex], "Comment");
                                           this.Activate();
                                       }
                           ));
                        }

                        // Each POU row takes one display row.
                        num++;
                    }
                }
            }

            return resultList;
        }

        /// <summary>
        /// One task->show task,task type, additional type, priority, comment
        /// </summary>
        /// <param name="Item"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private object NextItem(object Item, IFindReplaceInfo info)
        {
            // Returns the row after or before Item in display order, wrapping at both ends. A null
            // Item yields null.
            if (Item == null)
            {
                return null;
            }

            // Down order is each task followed by its POUs, then the next task.
            if (info.SearchDirection == SearchDirection.Down)
            {
                if (Item is IecTaskViewModel)
                {
                    if ((Item as IecTaskViewModel).POUInstanceViewModels.Count() == 0)
                    {
                        // A task without POUs is followed by the next task, with the modulo
                        // wrapping the last task to the first. Example: the third of three tasks
                        // goes to index (2+1)%3 = 0.
                        return IecTaskViewModelList[(IecTaskViewModelList.IndexOf(Item as IecTaskViewModel) + 1) % (IecTaskViewModelList.Count())];
                    }

                    // A task with POUs is followed by its first POU.
                    return (Item as IecTaskViewModel).POUInstanceViewModels[0];
                }
                else
                {
                    PouInstanceViewModel pouInstance = Item as PouInstanceViewModel;
                    IecTaskViewModel taskTmp = pouInstance.ParentTaskViewModel;

                    if (taskTmp.POUInstanceViewModels.IndexOf(pouInstance) < taskTmp.POUInstanceViewModels.Count() - 1)
                    {
                        return taskTmp.POUInstanceViewModels[taskTmp.POUInstanceViewModels.IndexOf(pouInstance) + 1];
                    }
                    else
                    {
                        // The last POU of a task is followed by the next task, wrapping from the
                        // last task to the first.
                        return IecTaskViewModelList[(IecTaskViewModelList.IndexOf(taskTmp) + 1) % IecTaskViewModelList.Count()];
                    }
                }
            }
            else
            {
                if (Item is IecTaskViewModel)
                {
                    // Adding Count before subtracting 1 keeps the index non-negative. Example:
                    // three tasks at index 0 give (0+3-1)%3 = 2.
                    IecTaskViewModel preTaskViewModel = IecTaskViewModelList[(IecTaskViewModelList.IndexOf(Item as IecTaskViewModel) + IecTaskViewModelList.Count() - 1) % IecTaskViewModelList.Count()];
                    if (preTaskViewModel.POUInstanceViewModels.Count() == 0)
                    {
                        return preTaskViewModel;
                    }
                    // Going up into a task with POUs lands on its last POU, the row displayed just
                    // above the current task.
                    return preTaskViewModel.POUInstanceViewModels.Last();
                }
                else
                {
                    PouInstanceViewModel pouInstance = Item as PouInstanceViewModel;
                    IecTaskViewModel taskTmp = pouInstance.ParentTaskViewModel;

                    if (taskTmp.POUInstanceViewModels.IndexOf(pouInstance) > 0)
                    {
                        return taskTmp.POUInstanceViewModels[taskTmp.POUInstanceViewModels.IndexOf(pouInstance) - 1];
                    }
                    else
                    {
                        // Going up from a task's first POU lands on the task row itself.
                        return taskTmp;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the selected row, or with nothing selected the first row when searching down or the
        /// last row when searching up.
        /// </summary>
        private object GetCurrentSearchItem(IFindReplaceInfo info)
        {
            object result;
            if (this.SelectedItem == null)
            {
                if (info.SearchDirection == SearchDirection.Down)
                {
                    // Assumes at least one task row exists.
                    result = IecTaskViewModelList[0];
                }
                else if (IecTaskViewModelList.Last().POUInstanceViewModels.Count == 0)
                {
                    result = IecTaskViewModelList.Last();
                }
                else
                {
                    result = IecTaskViewModelList.Last().POUInstanceViewModels.Last();
                }
            }
            else
            {
                result = this.SelectedItem as object;
            }

            return result;
        }

        /// <summary>
        /// Moves to the next matching cell and returns true, or returns false after a full round
        /// with no further match. State in the search fields and traversedColumn carries over
        /// between calls.
        /// </summary>
        public bool FindNext(IFindReplaceInfo info)
        {
            Regex condition = StringMatch.GetRegEx(info, false);

            if (condition != null)
            {
                object iShowItem = GetCurrentSearchItem(info);

                // New or changed settings anchor a fresh round at the current row and forget the
                // previous position.
                if (oldSearchInfo == null || !oldSearchInfo.InfoEquals(info))
                {
                    firstSearchItem = iShowItem;
                    oldSearchInfo = info;
                    previousSearchedItem = null;
                    roundOver = false;
                }
                else
                {
                    // After a completed round, the next call restarts from the row after the last
                    // searched one.
                    if (roundOver) 
                    {
                        iShowItem = NextItem(previousSearchedItem, info);
                        previousSearchedItem = null;
                        roundOver = false;
                    }
                }

                // Continues until the row after the last searched row is the anchor again, meaning
                // every row has been visited. A null previous row lets the loop start.
                while (NextItem(previousSearchedItem, info) != firstSearchItem || previousSearchedItem == null)
                {
                    if (iShowItem != null)
                    {
                        // A row equal to the last searched one is skipped, and the loop advances
                        // past it.
                        if (iShowItem != previousSearchedItem)
                        {
                            if (iShowItem is IecTaskViewModel)
                            {
                                // Columns are tried in a fixed order, and a column already
                                // recorded in traversedColumn is skipped. Repeated calls on the
                                // same row therefore report its next matching column.
                                if (condition.Match((iShowItem as IecTaskViewModel).Name).Success && !traversedColumn.Contains("Name") && !isReplace)
                                {
                                    MoveToCell(iShowItem, "Name");
                                    traversedColumn.Add("Name");
                                    return true;
                                }

                                // The key recorded is "TaskEvent" while the grid column moved to
                                // is "Event".
                                if ((iShowItem as IecTaskViewModel).TaskEvent != null && condition.Match((iShowItem as IecTaskViewModel).TaskEvent.Name).Success && !traversedColumn.Contains("TaskEvent") && !isReplace)
                                {
                                    MoveToCell(iShowItem, "Event");
                                    traversedColumn.Add("TaskEvent");
                                    return true;
                                }

                                if (condition.Match((iShowItem as IecTaskViewModel).Priority).Success && !traversedColumn.Contains("Priority") && !isReplace)
                                {
                                    MoveToCell(iShowItem, "Priority");
                                    traversedColumn.Add("Priority");
                                    return true;
                                }

                                // Comment matches are reported even during Replace, since Comment
                                // is the only column Replace changes.
                                if (condition.Match((iShowItem as IecTaskViewModel).Comment).Success && !traversedColumn.Contains("Comment"))
                                {
                                    MoveToCell(iShowItem, "Comment");
                                    traversedColumn.Add("Comment");
                                    return true;
                                }

                                previousSearchedItem = iShowItem;
                            }
                            else if (iShowItem is PouInstanceViewModel)
                            {
                                if (condition.Match((iShowItem as PouInstanceViewModel).Name).Success && !traversedColumn.Contains("Name") && !isReplace)
                                {
                                    MoveToCell(iShowItem, "Name");
                                    traversedColumn.Add("Name");
                                    return true;
                                }
                                if (condition.Match((iShowItem as PouInstanceViewModel).Comment).Success && !traversedColumn.Contains("Comment"))
                                {
                                    MoveToCell(iShowItem, "Comment");
                                    traversedColumn.Add("Comment");
                                    return true;
                                }
                                previousSearchedItem = iShowItem;
                            }

                            // All columns of this row are done, so the next row starts with none
                            // recorded.
                            traversedColumn.Clear();
                        }

                        // Marks this row as searched and steps to the next one in the chosen
                        // direction.
                        previousSearchedItem = iShowItem;
                        iShowItem = NextItem(iShowItem, info);
                    }
                    else
                    {
                        break;
                    }
                }

                // A completed round sets roundOver so the next call starts over.
                if(NextItem(previousSearchedItem, info) == firstSearchItem)
                {
                    roundOver = true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first match's text. A null input gives false without running the regex.
        /// </summary>
        private bool TryMatchRegex(Regex condition, string input, out string resultString)
        {
            if (input != null)
            {
                Match result = condition.Match(input);

                if (result.Success)
                {
                    resultString = result.Value;
                    return true;
                }
            }

            resultString = null;
            return false;
        }

        /// <summary>
        /// True only while Replace calls FindNext, which limits matches to Comment cells.
        /// </summary>
        bool isReplace = false;
        /// <summary>
        /// Finds the next matching comment and replaces its matched text. Task comments change only
        /// when CanAddTask is true.
        /// </summary>
        public bool Replace(IFindReplaceInfo info)
        {
            Regex condition = StringMatch.GetRegEx(info, false);

            if (condition != null)
            {
                // Set before FindNext so that only Comment cells can stop the search.
                isReplace = true;

                if (FindNext(info))
                {
                    // Reset right away, because later searches should again report every column.
                    isReplace = false;

                    string replaceString;

                    if (SelectedItem is IecTaskViewModel && CanAddTask == true)
                    {
                        // string.Replace swaps every occurrence of the matched text in the
                        // comment. Example: pattern "ab" on "ab ab" gives two replacements, not
                        // one.
                        if (TryMatchRegex(condition, (SelectedItem as IecTaskViewModel).Comment, out replaceString))
                        {
                            (SelectedItem as IecTaskViewModel).Comment = (SelectedItem as IecTaskViewModel).Comment.Replace(replaceString, info.ReplaceEditorValue);
                            return true;
                        }
                    }
                    else if (SelectedItem is PouInstanceViewModel)
                    {
                        if (TryMatchRegex(condition, (SelectedItem as PouInstanceViewModel).Comment, out replaceString))
                        {
                            (SelectedItem as PouInstanceViewModel).Comment = (SelectedItem as PouInstanceViewModel).Comment.Replace(replaceString, info.ReplaceEditorValue);
                            return true;
                        }
                    }
                }

                // Also reset when nothing is found or nothing is replaced.
                isReplace = false;
            }

            return false;
        }

        /// <summary>
        /// Replaces matches in every comment and lists each changed cell, showing the new comment
        /// text.
        /// </summary>
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            List<IFindResultInfo> resultList = new List<IFindResultInfo>();
            Regex condition = StringMatch.GetRegEx(info, false);

            int num = 0;

            if (condition != null)
            {
                for (int i = 0; i < IecTaskViewModelList.Count(); i++)
                {
                    if (TryMatchRegex(condition, IecTaskViewModelList[i].Comment, out string replaceString))
                    {
                        // Task comments are replaced only when tasks are user-defined. POU
                        // comments are always replaced.
                        if (CanAddTask == true)
                        {
                            int searchIndex = i;
                            // Replaces every occurrence of the first matched text. The result
                            // entry then shows the already changed comment.
                            IecTaskViewModelList[i].Comment = IecTaskViewModelList[i].Comment.Replace(replaceString, info.ReplaceEditorValue);

                            resultList.Add(
                            new FindResultInfo(
                                $"\"{IecTaskViewModelList[i].Comment}\"{UIFrameworkManager.LanguageManager.GetString("PRG_VAR_AT_LINE")}{(num + 1).ToString()}.",
                                        null,
                                       null,
                                       () => {
                                           MoveToCell(IecTaskViewModelList[searchIndex], "Comment");
                                           this.Activate();
                                       }
                           ));
                        }
                    }

                    // Row numbering matches FindAll, so result line numbers agree between the two.
                    num++;

                    for (int j = 0; j < IecTaskViewModelList[i].POUInstanceViewModels.Count; j++)
                    {
                        int searchTaskIndex = i;
                        int searchPOUIndex = j;

                        if (TryMatchRegex(condition, IecTaskViewModelList[i].POUInstanceViewModels[j].Comment, out replaceString))
                        {
                            IecTaskViewModelList[i].POUInstanceViewModels[j].Comment = IecTaskViewModelList[i].POUInstanceViewModels[j].Comment.Replace(replaceString, info.ReplaceEditorValue);
                            resultList.Add(
                            new FindResultInfo(
                                $"\"{IecTaskViewModelList[i].POUInstanceViewModels[j].Comment}\"{UIFrameworkManager.LanguageManager.GetString("PRG_VAR_AT_LINE")}{(num + 1).ToString()}.",
                                        null,
                                       null,
                                       () => {
                                           MoveToCell(IecTaskViewModelList[searchTaskIndex].POUInstanceViewModels[searchPOUIndex], "Comment");
                                           this.Activate();
                                       }
                           ));
                        }

                        num++;
                    }
                }
            }

            return resultList;
        }

        #endregion

        /// <summary>
        /// Detaches the handlers that the constructor attached to the task list and to each task's
        /// collections.
        /// </summary>
        protected override void OnDispose()
        {
            // Unregister Task viewModel bindings
            if (IecTaskViewModelList != null)
            {
                IecTaskViewModelList.CollectionChanged -= TaskCollectionChanged;

                // Unregister POU instance viewModel bindings
                foreach (IecTaskViewModel iecTaskViewModel in IecTaskViewModelList)
                {
                    iecTaskViewModel.POUInstanceViewModels.CollectionChanged -= POUInstanceViewModelCollectionChanged;
                    iecTaskViewModel.IecTask.POUInstances.CollectionChanged -= POUInstanceCollectionChanged;
                }
            }
        }

        #region ReRouted Commands

        /// <summary>
        /// Maps the application-wide clipboard and undo commands to handlers bound to this view
        /// model.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;
            // The discard pattern only tests the command's type.
            if (command is CutCommand _)
            {
                commandHandler = new CutCommandHandler(this);
            }
            else if (command is CopyCommand _)
            {
                commandHandler = new CopyCommandHandler(this);
            }
            else if (command is PasteCommand _)
            {
                commandHandler = new PasteCommandHandler(this);
            }
            else if (command is DeleteCommand _)
            {
                commandHandler = new DeleteCommandHandler(this);
            }
            else if (command is UndoCommand _)
            {
                commandHandler = new UndoCommandHandler(this);
            }
            else if (command is RedoCommand _)
            {
                commandHandler = new RedoCommandHandler(this);
            }

            // Null for any other command type, so the caller handles it elsewhere.
            return commandHandler;
        }
        #endregion
    }
}
