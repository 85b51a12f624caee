/*
 * Undoable action that moves the initial-step flag from one step to another, and moves it back on
 * undo.
 */
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 设置初始步的回退
    /// </summary>
    public class SetStepInitalUndoableAction : AbstractUndoableAction
    {

        /// <summary>
        /// 初始步
        /// </summary>
        private StepViewModel oldVM;

        /// <summary>
        /// 新的初始步骤
        /// </summary>
        private StepViewModel newVM;

        /// <summary>
        /// 设置初始步骤
        /// </summary>
        public SetStepInitalUndoableAction(StepViewModel oldVM, StepViewModel newVM)
        {
            this.oldVM = oldVM;
            this.newVM = newVM;
        }

        /// <summary>
        /// 执行
        /// </summary>
        protected override void ExecuteCore()
        {
            // oldVM may be null when no step was initial before, but newVM is used without a
            // check. Execute clears the old step before setting the new one, and undo reverses
            // that order, so the two steps are never flagged at the same time during either call.
            if (oldVM != null)
            {
                oldVM.SetInitalStep(false);
            }
            newVM.SetInitalStep(true);
        }

        /// <summary>
        /// 回退
        /// </summary>
        protected override void UnExecuteCore()
        {
            newVM.SetInitalStep(false);
            if (oldVM != null)
            {
                oldVM.SetInitalStep(true);
            }
        }
    }
}
