using PelreLin.DranoVel.Undo.UndoableAction;
using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 文案编辑动作
    /// </summary>
    public class SFCTextEditUndoableAction : AbstractUndoableAction
    {
        /// <summary>
        /// 恢复动作
        /// </summary>
        private Action redo;

        /// <summary>
        /// 回退动作
        /// </summary>
        private Action undo;

        /// <summary>
        /// 初始化注释编辑
        /// </summary>
        public SFCTextEditUndoableAction(Action redo,Action undo)
        {
            // Both delegates are stored as given and are invoked without a null check.
            this.redo = redo;
            this.undo = undo;
        }

        /// <summary>
        /// 恢复
        /// </summary>
        protected override void ExecuteCore()
        {
            // ExecuteCore also serves as redo, so the redo delegate must be safe to run again
            // after undo.
            redo.Invoke();
        }

        /// <summary>
        /// 回退
        /// </summary>
        protected override void UnExecuteCore()
        {
            undo.Invoke();
        }
    }
}
