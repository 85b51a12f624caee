/*
 * Undoable change of a variable's initial value. The value present at construction is saved as the
 * undo target, so the action must be created before the variable is modified. Each direction
 * focuses the view, then assigns the new or the saved BaseInitialValue object.
 */
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;

namespace PelreLin.DranoVel.VariableTable.Undo
{
    public class SetInitialValueUndoableAction : AbstractUndoableAction
    {
        private Func<bool> focusView;
        private Variable variable;
        private BaseInitialValue value;
        private BaseInitialValue oldValue;

        public SetInitialValueUndoableAction(Func<bool> focusView, Variable variable, BaseInitialValue value)
        {
            this.focusView = focusView;
            this.variable = variable;
            this.value = value;
            this.oldValue = variable.InitialValue;
        }

        protected override void ExecuteCore()
        {
            this.focusView();
            variable.InitialValue = value;
        }

        protected override void UnExecuteCore()
        {
            this.focusView();
            variable.InitialValue = oldValue;
        }
    }
}
