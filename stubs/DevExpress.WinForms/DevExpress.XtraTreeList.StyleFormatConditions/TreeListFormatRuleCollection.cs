// Stand-in for DevExpress XtraTreeList.StyleFormatConditions: the format rules; a change inside BeginUpdate/EndUpdate is told once at the end.
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.XtraEditors;

namespace DevExpress.XtraTreeList.StyleFormatConditions
{
    public class TreeListFormatRuleCollection : Collection<TreeListFormatRule>
    {
        int lockCount;
        bool changed;

        public event FormatConditionCollectionChangedEventHandler CollectionChanged;

        public void BeginUpdate()
        {
            lockCount++;
        }

        public void EndUpdate()
        {
            if (--lockCount > 0 || !changed) return;
            changed = false;
            OnChanged(CollectionChangeAction.Refresh, null);
        }

        protected override void InsertItem(int index, TreeListFormatRule item)
        {
            base.InsertItem(index, item);
            OnChanged(CollectionChangeAction.Add, item);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            OnChanged(CollectionChangeAction.Remove, item);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            OnChanged(CollectionChangeAction.Refresh, null);
        }

        void OnChanged(CollectionChangeAction action, object element)
        {
            if (lockCount > 0)
            {
                changed = true;
                return;
            }
            CollectionChanged?.Invoke(this, new FormatConditionCollectionChangedEventArgs(action, element));
        }
    }
}
