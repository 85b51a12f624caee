/*
 * Undoable change of a variable's data type. The current DataType is saved in the constructor, so
 * the action must be constructed before the type changes. Redo assigns the new BaseType after
 * focusing the view, and undo puts back the saved one.
 */
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;

namespace PelreLin.DranoVel.VariableTable.Undo
{
    public class SetVarTypeUndoableAction : AbstractUndoableAction
    {
        private Func<bool> focusView;
        private Variable variable;
        private BaseType type;
        private BaseType oldType;

        public SetVarTypeUndoableAction(Func<bool> focusView, Variable variable, BaseType type)
        {
            this.focusView = focusView;
            this.variable = variable;
            this.type = type;
            this.oldType = variable.DataType;
        }

        protected override void ExecuteCore()
        {
            focusView();
            variable.DataType = type;
        }

        protected override void UnExecuteCore()
        {
            focusView();
            variable.DataType = oldType;
        }
    }
}
