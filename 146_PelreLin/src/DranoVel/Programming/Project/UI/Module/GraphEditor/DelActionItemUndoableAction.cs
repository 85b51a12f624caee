/*
 * Undoable action that removes an action item from a step and, on undo, reinserts it where it was.
 * The position is not taken at construction. It is recorded each time the action executes, so it
 * matches the list as it is at that moment.
 */
using PelreLin.DranoVel.Undo.UndoableAction;
using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 删除SFC动作项可撤销动作
    /// </summary>
    public class DelActionItemUndoableAction : AbstractUndoableAction
    {
        #region 成员变量
        /// <summary>
        /// ActionAdapterItem
        /// </summary>
        private ActionAdapterItem item;
        /// <summary>
        /// 属于的StepVM
        /// </summary>
        private StepViewModel stepVM;
        /// <summary>
        /// 这个ActionAdapterItem在StepVM的ActionItems中的位置
        /// </summary>
        private int index;
        #endregion 成员变量

        #region 构造函数
        /// <summary>
        /// 构造删除动作的可撤销动作
        /// </summary>
        /// <param name="stepVM">添加的是哪个steo中的actionadapter</param>
        /// <param name="item">调整对象，也就是actionadapter</param>
        public DelActionItemUndoableAction(StepViewModel stepVM, ActionAdapterItem item)
        {
            this.stepVM = stepVM;
            this.item = item;
        }
        #endregion 构造函数

        #region 重写父类方法
        protected override void ExecuteCore()
        {
            // The index is read before RemoveItem because after removal IndexOf no longer finds
            // the item and returns -1. If the item is not in ActionItems at all, -1 is stored and
            // later passed to AddItem.
            index = stepVM.ActionItems.IndexOf(item);
            stepVM.RemoveItem(item);
        }

        protected override void UnExecuteCore()
        {
            stepVM.AddItem(item, index);
        }
        #endregion 重写父类方法

    }
}
