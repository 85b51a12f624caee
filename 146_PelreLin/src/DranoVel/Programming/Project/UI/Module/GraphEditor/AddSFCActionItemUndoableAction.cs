/*
 * Undoable action that inserts an action item into a step's item list through
 * StepViewModel.AddItem, and takes it out again with RemoveItem on undo. The step and the item are
 * held by reference, so each redo re-adds the same object.
 */
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 添加SFC动作项可撤销动作
    /// </summary>
    public class AddSFCActionItemUndoableAction : AbstractUndoableAction
    {
        private ActionAdapterItem item;

        private StepViewModel StepVM;

        /// <summary>
        /// Insert position, passed to AddItem unchanged; it is -1 when the caller gives none.
        /// </summary>
        private int index;

        /// <summary>
        /// 构造可撤销动作
        /// </summary>
        /// <param name="stepVM">添加的是哪个steo中的actionadapter</param>
        /// <param name="item">调整对象，也就是actionadapter</param>
        /// <param name="index">添加的位置</param>
        public AddSFCActionItemUndoableAction(StepViewModel stepVM, ActionAdapterItem item, int index = -1)
        {
            StepVM = stepVM;
            this.item = item;
            this.index = index;
        }

        protected override void ExecuteCore()
        {
            StepVM.AddItem(item, index);
        }

        protected override void UnExecuteCore()
        {
            StepVM.RemoveItem(item);
        }

    }
}
