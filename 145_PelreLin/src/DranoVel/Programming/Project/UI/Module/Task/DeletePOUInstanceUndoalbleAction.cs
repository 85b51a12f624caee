/*
 * Removes a POU instance, reached through its view model, from its parent task's list, and puts it
 * back on undo. The task and the position are both captured when the action is built.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.Programming.Project.Instance;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    public class DeletePOUInstanceUndoalbleAction : AbstractUndoableAction
    {
        private TaskManagerViewModel vm;

        private PouInstanceViewModel pouInstanceViewModel;
        private IecTask parentTask;
        private int index;

        public DeletePOUInstanceUndoalbleAction(TaskManagerViewModel vm, PouInstanceViewModel pouInstanceViewModel)
        {
            this.vm = vm;
            this.pouInstanceViewModel = pouInstanceViewModel;
            this.parentTask = pouInstanceViewModel.ParentTaskViewModel.IecTask;
            // The position comes from the view-model list at construction, so undo reinserts the
            // model instance at the slot the item held then. For example, an item at index 1 goes
            // back into index 1.
            this.index = pouInstanceViewModel.ParentTaskViewModel.POUInstanceViewModels.IndexOf(pouInstanceViewModel);
        }

        protected override void ExecuteCore()
        {
            this.parentTask.POUInstances.Remove(this.pouInstanceViewModel.PouInstance);
        }

        protected override void UnExecuteCore()
        {
            this.parentTask.POUInstances.Insert(this.index, this.pouInstanceViewModel.PouInstance);
        }
    }
}
