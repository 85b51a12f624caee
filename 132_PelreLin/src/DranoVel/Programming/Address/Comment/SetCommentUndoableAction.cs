/*
 * Undo step for one comment edit, created in the Comment setter before the field changes, so
 * oldComment holds the previous text. ExecuteCore applies the new text and UnExecuteCore restores
 * the old, both through that setter.
 */
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Address.Comment
{
    public class SetCommentUndoableAction : AbstractUndoableAction
    {
        private AddressComment addressComment;
        private string comment;
        private string oldComment;
        public SetCommentUndoableAction(AddressComment addressComment, string comment)
        {
            this.addressComment = addressComment;
            this.comment = comment;
            this.oldComment = addressComment.Comment;
        }
        protected override void ExecuteCore()
        {
            this.addressComment.Comment = comment;
        }

        protected override void UnExecuteCore()
        {
            this.addressComment.Comment = oldComment;
        }
    }
}
