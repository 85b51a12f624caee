/*
 * Undoable removal of one qualifier from a variable's qualifier collection. Every step first calls
 * the supplied focus callback and ignores its bool result. Redo removes the stored qualifier. Undo
 * appends it again with Add, not at its former position.
 */
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;

namespace PelreLin.DranoVel.VariableTable.Undo
{
    /// <summary>
    /// 移除变量参数属性的撤销重做。
    /// </summary>
    public class RemoveQualifierUndoableAction : AbstractUndoableAction
    {
        /// <summary>
        /// Called before each change, so the view holding the variable takes focus.
        /// </summary>
        private Func<bool> focusView;
        private Variable variable;
        private VarQualifier qualifier;

        public RemoveQualifierUndoableAction(Func<bool> focusView, Variable variable, VarQualifier qualifier)
        {
            this.focusView = focusView;
            this.variable = variable;
            this.qualifier = qualifier;
        }

        protected override void ExecuteCore()
        {
            focusView();
            variable.VariableQualifiers.Remove(qualifier);
        }

        protected override void UnExecuteCore()
        {
            focusView();
            variable.VariableQualifiers.Add(qualifier);
        }
    }
}
