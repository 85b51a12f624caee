/*
 * Records adding one qualifier to a variable's qualifier collection as an undoable step. Execute
 * calls focusView and then adds the qualifier. Undo calls focusView again and removes that same
 * qualifier object, so the action can be replayed in either direction.
 */
using PelreLin.DranoVel.Undo.UndoableAction;
using System;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.VariableTable.Undo
{
    public class AddQualifierUndoableAction : AbstractUndoableAction
    {
        private Func<bool> focusView;
        private Variable variable;
        private VarQualifier qualifier;

        public AddQualifierUndoableAction(Func<bool> focusView, Variable variable, VarQualifier qualifier)
        {
            this.focusView = focusView;
            this.variable = variable;
            this.qualifier = qualifier;
        }

        protected override void ExecuteCore()
        {
            focusView();
            variable.VariableQualifiers.Add(qualifier);
        }

        protected override void UnExecuteCore()
        {
            focusView();
            variable.VariableQualifiers.Remove(qualifier);
        }
    }
}
