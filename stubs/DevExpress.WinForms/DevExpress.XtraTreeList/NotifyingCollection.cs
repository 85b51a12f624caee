// Stand-in for DevExpress XtraTreeList: a collection that tells each change through CollectionChanged.
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DevExpress.XtraTreeList
{
    public class NotifyingCollection<T> : Collection<T>
    {
        public event CollectionChangeEventHandler CollectionChanged;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, item));
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, item));
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
        }
    }
}
