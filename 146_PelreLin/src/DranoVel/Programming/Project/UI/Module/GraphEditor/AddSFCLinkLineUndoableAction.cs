/*
 * Undoable action that adds a link line to the canvas with DoAddLine, and removes the same line
 * object with DoDelLine on undo, the reverse of DelSFCLinkLineUndoableAction. The line data is
 * kept by reference, so repeated redo and undo act on one object.
 */
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 添加连线可撤销动作
    /// </summary>
    public class AddSFCLinkLineUndoableAction : AbstractUndoableAction
    {
        private SFCLineSourceData item;
        private ISFCCanvasViewModelUndoRedoMethod canvasViewModel;
        /// <summary>
        /// 构造添加连线可撤销动作
        /// </summary>
        /// <param name="item">连线</param>
        public AddSFCLinkLineUndoableAction(ISFCCanvasViewModelUndoRedoMethod canvasViewModel, SFCLineSourceData item)
        {
            this.item = item;
            this.canvasViewModel = canvasViewModel;
        }

        protected override void ExecuteCore()
        {
                canvasViewModel.DoAddLine(item);
        }

        protected override void UnExecuteCore()
        {
                canvasViewModel.DoDelLine(item);
        }
    }
}
