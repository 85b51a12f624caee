/*
 * Undoable change of a variable's scope, stored in its VariableClass property. The prior scope is
 * taken in the constructor, so the action has to exist before the variable is changed. Redo
 * applies the new scope after focusing the view, and undo restores the captured one.
 */
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;

namespace PelreLin.DranoVel.VariableTable.Undo
{
    /// <summary>
    /// 设置变量类别的撤销重做。
    /// </summary>
    public class SetClassUndoableAction : AbstractUndoableAction
    {
        private Func<bool> focusView;
        private Variable variable;
        private VarScope varScope;
        private VarScope oldVarScope;

        public SetClassUndoableAction(Func<bool> focusView, Variable variable, VarScope varScope)
        {
            this.focusView = focusView;
            this.variable = variable;
            this.varScope = varScope;
            this.oldVarScope = variable.VariableClass;
        }

        protected override void ExecuteCore()
        {
            focusView();
            variable.VariableClass = varScope;
        }

        protected override void UnExecuteCore()
        {
            focusView();
            variable.VariableClass = oldVarScope;
        }
    }
}
