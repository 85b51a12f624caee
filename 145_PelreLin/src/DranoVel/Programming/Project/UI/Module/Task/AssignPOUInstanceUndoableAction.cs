/*
 * Inserts a POU instance into the task it belongs to (its ParentTask) as an undoable step, and
 * removes it again on undo. Where it goes depends on the task manager's current item: right after
 * it when that item is a POU instance, otherwise at the end of the list.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.Programming.Project.Instance;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    public class AssignPOUInstanceUndoableAction : AbstractUndoableAction
    {
        #region Variables
        private PouInstance pouInstance;
        private IecTask iecTask;
        private object taskManagerCurrentItem;
        #endregion Variables

        #region Constructor
        public AssignPOUInstanceUndoableAction(PouInstance pouInstance, object taskManagerCurrentItem)
        {
            this.pouInstance = pouInstance;
            // The target task is read once here, so a later change to the instance's ParentTask
            // does not redirect execute or undo.
            this.iecTask = pouInstance.ParentTask;
            this.taskManagerCurrentItem = taskManagerCurrentItem;
        }
        #endregion


        protected override void ExecuteCore()
        {
            if (this.taskManagerCurrentItem is PouInstance)
            {
                // Example: a current item at index 2 places the new instance at 3. A current item
                // not in this task's list gives -1, so the new instance goes to index 0.
                int idx = this.iecTask.POUInstances.IndexOf(this.taskManagerCurrentItem as PelreLin.DranoVel.Programming.Project.Instance.PouInstance);
                this.iecTask.POUInstances.Insert(idx + 1, this.pouInstance);
            }
            else
            {
                this.iecTask.POUInstances.Add(this.pouInstance);
            }
        }

        protected override void UnExecuteCore()
        {
            this.iecTask.POUInstances.Remove(this.pouInstance);
        }
    }
}
