/*
 * Undoable action that sets the Name property of one action item, the new name on execute and the
 * old name on undo. Both names come from the caller and nothing is read from the item, so the old
 * name passed in must be the item's name before the change for undo to restore it.
 */
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 设置SFC动作项名称可撤销动作
    /// </summary>
    public class SFCSetActionNameUndoableAction : AbstractUndoableAction
    {
        /// <summary>
        /// 动作项
        /// </summary>
        private ActionAdapterItem item;

        /// <summary>
        /// 动作名称
        /// </summary>
        private string name;

        private string oldname;

        /// <summary>
        /// 构造设置SFC动作项名称可撤销动作
        /// </summary>
        /// <param name="item">动作项</param>
        /// <param name="newName">新名称</param>
        public SFCSetActionNameUndoableAction(ActionAdapterItem item, string oldName,string newName)
        {
            this.item = item;

            this.name = newName;
            this.oldname = oldName;
        }

        protected override void ExecuteCore()
        {
            item.Name = name;
        }

        protected override void UnExecuteCore()
        {
            item.Name = oldname;
        }
    }
}
