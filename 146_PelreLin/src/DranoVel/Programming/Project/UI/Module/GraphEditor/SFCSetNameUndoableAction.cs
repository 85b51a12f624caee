/*
 * Undoable action that sets an SFC item's Name, using the new name on execute and the
 * caller-supplied old name on undo. Nothing is read from the item itself, so the caller must pass
 * the name the item had before the change, or undo will set a different one.
 */
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 设置SFC项名称可撤销动作
    /// </summary>
    public class SFCSetNameUndoableAction : AbstractUndoableAction
    {
        /// <summary>
        /// SFC项
        /// </summary>
        private SFCItemViewModelBase item;

        /// <summary>
        /// 名称
        /// </summary>
        private string name;


        //设置前的名称
        private string oldname;
        /// <summary>
        /// 构造设置SFC项名称可撤销动作
        /// </summary>
        /// <param name="item">SFC项</param>
        /// <param name="newName">新名称</param>
        public SFCSetNameUndoableAction(SFCItemViewModelBase item, string oldName,string newName)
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
