/*
 * Undoable rename of a variable. The constructor records the current name and also writes it to
 * the variable's OldName right away, before any redo runs. Each direction focuses the view, clears
 * the optional sub-comment cache and sets IsNeedRefactoringRename to true. Only then is the name
 * assigned.
 */
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;

namespace PelreLin.DranoVel.VariableTable.Undo
{
    /// <summary>
    /// 设置变量名称的撤销重做。
    /// </summary>
    public class SetNameUndoableAction : AbstractUndoableAction
    {
        private Func<bool> focusView;
        private Variable variable;
        private string name;
        private string oldName;

        public SetNameUndoableAction(
            Func<bool> focusView,
            Variable variable,
            string name)
        {
            this.focusView = focusView;
            this.variable = variable;
            this.name = name;
            this.oldName = variable.Name;
            // This side effect happens when the action is created, even if it is never executed.
            this.variable.OldName = this.oldName;
        }

        public VarSubCmtManager VarSubCmtManager { get; set; }

        protected override void ExecuteCore()
        {
            focusView();
            this.VarSubCmtManager?.CleanVarSubCmtCache();
            this.variable.IsNeedRefactoringRename = true;
            variable.Name = name;
        }

        protected override void UnExecuteCore()
        {
            focusView();
            this.VarSubCmtManager?.CleanVarSubCmtCache();
            // The flag is set on undo as well, so restoring the old name goes through the same
            // rename handling.
            this.variable.IsNeedRefactoringRename = true;
            variable.Name = oldName;
        }
    }
}
