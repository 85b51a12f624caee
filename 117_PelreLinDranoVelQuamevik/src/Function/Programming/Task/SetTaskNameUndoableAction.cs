using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// Undo/Redo of a task's name. Recorded by the Name setter, which has already written the new
    /// name to the task; the view model's own field follows when the action runs.
    /// </summary>
    public class SetTaskNameUndoableAction : AbstractUndoableAction
    {
        private QuamevikIecTaskViewModel item;

        private string newName;

        private string oldName;

        public SetTaskNameUndoableAction(QuamevikIecTaskViewModel item, string newName)
        {
            this.item = item;
            this.newName = newName;
            this.oldName = item.Name;
        }

        protected override void ExecuteCore()
        {
            SetName(newName);
        }

        protected override void UnExecuteCore()
        {
            SetName(oldName);
        }

        private void SetName(string name)
        {
            item.IsExecuteUndoRedo = true;
            item.Name = name;
            item.IsExecuteUndoRedo = false;
        }
    }
}
