/*
 * Deletes a task by removing it from the task manager and the view-model list and stripping its
 * POU instances, saving the list position and the instances so undo can put them back. Undo
 * re-adds the instances and reinserts the task at the saved index. If the task's type matches an
 * entry in the task type collection, it then restores the detect, interval, watchdog or priority
 * selections through dynamic calls and reloads. Each step sets IsExecuteUndoRedo to true while it
 * runs and back to false at its end.
 */
using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    using PelreLin.DranoVel.Programming.Project.Instance;

    /// <summary>
    /// 移除任務Undo/Redo。
    /// </summary>
    public class DeleteTaskUndoableAction : AbstractUndoableAction
    {
        /// <summary>
        /// ViewModel
        /// </summary>
        private QuamevikTaskManagerViewModel vm;

        /// <summary>
        /// 被刪除的Task
        /// </summary>
        private IecTask iecTask;

        /// <summary>
        /// 被刪除的ViewModel
        /// </summary>
        private QuamevikIecTaskViewModel newTask;

        /// <summary>
        /// POU Instance集合
        /// </summary>
        private List<PouInstance> oldPouInstances;

        /// <summary>
        /// 被操作的類型
        /// </summary>
        private string quamevikType;

        /// <summary>
        /// 被移除的Task的Index
        /// </summary>
        private int index;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteTaskUndoableAction"/> class.
        /// </summary>
        /// <param name="TaskManager">The selected undo redo item list.</param>
        /// <param name="Task">The iec task.</param>
        /// <param name="NewTask">The new task.</param>
        /// <param name="QuamevikType">Type of the QUAMEVIK.</param>
        public DeleteTaskUndoableAction(QuamevikTaskManagerViewModel TaskManager, IecTask Task, QuamevikIecTaskViewModel NewTask, string QuamevikType)
        {
            this.vm = TaskManager;
            this.iecTask = Task;
            this.newTask = NewTask;
            this.quamevikType = QuamevikType;
        }

        /// <summary>
        /// Execute method.
        /// </summary>
        protected override void ExecuteCore()
        {
            // Execute does nothing if the view model is no longer in the list, and index and
            // oldPouInstances keep their earlier values.
            if (this.vm.IecTaskViewModelList.Contains(this.newTask))
            {
                this.newTask.IsExecuteUndoRedo = true;

                // The index is read before removal so undo's Insert restores the same position; a
                // task that was third gives 2, and Insert(2, ...) puts it back as third.
                this.index = this.vm.IecTaskViewModelList.IndexOf(this.newTask);

                this.vm.TaskManager.RemoveTask(this.iecTask);
                this.vm.IecTaskViewModelList.Remove(this.newTask);

                // ToList copies the instances first, so the loop below walks a separate list while
                // removing from the collection, and undo has the list to re-add.
                this.oldPouInstances = this.newTask.IecTask.POUInstances.ToList();
                foreach (PouInstance item in this.oldPouInstances)
                {
                    this.newTask.IecTask.POUInstances.Remove(item);
                }

                this.newTask.IsExecuteUndoRedo = false;
            }
        }

        /// <summary>
        /// UnExecute method.
        /// </summary>
        protected override void UnExecuteCore()
        {
            this.newTask.IsExecuteUndoRedo = true;

            // Instances are re-added in the order they were recorded.
            foreach (PouInstance item in this.oldPouInstances)
            {
                this.newTask.IecTask.POUInstances.Add(item);
            }

            // The same saved index is used for the manager and the view-model list, keeping the
            // two in the same order.
            this.vm.TaskManager.InsertTask(index, this.iecTask);
            this.vm.IecTaskViewModelList.Insert(index, this.newTask);

            // The type name picks the type entry whose IntervalIndex and WatchDogIndex are
            // restored for an initial task.
            var query = this.vm.ItemData.TaskTypeCollection.Where(stu => stu.Type == this.quamevikType);

            if (query.Count() > 0)
            {
                QuamevikTypeViewModel item = query.First();

                ((dynamic)this.newTask).DetectIndex = (int)this.iecTask.Detect;

                // Initial tasks take their interval and watchdog from the type entry, while
                // TIME_INTERVAL tasks rebuild their priority selection from the stored Priority
                // text.
                if (((dynamic)this.newTask).IsInitial)
                {
                    ((dynamic)this.newTask).IntervalSelectIndex = item.IntervalIndex;
                    ((dynamic)this.newTask).WatchDogSelectIndex = item.WatchDogIndex;
                }
                else if (this.quamevikType == Enum.GetName(typeof(TaskMode), TaskMode.TIME_INTERVAL))
                {
                    ((dynamic)this.newTask).PrioritySelectIndex = ((dynamic)this.newTask).GetPriorityIndex(this.newTask.Priority);
                    // Priority is rewritten to the name of the entry at the found index, so the
                    // text matches an item in the priority list.
                    this.newTask.Priority = ((dynamic)this.newTask).GetItembyIndex(((dynamic)this.newTask).PrioritySelectIndex).PriorityName;
                }

                ((dynamic)this.newTask).Load();
            }

            ((dynamic)this.vm).SearchTypeUsageCount(this.quamevikType);
            // The flag is cleared only after SearchTypeUsageCount, so the whole restore runs with
            // it set.
            this.newTask.IsExecuteUndoRedo = false;
        }
    }
}
