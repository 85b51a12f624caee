/*
 * Builds and edits the task tree of the Quamevik task manager: it wraps each IecTask of the
 * TaskManager in a QuamevikIecTaskViewModel and keeps those view models in iecTaskViewModelList.
 * The list is shared with itemData, which holds the task types and their usage counts. Initial
 * must run once to remove a duplicate MASTER or Event task and load the existing tasks. Later
 * adds, pastes and deletions go through the undo manager. Any change to the list or to a task type
 * calls SearchTypeUsageCount, which rebuilds every usage count from the current list and blocks a
 * fourth Cyclic task.
 */
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Undo.UndoableAction;
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// View Model for QUAMEVIK Task Manager
    /// </summary>
    public class QuamevikTaskManagerViewModel : TaskManagerViewModel
    {
        #region <Private Memebers>
        /// <summary>
        /// Shared type and usage-count data. The same instance is handed to every task view model
        /// and to the add dialog, so they all see one set of counts.
        /// </summary>
        private ItemViewModel itemData = new ItemViewModel();
        /// <summary>
        /// Guards Initial so that loading runs only once per view model, however often it is
        /// called.
        /// </summary>
        bool isInitial = true;
        #endregion

        public QuamevikTaskManagerViewModel(TaskManager taskManager, ITaskOptionManager taskOptionManager) : base(taskManager, taskOptionManager)
        {
        }

        /// <summary>
        /// Runs the one-time load: it removes one duplicate MASTER or Event task from the model
        /// first, then builds a view model for each remaining task without recording undo actions.
        /// </summary>
        public void Initial()
        {
            if (isInitial)
            {
                isInitial = false;
                IesTaskChecker(this.taskManager.TaskList);
                foreach (IecTask task in taskManager.TaskList)
                {
                    AddIecTaskItem(task);
                }
            }
        }

        /// <summary>
        /// Add Task from File.
        /// </summary>
        /// <param name="task"></param>
        private void AddIecTaskItem(IecTask task)
        {
            try
            {
                // CheckNameDuplicated is passed in, so the task view model can check a new name
                // against the whole TaskManager.TaskList.
                QuamevikIecTaskViewModel IecTaskViewModelFromFile = new QuamevikIecTaskViewModel(task, this.TaskOptionManager, CheckNameDuplicated);
                IecTaskViewModelFromFile.IsInitial = false;
                IecTaskViewModelFromFile.IsEanbleUndoRedo = true;
                IecTaskViewModelFromFile.ItemData = this.itemData;

                // IsEnableRedoUndo is false and IsLoad is true, so the view model is only added to
                // the list. The task is already in TaskManager and is not added a second time.
                AddTask(task, IecTaskViewModelFromFile, task.Type, false, true);
                // Only the layout, name and load steps run with IsExecuteUndoRedo set. The flag is
                // cleared once Load returns.
                IecTaskViewModelFromFile.IsExecuteUndoRedo = true;
                IecTaskViewModelFromFile.UpdateLayout(task.Type.ToString(), IecTaskViewModelFromFile.IsInitial);
                IecTaskViewModelFromFile.Name = task.Name;
                IecTaskViewModelFromFile.Load();
                IecTaskViewModelFromFile.IsExecuteUndoRedo = false;
                
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override ItemViewModel ItemData
        {
            get { return itemData; }
            set { itemData = value; }
        }

        public override object SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                SetProperty(ref selectedItem, value, () => SelectedItem);
            }
        }

        public override object CurrentItem
        {
            get
            {
                return this.currentItem;
            }

            set
            {
                // A null value is ignored, so the previous current item and its stored index are
                // kept.
                if (value != null)
                {
                    SetProperty(ref currentItem, value, () => CurrentItem);
                    StoreCurrentItemIndex();
                }
            }
        }

        /// <summary>
        /// The list is created only if it is missing, and it is then shared with itemData. Removals
        /// from the list reach IecTaskCollectionChanged, which recounts type usage.
        /// </summary>
        protected override void SetUpTaskAndPOUInstanceViewModel()
        {
            if (this.iecTaskViewModelList == null)
            {
                this.iecTaskViewModelList = new ObservableCollection<IecTaskViewModel>();
            }
            this.itemData.InitialCollection();
            this.ItemData.IecTaskViewModelList = this.iecTaskViewModelList;
            this.iecTaskViewModelList.CollectionChanged += IecTaskCollectionChanged;
        }

        protected override void AddTaskExecute()
        {
            this.PopupAddSymbolView();
        }

        /// <summary>
        /// All deletions in one command form a single undo transaction. If any selected task type
        /// cannot be removed, the method commits what was recorded so far and returns.
        /// </summary>
        protected override void DeleteExecute()
        {
            // Deletion runs only when not editing and when every selected task type is removable.
            // Otherwise the Delete key goes to an active TextEdit as a text delete.
            if (!IsEditing &&
                IsValidDelete())
            {
                undoActionManager.CreateTransaction(false);
                // A copy of SelectedItems is iterated, because the recorded actions may change the
                // selection while the loop runs.
                foreach (object treeNode in new List<object>(SelectedItems))
                {
                    //Pou Instance Node
                    if (treeNode is PouInstanceViewModel)
                    {
                        undoActionManager.RecordAction(new DeletePOUInstanceUndoalbleAction(this, treeNode as PouInstanceViewModel));
                    }
                    else
                    {
                        // Every non-POU node is assumed to be a QuamevikIecTaskViewModel; any other
                        // node type would throw here.
                        if (!this.itemData.CanRemoveItem((treeNode as QuamevikIecTaskViewModel).Type.ToString()))
                        {
                            // The transaction is committed before the early return, so deletions
                            // already recorded stay as one undoable step.
                            undoActionManager.CommitTransaction();
                            return;
                        }
                        undoActionManager.RecordAction(new DeleteTaskUndoableAction(this, (treeNode as QuamevikIecTaskViewModel).IecTask, treeNode as QuamevikIecTaskViewModel, (treeNode as QuamevikIecTaskViewModel).Type.ToString()));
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
        /// Checks in advance that each selected IecTaskViewModel's type can be removed, using that
        /// task's own ItemData. POU instance nodes are not checked and never block a deletion.
        /// </summary>
        private bool IsValidDelete()
        {
            bool valid = true;
            foreach (object treeNode in new List<object>(SelectedItems))
            {
                if (treeNode is IecTaskViewModel)
                {
                    if (!(treeNode as IecTaskViewModel).ItemData.CanRemoveItem((treeNode as IecTaskViewModel).Type.ToString()))
                    {
                        valid = false;
                        break;
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Adds a task in one of three ways. Undo off and IsLoad off adds it to TaskManager and the
        /// list. Undo off and IsLoad on adds it to the list only. Undo on leaves the adding to the
        /// recorded AssignTaskUndoableAction.
        /// </summary>
        private void AddTask(IecTask task, IecTaskViewModel newTask, TaskMode QuamevikType, bool IsEnableRedoUndo = true, bool IsLoad = false)
        {
            // The undo manager is assigned to the task and its existing POU instances before any
            // action is recorded, so later edits to them join the same history.
            newTask.UndoActionManager = undoActionManager;

            foreach (PouInstanceViewModel pou in newTask.POUInstanceViewModels)
            {
                pou.UndoActionManager = undoActionManager;
            }

            if (!IsEnableRedoUndo)
            {
                if (!IsLoad)
                    taskManager.AddTask(task);
                iecTaskViewModelList.Add(newTask);
            }
            else
            {
                this.undoActionManager.RecordAction(new AssignTaskUndoableAction(this, task, newTask as QuamevikIecTaskViewModel, QuamevikType));
            }
            // The handlers are attached through WeakEventHandler, so these subscriptions do not
            // keep this view model alive.
            newTask.POUInstanceViewModels.CollectionChanged += new WeakEventHandler<NotifyCollectionChangedEventArgs>(POUInstanceViewModelCollectionChanged).Handler;
            newTask.IecTask.POUInstances.CollectionChanged += new WeakEventHandler<NotifyCollectionChangedEventArgs>(POUInstanceCollectionChanged).Handler;
            // The new task becomes both current and selected in the tree.
            CurrentItem = newTask;
            SelectedItem = newTask;
        }

        #region <Pop Up Add Symbol View>

        /// <summary>
        /// Popup Add Symbol View.
        /// </summary>
        private void PopupAddSymbolView()
        {
            QuamevikAddSymbolView addSymbolView = new QuamevikAddSymbolView() ;


            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = UIFrameworkManager.LanguageManager.GetString("PRG_AddTask");
            popupWindowView.CustomContent = addSymbolView;
            popupWindowView.ResizeMode = System.Windows.ResizeMode.NoResize;
            popupWindowView.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            popupWindowView.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            popupWindowView.Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow);
            // Usage counts are rebuilt before the dialog opens, so the dialog shows current counts
            // for every type. The result for Cyclic is not used here.
            SearchTypeUsageCount(Enum.GetName(typeof(TaskMode), TaskMode.Cyclic));
            QuamevikAddSymbolViewModel quamevikAddSymbolViewModel = new QuamevikAddSymbolViewModel();
            addSymbolView.DataContext = quamevikAddSymbolViewModel;
            quamevikAddSymbolViewModel.ItemData = this.itemData;

            quamevikAddSymbolViewModel.Confirmed += (QuamevikType, QuamevikName) =>
            {
                // QuamevikType must be a TaskMode name, because Enum.Parse throws for any other string.
                // The type name also becomes the IecTask's initial name, and QuamevikName replaces it
                // afterwards.
                TaskMode taskMode = (TaskMode)Enum.Parse(typeof(TaskMode), QuamevikType);
                // Until the next line renames it, the new IecTask is named after its type.
                IecTask iecTask = new IecTask(QuamevikType, taskMode);
                QuamevikIecTaskViewModel newAddTask = new QuamevikIecTaskViewModel(iecTask, TaskOptionManager, CheckNameDuplicated);
                newAddTask.IsInitialSettingName = true;
                newAddTask.IsEanbleUndoRedo = true;
                newAddTask.ItemData = itemData;
                newAddTask.Name = QuamevikName;
                AddTask(iecTask, newAddTask, taskMode);

                popupWindowView.Close();
            };
            quamevikAddSymbolViewModel.Cancel += (s, e) => { popupWindowView.Close();};
            #region << Get Key >>
            // Key presses on the window are passed to the dialog view model, which handles them
            // itself.
            popupWindowView.KeyDown += (s, args) => quamevikAddSymbolViewModel.OnKeyDown(args);
            #endregion
            popupWindowView.ShowIcon = false;
            // ShowDialog is modal. Confirm or Cancel closes the window and ends the call.
            popupWindowView.ShowDialog();

        }


        #endregion

        /// <summary>
        /// Handles paste. A POU instance is copied into the parent task and recorded as an assign
        /// action against CurrentItem. A task is copied only if SearchTypeUsageCount allows another
        /// of its type.
        /// </summary>
        protected override void ConstructNodeToList(object copiedNode)
        {
            if (copiedNode is PouInstanceViewModel)
            {
                GetParentTask();
                undoActionManager.RecordAction(new AssignPOUInstanceUndoableAction(new PouInstance((copiedNode as PouInstanceViewModel).PouInstance, ParentTask.IecTask), CurrentItem));
                return;
            }
            else if (SearchTypeUsageCount((copiedNode as QuamevikIecTaskViewModel).Type.ToString()))
            {
                // The copy constructor builds the new task view model, and AddTask records it with
                // undo enabled.
                QuamevikIecTaskViewModel newNode = new QuamevikIecTaskViewModel((QuamevikIecTaskViewModel)copiedNode);
                AddTask(newNode.IecTask, newNode, newNode.Type, true, false);
            }
            
        }

        protected void IecTaskCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    break;

                // Only removals lead to a recount. Added items need no work here, because AddTask
                // and SearchTypeUsageCount update the counts on those paths.
                case NotifyCollectionChangedAction.Remove:
                    foreach (QuamevikIecTaskViewModel oldIecTaskViewModel in e.OldItems)
                    {
                        SearchTypeUsageCount(oldIecTaskViewModel.Type.ToString());
                    }
                    break;
            }
            
        }

        protected void TaskManagerListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Set AddTask number.
        /// </summary>
        /// <param name="SelectType"></param>
        /// <param name="Count"></param>
        public override void SetTypeUsageCount(string SelectType, int Count)
        {
            // Count is ignored. The counts are always rebuilt from the task list instead.
            SearchTypeUsageCount(SelectType);
        }

        /// <summary>
        /// Get Task List ValueConvert Binding Load By Task Type.
        /// </summary>
        /// <param name="SelectType"></param>
        /// <returns></returns>
        public override object GetBindingData(string SelectType)
        {
            return this.itemData.GetBindingData(SelectType);
        }

        /// <summary>
        /// Search Task List Have Cyclic Task Use Nubermax 3.
        /// </summary>
        /// <returns></returns>
        public bool SearchTypeUsageCount(string SelectType)
        {
            bool isExist = true;

            if (SelectType == null)
            {
                return isExist;
            }
            

            foreach (QuamevikTypeViewModel UsageCountItem in this.itemData.TaskTypeCollection)
            {
                UsageCountItem.ClearUsageCount();
            }

            // The query is deferred, so it is only evaluated after the recount below.
            var TaskType = from stu in this.itemData.TaskTypeCollection
                           where stu.Type == SelectType
                           select stu;

            foreach (QuamevikTypeViewModel TypeItem in this.itemData.TaskTypeCollection)
            {
                // The priority counts of every type are cleared here, as the type-level counts
                // were cleared above.
                if (TypeItem.CyclicTask != null)
                {
                    foreach (QuamevikPriorityViewModel UsageCountItem in TypeItem.CyclicTask)
                    {
                        UsageCountItem.ClearUsageCount();
                    }
                }
            }


            foreach (var item in this.iecTaskViewModelList)
            {
                var taskType2 = from stu in this.itemData.TaskTypeCollection
                                where stu.Type == item.Type.ToString()
                                select stu;

                // A task is counted only if its type has a CyclicTask collection. Within that
                // collection, the priority whose name equals the task's Priority is counted as
                // well.
                if (taskType2.Count() > 0 && taskType2.First().CyclicTask != null)
                {
                    taskType2.First().AddUsageCount();
                    var CyclicList = from stu2 in taskType2.First()?.CyclicTask
                                     where stu2.PriorityName == item.Priority
                                     select stu2;
                    if (CyclicList.Count() > 0)
                    {
                        CyclicList.First().AddUsageCount();
                    }
                }
            }
           

            
            if (SelectType == Enum.GetName(typeof(TaskMode), TaskMode.Cyclic))
            {
                if (TaskType.Count() > 0 && TaskType.First().CyclicTask != null)
                {
                    if (TaskType.First().GetUsageCount() >= 3)
                    {
                        isExist = false;
                    }
                }
            }

            return isExist;

        }

        public void IesTaskChecker(ObservableCollection<IecTask> TaskList)
        {
            this.RemoveRepeatItem(TaskList, TaskMode.MASTER);
            this.RemoveRepeatItem(TaskList, TaskMode.Event);
        }

        /// <summary>
        /// Only the first match is removed when there are two or more. Three MASTER tasks would
        /// become two, and two would become one.
        /// </summary>
        private void RemoveRepeatItem(ObservableCollection<IecTask> TaskList, TaskMode selectType)
        {
            var TaskTypeList = from stu in TaskList
                               where stu.Type == selectType
                               select stu;

            if (TaskTypeList.Count() > 1)
            {
                TaskList.Remove(TaskTypeList.First());
            }
        }

        /// <summary>
        /// Compare Duplicated Name In Task List.
        /// </summary>
        /// <param name="editName"></param>
        /// <returns></returns>
        public bool IsVaildInputName(string editName)
        {
            bool Result = true;

            var NameDuplicatedList = from stu in this.TaskManager.TaskList
                                     where stu.Name == editName
                                     select stu;

            if (NameDuplicatedList.Count() > 0)
            {
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// Check Name Duplicated In Task List.
        /// </summary>
        /// <param name="name"></param>
        /// <returns>If the name is duplicated, return true.</returns>
        public bool CheckNameDuplicated(string name)
        {
            // A null name is never reported as a duplicate, even if a task has a null name.
            var IsNameDuplicated = false;

            if (name != null)
            {
                foreach (IecTask task in this.taskManager.TaskList)
                {
                    if (task.Name == name)
                    {
                        IsNameDuplicated = true;
                        break;
                    }
                }
            }

            return IsNameDuplicated;
        }
    }
}
