/*
 * Undo entry for one AddressEdit value change: it captures the current value when created, before
 * the change, sets the new value on execute and restores the captured one on undo, both through
 * ActualValue.
 */
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Address.Edit
{
    public class SetActualValueUndoableAction : AbstractUndoableAction
    {
        private AddressEdit addressEdit;
        private string actualValue;
        private string oldActualValue;
        public SetActualValueUndoableAction(AddressEdit addressEdit, string actualValue)
        {
            this.addressEdit = addressEdit;
            this.actualValue = actualValue;
            this.oldActualValue = addressEdit.ActualValue;
        }

        protected override void ExecuteCore()
        {
            this.addressEdit.ActualValue = this.actualValue;
        }

        protected override void UnExecuteCore()
        {
            this.addressEdit.ActualValue = this.oldActualValue;
        }
    }
}
