/*
 * Undoable edit of a variable's comment. The previous comment is captured when the action is
 * constructed, so it must be built before the comment changes. Both directions call the focus
 * callback first, then assign either the new or the saved text.
 */
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;

namespace PelreLin.DranoVel.VariableTable.Undo
{
    /// <summary>
    /// 设置变量注释的撤销重做。
    /// </summary>
    public class SetCommentUndoableAction : AbstractUndoableAction
    {
        private Func<bool> focusView;
        private Variable variable;
        private string comment;
        private string oldComment;

        public SetCommentUndoableAction(Func<bool> focusView, Variable variable, string comment)
        {
            this.focusView = focusView;
            this.variable = variable;
            this.comment = comment;
            this.oldComment = variable.Comment;
        }

        protected override void ExecuteCore()
        {
            this.focusView();
            variable.Comment = comment;
        }

        protected override void UnExecuteCore()
        {
            this.focusView();
            variable.Comment = oldComment;
        }
    }
}
