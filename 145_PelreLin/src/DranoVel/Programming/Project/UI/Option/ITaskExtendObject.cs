namespace PelreLin.DranoVel.Programming.Project.UI.Option
{
    /// <summary>
    /// The extend object of a task.
    /// </summary>
    public interface ITaskExtendObject
    {
        /// <summary>
        /// Updates the item source for the selected type.
        /// </summary>
        void UpdateItemSource(string SelectType, bool IsInitial = false);

        /// <summary>
        /// Undo and redo is enable.
        /// </summary>
        bool IsEanbleUndoRedo
        {
            // Tells the task object whether undo and redo are enabled for its edits.
            get; set;
        }
    }
}
