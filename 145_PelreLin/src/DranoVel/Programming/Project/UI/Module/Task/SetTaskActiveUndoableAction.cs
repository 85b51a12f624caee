/*
 * Sets a task's nullable Active state as an undoable step and restores the earlier state on undo.
 */
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.Programming.Project.Instance;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    public class SetTaskActiveUndoableAction : AbstractUndoableAction
    {
        #region Variables
        IecTask iecTask;
        /// <summary>
        /// Because these are nullable, all three states pass through unchanged: true, false or
        /// null. For example, undo can return a task from true back to null.
        /// </summary>
        bool? active;
        bool? oldActive;
        #endregion


        #region Constructor
        public SetTaskActiveUndoableAction(IecTask iecTask, bool? active)
        {
            this.iecTask = iecTask;
            this.active = active;

            // The snapshot is taken when the action is built, so build it before changing the
            // task.
            this.oldActive = iecTask.Active;
        }
        #endregion

        protected override void ExecuteCore()
        {
            this.iecTask.Active = this.active;
        }

        protected override void UnExecuteCore()
        {
            this.iecTask.Active = this.oldActive;
        }
    }
}
