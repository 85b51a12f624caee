/*
 * Mirror of BeginUpdateUndoableAction: ends the batched visual update when executed and reopens it
 * on undo, so reversing a Begin/End pair restores the same nesting; a null visual makes both calls
 * do nothing.
 */
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class EndUpdateUndoableAction : AbstractUndoableAction
    {
        private IUpdateVisual visual;

        public EndUpdateUndoableAction(IUpdateVisual visual)
        {
            this.visual = visual;
        }

        protected override void ExecuteCore()
        {
            this.visual?.EndUpdateVisual();
        }

        protected override void UnExecuteCore()
        {
            this.visual?.BeginUpdateVisual();
        }
    }
}
