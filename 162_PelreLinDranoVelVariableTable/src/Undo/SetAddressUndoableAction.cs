/*
 * Undoable change of a variable's address. The old address is read when the action is built, so it
 * must be built before the address is written. Each direction then focuses the view, writes the
 * address and invokes the optional refresh callback for the stored row. For example, built while
 * the address is "A" with new value "B", redo writes "B" and undo writes "A".
 */
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;

namespace PelreLin.DranoVel.VariableTable.Undo
{
    /// <summary>
    /// 设置变量地址的撤销重做。
    /// </summary>
    public class SetAddressUndoableAction : AbstractUndoableAction
    {
        private Action<int> refreshAddress;
        private Func<bool> focusView;
        private Variable variable;
        private string address;
        private string oldAddress;
        /// <summary>
        /// Row passed to the refresh callback. It is fixed at construction and never recomputed if
        /// rows later shift.
        /// </summary>
        private int rowIndex;

        public SetAddressUndoableAction(Action<int> refreshAddress, Func<bool> focusView, Variable variable, string address, int rowIndex)
        {
            this.refreshAddress = refreshAddress;
            this.focusView = focusView;
            this.variable = variable;
            this.address = address;
            this.oldAddress = variable.Address;
            this.rowIndex = rowIndex;
        }

        protected override void ExecuteCore()
        {
            this.focusView();
            variable.Address = address;
            // The callback may be null, in which case no row refresh happens.
            refreshAddress?.Invoke(this.rowIndex);
        }

        protected override void UnExecuteCore()
        {
            this.focusView();
            variable.Address = oldAddress;
            refreshAddress?.Invoke(this.rowIndex);
        }
    }
}
