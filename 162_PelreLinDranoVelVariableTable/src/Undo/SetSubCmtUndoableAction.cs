/*
 * Undoable change of a variable's sub-comment. It combines cache clearing with a row refresh. The
 * old sub-comment is captured in the constructor. Each direction focuses the view, clears the
 * optional cache, writes the value and then invokes the optional refresh callback for the stored
 * row. The cache is cleared before the write, and the refresh runs after it.
 */
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;

namespace PelreLin.DranoVel.VariableTable.Undo
{
    public class SetSubCmtUndoableAction : AbstractUndoableAction
    {
        private Action<int> refreshAddress;
        private Func<bool> focusView;
        private Variable variable;
        private string subComment;
        private string oldSubComment;
        /// <summary>
        /// Row index captured once at construction and passed to refreshAddress on both redo and
        /// undo.
        /// </summary>
        private int rowIndex;

        public SetSubCmtUndoableAction(Action<int> refreshAddress, Func<bool> focusView, Variable variable, string subComment, int rowIndex)
        {
            this.refreshAddress = refreshAddress;
            this.focusView = focusView;
            this.variable = variable;
            this.subComment = subComment;
            this.oldSubComment = variable.SubComment;
            this.rowIndex = rowIndex;
        }

        /// <summary>
        /// Assigned after construction when needed. If it is null, no cache is cleared.
        /// </summary>
        public VarSubCmtManager VarSubCmtManager { get; set; }

        protected override void ExecuteCore()
        {
            this.focusView();
            this.VarSubCmtManager?.CleanVarSubCmtCache();
            variable.SubComment = subComment;
            refreshAddress?.Invoke(this.rowIndex);
        }

        protected override void UnExecuteCore()
        {
            this.focusView();
            this.VarSubCmtManager?.CleanVarSubCmtCache();
            variable.SubComment = oldSubComment;
            refreshAddress?.Invoke(this.rowIndex);
        }
    }
}
