namespace PelreLin.DranoVel.Undo.UndoableAction
{
    /// <summary>
    /// One edit that the UndoableActionManager can run, undo and run again. Subclasses apply the
    /// change in ExecuteCore and take it back in UnExecuteCore.
    /// </summary>
    public abstract class AbstractUndoableAction
    {
        public void Execute()
        {
            ExecuteCore();
        }

        public void UnExecute()
        {
            UnExecuteCore();
        }

        protected abstract void ExecuteCore();

        protected abstract void UnExecuteCore();
    }
}
