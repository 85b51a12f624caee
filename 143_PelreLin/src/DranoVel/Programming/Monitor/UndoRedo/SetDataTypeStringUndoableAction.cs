/*
 * Undoable change of a monitor item's DataTypeString, with the previous value captured when the
 * action is constructed. Both directions clear IsExcuteRedoUndo and assign the string. They then
 * store the index that GetDisplayFormatIndex returns for the item's current DisplayFormat.
 */
using System;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Programming.Utility.Conversion;

namespace PelreLin.DranoVel.Programming.Monitor.UndoRedo
{
    public partial class SetDataTypeStringUndoableAction : AbstractUndoableAction
    {
        #region Fields

        private Func<bool> focusView;

        private MonitorItem monitorItem;

        private object DataTypeString;

        private object oldDataTypeString;

        #endregion

        #region Constructors and Destructors

        public SetDataTypeStringUndoableAction(MonitorItem monitorItem, object DataTypeString)
        {
            this.monitorItem = monitorItem;

            this.DataTypeString = DataTypeString;

            // The old value is captured here, so the action must be built before the item's value
            // changes; otherwise undo would restore the new value.
            this.oldDataTypeString = monitorItem.DataTypeString;
        }

        #endregion
    }

    public partial class SetDataTypeStringUndoableAction
    {
        #region Methods

        protected override void ExecuteCore()
        {
            this.monitorItem.IsExcuteRedoUndo = false;

            this.monitorItem.DataTypeString = this.DataTypeString;

            // DisplayFormatIndex is re-derived after the string is assigned, so it reflects
            // whatever DisplayFormat the item holds once the new string is in place.
            var index = this.monitorItem.GetDisplayFormatIndex(this.monitorItem.DisplayFormat);

            this.monitorItem.DisplayFormatIndex = index;
        }

        protected override void UnExecuteCore()
        {
            this.monitorItem.IsExcuteRedoUndo = false;

            this.monitorItem.DataTypeString = this.oldDataTypeString;

            var index = this.monitorItem.GetDisplayFormatIndex(this.monitorItem.DisplayFormat);

            this.monitorItem.DisplayFormatIndex = index;
        }

        #endregion
    }
}
