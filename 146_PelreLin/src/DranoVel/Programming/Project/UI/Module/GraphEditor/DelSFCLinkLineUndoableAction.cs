/*
 * Undoable action that deletes a link line from the canvas with DoDelLine and re-adds the same
 * line data object with DoAddLine on undo. It calls the pair in the opposite order to
 * AddSFCLinkLineUndoableAction, so each class undoes what the other does.
 */
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 删除连线可撤销动作
    /// </summary>
    public class DelSFCLinkLineUndoableAction : AbstractUndoableAction
    {
        private SFCLineSourceData item;
        private ISFCCanvasViewModelUndoRedoMethod canvasViewModel;

        /// <summary>
        /// 构造删除连线可撤销动作
        /// </summary>
        /// <param name="item">连线</param>
        public DelSFCLinkLineUndoableAction(ISFCCanvasViewModelUndoRedoMethod vm, SFCLineSourceData item)
        {
            this.item = item;
            canvasViewModel = vm;
        }

        protected override void ExecuteCore()
        {
            canvasViewModel.DoDelLine(item);
        }

        protected override void UnExecuteCore()
        {
            canvasViewModel.DoAddLine(item);
        }
    }
}
