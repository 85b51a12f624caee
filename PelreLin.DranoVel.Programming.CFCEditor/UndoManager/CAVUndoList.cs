using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.UndoManager
{
    /// <summary>
    /// Undo and redo history of a CFC canvas. Steps added while a group is open form one entry;
    /// nothing is recorded while recording is stopped or while an undo or redo runs.
    /// </summary>
    public class CAVUndoList
    {
        private readonly List<List<ICUndoData>> undoHistory = new List<List<ICUndoData>>();
        private readonly List<List<ICUndoData>> redoHistory = new List<List<ICUndoData>>();
        private List<ICUndoData> currentGroup;
        private int groupDepth;
        private bool recording = true;
        private bool undoing;

        public bool IsRecording() { return recording; }
        public bool IsUndoing() { return undoing; }
        public bool IsAllowedToAddUndo() { return recording && !undoing; }
        public bool IsUndoGrouping() { return groupDepth > 0; }
        public int UndoSize() { return undoHistory.Count; }
        public int RedoSize() { return redoHistory.Count; }

        public void StartRecording() { recording = true; }
        public void StopRecording() { recording = false; }

        public void StartUndoGroup()
        {
            if (groupDepth++ == 0)
            {
                currentGroup = new List<ICUndoData>();
            }
        }

        /// <summary>Closes the innermost open group; with force, every open level at once.</summary>
        public void StopUndoGroup(bool force)
        {
            if (groupDepth == 0)
            {
                return;
            }
            groupDepth = force ? 0 : groupDepth - 1;
            if (groupDepth > 0)
            {
                return;
            }
            if (currentGroup.Count > 0)
            {
                Push(currentGroup);
            }
            currentGroup = null;
        }

        public void AddUndo(ICUndoData undo)
        {
            if (!IsAllowedToAddUndo())
            {
                return;
            }
            if (IsUndoGrouping())
            {
                currentGroup.Add(undo);
                return;
            }
            Push(new List<ICUndoData> { undo });
        }

        /// <summary>Undoes the last entry, its steps in reverse order.</summary>
        public void Undo()
        {
            StopUndoGroup(true);
            Move(undoHistory, redoHistory, true);
        }

        public void Redo()
        {
            StopUndoGroup(true);
            Move(redoHistory, undoHistory, false);
        }

        public void ClearUndo() { undoHistory.Clear(); }
        public void ClearRedo() { redoHistory.Clear(); }

        private void Push(List<ICUndoData> set)
        {
            undoHistory.Add(set);
            redoHistory.Clear();
        }

        private void Move(List<List<ICUndoData>> from, List<List<ICUndoData>> to, bool undo)
        {
            if (from.Count == 0)
            {
                return;
            }
            var set = from[from.Count - 1];
            from.RemoveAt(from.Count - 1);
            undoing = true;
            try
            {
                if (undo)
                {
                    for (int i = set.Count - 1; i >= 0; i--) set[i].UndoAction();
                }
                else
                {
                    foreach (var step in set) step.RedoAction();
                }
            }
            finally
            {
                undoing = false;
            }
            to.Add(set);
        }
    }
}
