using System.Collections.Generic;

namespace SolsaVel.Programming.CFC.UndoManager
{
    /// <summary>
    /// One entry of the undo history: the steps recorded between StartUndoGroup and StopUndoGroup
    /// (or a single step), undone in reverse order and redone in order.
    /// </summary>
    public class CUndoDataSet : ICUndoData, IAffectedAware
    {
        private readonly List<ICUndoData> items = new List<ICUndoData>();

        public int Count => this.items.Count;

        public AffectedItems Affected
        {
            get
            {
                AffectedItems affected = AffectedItems.None;
                foreach (var item in this.items)
                {
                    if (item is IAffectedAware aware)
                    {
                        affected |= aware.Affected;
                    }
                }
                return affected;
            }
        }

        public void Add(ICUndoData undoData)
        {
            this.items.Add(undoData);
        }

        public void UndoAction()
        {
            for (int i = this.items.Count - 1; i >= 0; i--)
            {
                this.items[i].UndoAction();
            }
        }

        public void RedoAction()
        {
            foreach (var item in this.items)
            {
                item.RedoAction();
            }
        }
    }
}
