/*
 * Replaces a POU instance's comment text as an undoable step and puts the earlier text back on
 * undo.
 */
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.Programming.Project.Instance;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    public class SetPOUInstCmntUndoableAction : AbstractUndoableAction
    {
        #region Variables
        PouInstance pouInstance;
        string comment;
        string oldComment;
        #endregion


        #region Constructor
        public SetPOUInstCmntUndoableAction(PouInstance pouInstance, string comment)
        {
            this.pouInstance = pouInstance;
            this.comment = comment;

            // This is taken at construction, before any change, and undo writes this exact value
            // back, including null.
            this.oldComment = pouInstance.Comment;
        }
        #endregion

        protected override void ExecuteCore()
        {
            this.pouInstance.Comment = this.comment;
        }

        protected override void UnExecuteCore()
        {
            this.pouInstance.Comment = this.oldComment;
        }
    }
}
