/*
 * Undoable action that renames an action through the canvas view model rather than through a
 * single action item. Execute renames from the old name to the new one, and undo calls the same
 * method with the two names swapped.
 */
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 通过动作管理器设置SFC动作项名称可撤销动作
    /// </summary>
    public class SFCSetActionNameByActionManagerUndoableAction : AbstractUndoableAction
    {
        /// <summary>
        /// 画布视图模型
        /// </summary>
        private ISFCCanvasViewModelUndoRedoMethod canvasViewModel;
        private string name;
        private string oldname;

        /// <summary>
        /// 构造设置SFC动作项名称可撤销动作
        /// </summary>
        /// <param name="canvasViewModel">SFCViewModel</param>
        /// <param name="oldName">旧名称</param>
        /// <param name="newName">新名称</param>
        public SFCSetActionNameByActionManagerUndoableAction(ISFCCanvasViewModelUndoRedoMethod canvasViewModel, string oldName,string newName)
        {
            this.canvasViewModel = canvasViewModel;

            this.name = newName;
            this.oldname = oldName;
        }

        protected override void ExecuteCore()
        {
            // Example: with oldName "A" and newName "B", execute calls
            // ModelChangeActionName("A","B") and undo calls ModelChangeActionName("B","A").
            canvasViewModel.ModelChangeActionName(oldname,name);
        }

        protected override void UnExecuteCore()
        {
            canvasViewModel.ModelChangeActionName(name, oldname);
        }
    }
}
