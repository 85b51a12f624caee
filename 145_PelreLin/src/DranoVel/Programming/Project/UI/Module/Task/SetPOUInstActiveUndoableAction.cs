/*
 * Sets a POU instance's Active flag as an undoable step and restores the earlier value on undo.
 */
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.Programming.Project.Instance;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    public class SetPOUInstActiveUndoableAction : AbstractUndoableAction
    {
        #region Variables
        PouInstance pouInstance;
        bool active;
        bool oldActive;
        #endregion


        #region Constructor
        public SetPOUInstActiveUndoableAction(PouInstance pouInstance, bool active)
        {
            this.pouInstance = pouInstance;
            this.active = active;

            // The previous value is taken here, so the action must be built before the flag
            // changes. Undo restores this snapshot even if Active was changed again in between.
            this.oldActive = pouInstance.Active;
        }
        #endregion

        protected override void ExecuteCore()
        {
            this.pouInstance.Active = this.active;
        }

        protected override void UnExecuteCore()
        {
            this.pouInstance.Active = this.oldActive;
        }
    }
}
