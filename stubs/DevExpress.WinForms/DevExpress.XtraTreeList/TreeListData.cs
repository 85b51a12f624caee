// Stand-in for DevExpress XtraTreeList: the tree list's data source: its record list and the fields read from each record.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace DevExpress.XtraTreeList
{
    public class TreeListData : IDisposable
    {
        readonly TreeList treeList;
        IBindingList bindingList;

        public TreeListData(TreeList treeList)
        {
            this.treeList = treeList;
        }

        public IList List { get; private set; }

        /// <summary>Resolves the data source and member to a record list and follows its changes.</summary>
        public void SetDataSource(object dataSource, string dataMember)
        {
            Detach();
            List = dataSource == null ? null : ListBindingHelper.GetList(dataSource, dataMember) as IList;
            bindingList = List as IBindingList;
            if (bindingList != null) bindingList.ListChanged += OnListChanged;
        }

        void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged) treeList.RefreshRowsInfo();
            else treeList.RefreshDataSource();
        }

        public object GetValue(object record, string field)
        {
            var row = record as DataRowView;
            if (row != null) return row.Row.Table.Columns.Contains(field) ? row[field] : null;
            var property = TypeDescriptor.GetProperties(record)[field];
            return property?.GetValue(record);
        }

        public void SetValue(object record, string field, object value)
        {
            var row = record as DataRowView;
            if (row != null) { row[field] = value ?? DBNull.Value; return; }
            var property = TypeDescriptor.GetProperties(record)[field];
            if (property != null && !property.IsReadOnly) property.SetValue(record, value);
        }

        /// <summary>The field names of the records, for building columns.</summary>
        public PropertyDescriptorCollection GetFields()
        {
            return List == null ? PropertyDescriptorCollection.Empty : ListBindingHelper.GetListItemProperties(List);
        }

        void Detach()
        {
            if (bindingList != null) bindingList.ListChanged -= OnListChanged;
            bindingList = null;
            List = null;
        }

        public void Dispose()
        {
            Detach();
        }
    }
}
