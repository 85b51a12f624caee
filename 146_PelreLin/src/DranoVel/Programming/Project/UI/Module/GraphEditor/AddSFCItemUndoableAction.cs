/*
 * Undoable action that adds an SFC item to a canvas through DoAddItem, and removes the same item
 * with DoDelItem on undo. It mirrors DelSFCItemUndoableAction, which calls the same pair in the
 * opposite order.
 */
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 添加SFC项可撤销动作
    /// </summary>
    public class AddSFCItemUndoableAction : AbstractUndoableAction
    {
        private SFCItemViewModelBase item;
        private ISFCCanvasViewModelUndoRedoMethod canvasViewModel;

        /// <summary>
        /// 构造添加SFC项的可撤销动作
        /// </summary>
        /// <param name="item">添加的SFC项</param>
        public AddSFCItemUndoableAction(ISFCCanvasViewModelUndoRedoMethod vm, SFCItemViewModelBase item)
        {
            this.item = item;
            canvasViewModel = vm;
        }

        protected override void ExecuteCore()
        {
            canvasViewModel.DoAddItem(item);
        }

        protected override void UnExecuteCore()
        {
            canvasViewModel.DoDelItem(item);
        }
    }
}
