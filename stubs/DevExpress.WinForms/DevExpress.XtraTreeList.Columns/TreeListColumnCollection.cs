// Stand-in for DevExpress XtraTreeList.Columns: the columns of a tree list; CollectionChanged fires on each change.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DevExpress.XtraTreeList.Columns
{
    public partial class TreeListColumnCollection : Collection<TreeListColumn>
    {
        readonly TreeList treeList;

        public TreeListColumnCollection(TreeList treeList)
        {
            this.treeList = treeList;
        }

        public event CollectionChangeEventHandler CollectionChanged;

        public TreeListColumn this[string fieldName] => ColumnByFieldName(fieldName);

        public TreeListColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);

        public void AddRange(TreeListColumn[] columns)
        {
            foreach (var column in columns) Add(column);
        }

        protected override void InsertItem(int index, TreeListColumn item)
        {
            int visibleIndex = item.VisibleIndex;
            base.InsertItem(index, item);
            item.TreeList = treeList;
            item.SetVisibleIndexCore(-1);
            if (visibleIndex >= 0) item.VisibleIndex = visibleIndex;
            CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, item));
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            item.Visible = false;
            base.RemoveItem(index);
            item.TreeList = null;
            CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, item));
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.SetVisibleIndexCore(-1);
                item.TreeList = null;
            }
            treeList.VisibleColumns.Clear();
            base.ClearItems();
            CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
        }
    }
}
