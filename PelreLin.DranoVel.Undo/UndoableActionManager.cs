using System.Collections.Generic;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Undo
{
    /// <summary>
    /// Runs recorded edits and keeps them for undo and redo. RecordAction runs the action at once;
    /// while an action runs, ActionIsExecuting is true, so setters that record actions write their
    /// field directly instead of recording again. Actions recorded between CreateTransaction and
    /// CommitTransaction are undone and redone as one step.
    /// </summary>
    public class UndoableActionManager
    {
        private readonly Stack<AbstractUndoableAction> undoStack = new Stack<AbstractUndoableAction>();
        private readonly Stack<AbstractUndoableAction> redoStack = new Stack<AbstractUndoableAction>();

        public bool ActionIsExecuting { get; private set; }

        public Transaction RecordingTransaction { get; private set; }

        public bool CanUndo => undoStack.Count > 0;

        public bool CanRedo => redoStack.Count > 0;

        public void RecordAction(AbstractUndoableAction action)
        {
            Run(action.Execute);
            if (RecordingTransaction != null)
            {
                RecordingTransaction.Actions.Add(action);
                return;
            }
            undoStack.Push(action);
            redoStack.Clear();
        }

        public Transaction CreateTransaction()
        {
            if (RecordingTransaction == null)
            {
                RecordingTransaction = new Transaction();
            }
            return RecordingTransaction;
        }

        /// <summary>
        /// The callers' flag is passed through by them only; recording is the same either way.
        /// </summary>
        public Transaction CreateTransaction(bool obj)
        {
            return CreateTransaction();
        }

        /// <summary>True when the transaction held actions and went onto the undo stack.</summary>
        public bool CommitTransaction()
        {
            var transaction = RecordingTransaction;
            RecordingTransaction = null;
            if (transaction != null && transaction.Actions.Count > 0)
            {
                undoStack.Push(transaction);
                redoStack.Clear();
                return true;
            }
            return false;
        }

        public void RemoveLastAction()
        {
            if (undoStack.Count > 0)
            {
                undoStack.Pop();
            }
        }

        public void Undo()
        {
            if (CanUndo)
            {
                var action = undoStack.Pop();
                Run(action.UnExecute);
                redoStack.Push(action);
            }
        }

        public void Redo()
        {
            if (CanRedo)
            {
                var action = redoStack.Pop();
                Run(action.Execute);
                undoStack.Push(action);
            }
        }

        public void Clear()
        {
            undoStack.Clear();
            redoStack.Clear();
            RecordingTransaction = null;
        }

        private void Run(System.Action step)
        {
            ActionIsExecuting = true;
            try
            {
                step();
            }
            finally
            {
                ActionIsExecuting = false;
            }
        }

        /// <summary>
        /// Actions recorded together; undone in reverse order.
        /// </summary>
        public class Transaction : AbstractUndoableAction
        {
            public List<AbstractUndoableAction> Actions { get; } = new List<AbstractUndoableAction>();

            protected override void ExecuteCore()
            {
                foreach (var action in Actions)
                {
                    action.Execute();
                }
            }

            protected override void UnExecuteCore()
            {
                for (int i = Actions.Count - 1; i >= 0; i--)
                {
                    Actions[i].UnExecute();
                }
            }
        }
    }
}
