/*
 * Undoable action that deletes an SFC item from the canvas with DoDelItem and brings it back with
 * DoAddItem on undo, the reverse order of AddSFCItemUndoableAction. Both calls receive the same
 * item object, kept by reference.
 */
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 删除SFC项可撤销动作
    /// </summary>
    public class DelSFCItemUndoableAction : AbstractUndoableAction
    {
        /// <summary>
        /// 本项
        /// </summary>
        private SFCItemViewModelBase item;
        /// <summary>
        /// 父项
        /// </summary>
        private ISFCCanvasViewModelUndoRedoMethod canvasViewModel;

        /// <summary>
        /// 构造删除SFC项的可撤销动作
        /// </summary>
        /// <param name="item">SFC项</param>
        public DelSFCItemUndoableAction(ISFCCanvasViewModelUndoRedoMethod vm, SFCItemViewModelBase item)
        {
            this.item = item;
            canvasViewModel = vm;
        }

        protected override void ExecuteCore()
        {
            canvasViewModel.DoDelItem(item);
        }

        protected override void UnExecuteCore()
        {
            canvasViewModel.DoAddItem(item);
        }
    }
}
