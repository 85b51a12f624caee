/*
 * Undoable action that adds a task: executing appends the task view model to the manager's list
 * and registers the IEC task with the task manager, and undoing removes both. Both directions set
 * IsExecuteUndoRedo on the view model for the length of the work and clear it at the end. Undo
 * also clears IsInitial, so a redo takes the non-initial path and keeps the indices already on the
 * view model instead of reapplying the type defaults.
 */
namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    using System.Linq;
    using PelreLin.DranoVel.IO;
    using PelreLin.DranoVel.Programming.Project.Instance;
    using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
    using PelreLin.DranoVel.Undo.UndoableAction;
    /// <inheritdoc />
    public class AssignTaskUndoableAction : AbstractUndoableAction
    {
        private QuamevikTaskManagerViewModel vm;
        private IecTask iecTask;
        private QuamevikIecTaskViewModel newTask;
        TaskMode quamevikType;
        public AssignTaskUndoableAction(QuamevikTaskManagerViewModel TaskManager, IecTask Task, QuamevikIecTaskViewModel NewTask, TaskMode QuamevikType)
        {
            vm = TaskManager;

            iecTask = Task;
            newTask = NewTask;
            quamevikType = QuamevikType;
        }

        protected override void ExecuteCore()
        {
            newTask.IsExecuteUndoRedo = true;
            this.vm.IecTaskViewModelList.Add(newTask);
            this.vm.TaskManager.AddTask(iecTask);
            // The lookup compares the task's Type with each entry's Type as strings, and only the
            // first match is used; with no match the view model is added but its indices, layout
            // and load are skipped.
            var seletedItemList = this.vm.ItemData.TaskTypeCollection.Where(x => x.Type == newTask.Type.ToString());

            if (seletedItemList.Count() > 0)
            {
                var seletedItem = seletedItemList.First();
                newTask.DetectIndex = (int)iecTask.Detect;
                if (newTask.IsInitial)
                {
                    // An initial task takes its interval, watchdog and priority indices from the
                    // matching type entry.
                    newTask.IntervalSelectIndex = seletedItem.IntervalIndex;
                    newTask.WatchDogSelectIndex = seletedItem.WatchDogIndex;
                    newTask.PrioritySelectIndex = seletedItem.PriorityIndex;
                }
                else
                {
                    if (newTask.Type.ToString() == TaskMode.Cyclic.ToString())
                    {
                        // For a cyclic task, the stored Priority is mapped to its index and then
                        // written back as that item's PriorityName.
                        newTask.PrioritySelectIndex = newTask.GetPriorityIndex(newTask.Priority);
                        newTask.Priority = newTask.GetItembyIndex(newTask.PrioritySelectIndex).PriorityName;
                    }
                }
                
                newTask.UpdateLayout(quamevikType.ToString(), newTask.IsInitial);
                newTask.Load();
            }
            // The usage count is recomputed after the add, whether or not a type entry matched.
            this.vm.SearchTypeUsageCount(quamevikType.ToString());
            newTask.IsExecuteUndoRedo = false;
        }

        protected override void UnExecuteCore()
        {
            newTask.IsExecuteUndoRedo = true;
            this.vm.TaskManager.RemoveTask(iecTask);
            this.vm.IecTaskViewModelList.Remove(newTask);
            newTask.IsInitial = false;
            newTask.IsExecuteUndoRedo = false;
        }
    }
}
