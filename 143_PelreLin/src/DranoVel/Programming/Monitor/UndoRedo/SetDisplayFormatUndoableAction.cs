/*
 * Undoable change of a monitor item's DisplayFormatIndex, switching between the index given to the
 * constructor and the one the item had at that time.
 */
using System;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Programming.Utility.Conversion;

namespace PelreLin.DranoVel.Programming.Monitor.UndoRedo
{
    public partial class SetDisplayFormatUndoableAction : AbstractUndoableAction
    {
        #region Fields

        private Func<bool> focusView;

        private MonitorItem monitorItem;

        private int index;

        private int oldIndex;

        #endregion

        #region Constructors and Destructors

        public SetDisplayFormatUndoableAction(MonitorItem monitorItem, int DisplayFormatIndex)
        {
            this.monitorItem = monitorItem;

            this.oldIndex = monitorItem.DisplayFormatIndex;

            this.index = DisplayFormatIndex;
        }

        #endregion
    }

    public partial class SetDisplayFormatUndoableAction
    {
        #region Methods

        protected override void ExecuteCore()
        {
            this.monitorItem.DisplayFormatIndex = this.index;
        }

        protected override void UnExecuteCore()
        {
            // Before restoring, undo saves the item's current index as the redo target. A later
            // redo therefore reapplies the value the item held just before the undo, not
            // necessarily the one passed in.
            this.index = this.monitorItem.DisplayFormatIndex;

            this.monitorItem.DisplayFormatIndex = this.oldIndex;
        }

        #endregion
    }
}
