using System;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    /// <summary>
    /// Moves a task within the project's task list, or a POU instance within its task, to a new
    /// index; undo moves it back. PostExecute and PostUnExecute run after each move (the task
    /// manager repeats a task's move on its view list there).
    /// </summary>
    public class SetNodeIndexUndoableAction : AbstractUndoableAction
    {
        private readonly TaskManagerViewModel viewModel;
        private readonly ObservableCollection<IecTask> taskList;
        private readonly object item;
        private readonly int newIndex;
        private int oldIndex;

        public SetNodeIndexUndoableAction(TaskManagerViewModel viewModel, ObservableCollection<IecTask> taskList, object item, int newIndex)
        {
            this.viewModel = viewModel;
            this.taskList = taskList;
            this.item = item;
            this.newIndex = newIndex;
        }

        public Action PostExecute { get; set; }

        public Action PostUnExecute { get; set; }

        protected override void ExecuteCore()
        {
            oldIndex = Move(newIndex);
            PostExecute?.Invoke();
        }

        protected override void UnExecuteCore()
        {
            Move(oldIndex);
            PostUnExecute?.Invoke();
        }

        /// <summary>Moves the item to the index and returns the index it had.</summary>
        private int Move(int index)
        {
            if (item is IecTaskViewModel task)
            {
                int from = taskList.IndexOf(task.IecTask);
                taskList.Move(from, index);
                return from;
            }
            var instance = (PouInstanceViewModel)item;
            var instances = instance.ParentTaskViewModel.IecTask.POUInstances;
            int old = instances.IndexOf(instance.PouInstance);
            instances.Move(old, index);
            return old;
        }
    }
}
