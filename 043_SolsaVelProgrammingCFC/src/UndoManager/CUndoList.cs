using System.Collections.Generic;

namespace SolsaVel.Programming.CFC.UndoManager
{
    /// <summary>
    /// Undo and redo history of a CFC work sheet. Steps added while a group is open form one entry;
    /// nothing is recorded while recording is stopped or while an undo or redo runs.
    /// </summary>
    public class CUndoList : IUndoListAdd
    {
        private readonly List<CUndoDataSet> undoHistory = new List<CUndoDataSet>();
        private readonly List<CUndoDataSet> redoHistory = new List<CUndoDataSet>();
        private CUndoDataSet currentGroup;
        private int groupDepth;

        public bool IsRecording { get; private set; } = true;

        public bool IsUndoing { get; private set; }

        public AffectedItems AffectedOfUndoInProgress { get; private set; }

        public bool IsAllowedToAddUndo => this.IsRecording && !this.IsUndoing;

        public bool IsUndoGrouping => this.groupDepth > 0;

        public IReadOnlyList<CUndoDataSet> UndoHistory => this.undoHistory;

        public IReadOnlyList<CUndoDataSet> RedoHistory => this.redoHistory;

        public int UndoSize => this.undoHistory.Count;

        public int RedoSize => this.redoHistory.Count;

        public void StartRecording()
        {
            this.IsRecording = true;
        }

        public void StopRecording()
        {
            this.IsRecording = false;
        }

        public void StartUndoGroup()
        {
            if (this.groupDepth++ == 0)
            {
                this.currentGroup = new CUndoDataSet();
            }
        }

        /// <summary>
        /// Closes the innermost open group; with force, closes every open level at once.
        /// </summary>
        public void StopUndoGroup(bool force = false)
        {
            if (this.groupDepth == 0)
            {
                return;
            }
            this.groupDepth = force ? 0 : this.groupDepth - 1;
            if (this.groupDepth > 0)
            {
                return;
            }
            if (this.currentGroup.Count > 0)
            {
                this.Push(this.currentGroup);
            }
            this.currentGroup = null;
        }

        public void AddUndo(ICUndoData pUndo)
        {
            if (!this.IsAllowedToAddUndo)
            {
                return;
            }
            if (this.IsUndoGrouping)
            {
                this.currentGroup.Add(pUndo);
                return;
            }
            var set = new CUndoDataSet();
            set.Add(pUndo);
            this.Push(set);
        }

        public void Undo()
        {
            this.Move(this.undoHistory, this.redoHistory, set => set.UndoAction());
        }

        public void Redo()
        {
            this.Move(this.redoHistory, this.undoHistory, set => set.RedoAction());
        }

        public void ClearUndo()
        {
            this.undoHistory.Clear();
        }

        public void ClearRedo()
        {
            this.redoHistory.Clear();
        }

        private void Push(CUndoDataSet set)
        {
            this.undoHistory.Add(set);
            this.redoHistory.Clear();
        }

        private void Move(List<CUndoDataSet> from, List<CUndoDataSet> to, System.Action<CUndoDataSet> action)
        {
            if (from.Count == 0)
            {
                return;
            }
            var set = from[from.Count - 1];
            from.RemoveAt(from.Count - 1);
            this.IsUndoing = true;
            this.AffectedOfUndoInProgress = set.Affected;
            try
            {
                action(set);
            }
            finally
            {
                this.IsUndoing = false;
                this.AffectedOfUndoInProgress = AffectedItems.None;
            }
            to.Add(set);
        }
    }
}
