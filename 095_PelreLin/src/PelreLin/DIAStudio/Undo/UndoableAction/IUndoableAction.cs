using System;

namespace PelreLin.DIAStudio.Undo.UndoableAction
{
    /// <summary>
    /// Execute and UnExecute must be exact inverses so that repeated undo and redo restore the same
    /// entity state.
    /// </summary>
    public interface IUndoableAction
    {
        // Perform the modification to the entity.
        void Execute();

        // Perform the inverse operation to undo the modification.
        void UnExecute();

        // Determine if operation can be executed.
        bool CanExecute();

        // Determine if operation can be reverted (executed in reverse).
        Boolean CanUnExecute();

        // Attempt to merge the followingaction into this one.
        bool TryToMerge(IUndoableAction followingAction);

        // Indicate whether this action is capable of merging with the action
        // that immediately precedes it.
        bool AllowToMergeWithPrevious
        {
            // This is settable, so a caller can switch merging with the previous action on or off.
            get;
            set;
        }
    }
}
