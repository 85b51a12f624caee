/*
 * Undoable change of a monitor item's DataType, which keeps the type the item held at construction
 * for undo.
 */
using System;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Utility.Conversion;

namespace PelreLin.DranoVel.Programming.Monitor.UndoRedo
{
    public partial class SetDataTypeUndoableAction : AbstractUndoableAction
    {
        #region Fields

        private Func<bool> focusView;

        private MonitorItem monitorItem;

        private BaseType dataType;

        private BaseType oldDataType;

        #endregion

        #region Constructors and Destructors

        public SetDataTypeUndoableAction(MonitorItem monitorItem, BaseType dataType)
        {
            this.monitorItem = monitorItem;

            this.dataType = dataType;

            this.oldDataType = monitorItem.DataType;
        }

        #endregion
    }

    public partial class SetDataTypeUndoableAction
    {
        #region Methods

        protected override void ExecuteCore()
        {
            // The flag is set just before the DataType assignment and cleared right after, so it
            // reads true only while the setter runs, in both redo and undo.
            this.monitorItem.IsExcuteRedoUndo = true;

            this.monitorItem.DataType = this.dataType;

            this.monitorItem.IsExcuteRedoUndo = false;
        }

        protected override void UnExecuteCore()
        {
            this.monitorItem.IsExcuteRedoUndo = true;

            // Undo assigns the captured type back, with the same flag bracketing as redo.
            this.monitorItem.DataType = this.oldDataType;

            this.monitorItem.IsExcuteRedoUndo = false;
        }

        #endregion
    }
}
