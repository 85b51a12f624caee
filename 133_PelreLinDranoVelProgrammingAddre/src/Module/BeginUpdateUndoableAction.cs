/*
 * Undo step that calls BeginUpdateVisual when executed and EndUpdateVisual when undone, mirroring
 * EndUpdateUndoableAction so replay in reverse keeps the pair balanced; a null visual makes both
 * calls do nothing.
 */
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class BeginUpdateUndoableAction : AbstractUndoableAction
    {
        private IUpdateVisual visual;

        public BeginUpdateUndoableAction(IUpdateVisual visual)
        {
            this.visual = visual;
        }

        protected override void ExecuteCore()
        {
            this.visual?.BeginUpdateVisual();
        }

        protected override void UnExecuteCore()
        {
            this.visual?.EndUpdateVisual();
        }
    }
}
