using SolsaVel.Common.Utility;
using System.Collections.Generic;

namespace PelreLin.Component.Common.Utils
{
    /// <summary>
    /// One undoable edit; the same entry serves undo and redo.
    /// </summary>
    public interface ICUndoData
    {
        void UndoAction();

        void RedoAction();
    }

    /// <summary>
    /// Undo and redo stacks of an editor. While recording is stopped no entry is taken; between
    /// StartUndoGroup and StopUndoGroup the entries taken form one step. Observers hear each change
    /// of the stacks.
    /// </summary>
    public class CUndoRedoManager : PropertyObservable
    {
        private readonly Stack<ICUndoData> _UndoStack = new Stack<ICUndoData>();
        private readonly Stack<ICUndoData> _RedoStack = new Stack<ICUndoData>();
        private bool _IsRecording = true;
        private UndoGroup _Group;

        public bool IsAllowedToAddUndo()
        {
            return _IsRecording;
        }

        public void StartRecording()
        {
            _IsRecording = true;
        }

        public void StopRecording()
        {
            _IsRecording = false;
        }

        public void StartUndoGroup()
        {
            _Group = new UndoGroup();
        }

        public void StopUndoGroup()
        {
            UndoGroup group = _Group;
            _Group = null;
            if (group != null && group.Items.Count > 0)
                AddUndo(group);
        }

        public void AddUndo(ICUndoData data)
        {
            if (!_IsRecording)
                return;
            if (_Group != null)
            {
                _Group.Items.Add(data);
                return;
            }
            _UndoStack.Push(data);
            _RedoStack.Clear();
            OnPropertyChanged(nameof(UndoSize));
        }

        public void Undo()
        {
            if (_UndoStack.Count == 0)
                return;
            ICUndoData data = _UndoStack.Pop();
            bool recording = _IsRecording;
            _IsRecording = false;
            data.UndoAction();
            _IsRecording = recording;
            _RedoStack.Push(data);
            OnPropertyChanged(nameof(UndoSize));
        }

        public void Redo()
        {
            if (_RedoStack.Count == 0)
                return;
            ICUndoData data = _RedoStack.Pop();
            bool recording = _IsRecording;
            _IsRecording = false;
            data.RedoAction();
            _IsRecording = recording;
            _UndoStack.Push(data);
            OnPropertyChanged(nameof(RedoSize));
        }

        /// <summary>
        /// Drops the last undo step without undoing it (for a change that did not happen).
        /// </summary>
        public void PopLastUndo()
        {
            if (_UndoStack.Count > 0)
                _UndoStack.Pop();
            OnPropertyChanged(nameof(UndoSize));
        }

        public int UndoSize()
        {
            return _UndoStack.Count;
        }

        public int RedoSize()
        {
            return _RedoStack.Count;
        }

        /// <summary>
        /// While false, Clear keeps the history (an editor reload must not drop it).
        /// </summary>
        public bool IsClearUndoRedo { get; set; } = true;

        public void Clear()
        {
            if (!IsClearUndoRedo)
                return;
            _UndoStack.Clear();
            _RedoStack.Clear();
        }

        private class UndoGroup : ICUndoData
        {
            public readonly List<ICUndoData> Items = new List<ICUndoData>();

            public void UndoAction()
            {
                for (int i = Items.Count - 1; i >= 0; i--)
                    Items[i].UndoAction();
            }

            public void RedoAction()
            {
                foreach (ICUndoData item in Items)
                    item.RedoAction();
            }
        }
    }
}
