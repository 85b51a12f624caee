/*
 * Undoable action that moves an SFC item between two positions through SetPosition: the new
 * position on execute and the old one on undo.
 */
using PelreLin.DranoVel.Undo.UndoableAction;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// SFC项位置变动可撤销动作
    /// </summary>
    public class SFCItemPositionChangeIndoableAction : AbstractUndoableAction
    {
        /// <summary>
        /// SFC项
        /// </summary>
        private SFCItemViewModelBase item;

        /// <summary>
        /// 变动前的位置
        /// </summary>
        private Point oldPosition;

        /// <summary>
        /// 变动后的位置
        /// </summary>
        private Point newPosition;

        /// <summary>
        /// 构造SFC项位置变动可撤销动作
        /// </summary>
        /// <param name="item">变动的SFC项</param>
        /// <param name="newPosition">变动后的新位置</param>
        public SFCItemPositionChangeIndoableAction(SFCItemViewModelBase item, Point newPosition)
        {
            this.item = item;
            // The old position is read from the item here, so the action must be built before the
            // item moves. Built afterwards, it would record the new position twice and undo would
            // not move the item back. Example: an item at (10,20) with new position (40,20) goes
            // to (40,20) on execute and back to (10,20) on undo.
            this.oldPosition = new Point(item.Position.X, item.Position.Y);
            this.newPosition = new Point(newPosition.X, newPosition.Y);
        }

        protected override void ExecuteCore()
        {
            item.SetPosition(newPosition, true);
        }

        protected override void UnExecuteCore()
        {
            item.SetPosition(oldPosition, true);
        }
    }
}
