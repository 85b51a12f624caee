// Stand-in for DevExpress XtraTreeList.Nodes: one row of the tree; its values come from its data record or, unbound, are held here.
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes
{
    public partial class TreeListNode
    {
        internal CheckState checkState;
        readonly Dictionary<string, object> unboundValues = new Dictionary<string, object>();
        internal bool expanded;

        public TreeListNode(int id, TreeListNodes owner)
        {
            Id = id;
            Owner = owner;
            Nodes = new TreeListNodes(owner?.TreeList, this);
        }

        public int Id { get; }
        public TreeListNodes Owner { get; internal set; }
        public TreeListNodes Nodes { get; }
        public TreeList TreeList => Owner?.TreeList;
        public TreeListNode ParentNode => Owner?.ParentNode;
        public object Tag { get; set; }
        internal object DataRecord { get; set; }
        public bool Visible { get; set; } = true;
        public bool HasChildren => Nodes.Count > 0;

        /// <summary>The tree list's selection is its focused node.</summary>
        public bool Selected
        {
            get { return Focused; }
            set { Focused = value; }
        }

        public bool Focused
        {
            get { return TreeList != null && TreeList.FocusedNode == this; }
            set { if (value && TreeList != null) TreeList.FocusedNode = this; }
        }
        public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (expanded == value) return;
                if (TreeList != null && !TreeList.RaiseBeforeExpandChange(this, value)) return;
                expanded = value;
                TreeList?.OnNodeExpandedChanged(this);
            }
        }

        public bool Checked
        {
            get { return checkState == CheckState.Checked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        public CheckState CheckState
        {
            get { return checkState; }
            set
            {
                if (checkState == value) return;
                checkState = value;
                TreeList?.RefreshRowsInfo();
                TreeList?.RaiseAfterCheckNode(this);
            }
        }

        public object GetValue(object column)
        {
            string field = TreeList.GetFieldName(column);
            if (field == null) return null;
            if (DataRecord != null) return TreeList.Data.GetValue(DataRecord, field);
            object value;
            return unboundValues.TryGetValue(field, out value) ? value : null;
        }

        public void SetValue(object column, object value)
        {
            string field = TreeList.GetFieldName(column);
            if (field == null) return;
            if (DataRecord != null) TreeList.Data.SetValue(DataRecord, field, value);
            else unboundValues[field] = value;
            TreeList.OnNodeValueChanged(this, TreeList.Columns.ColumnByFieldName(field), value);
        }

        public object this[object column]
        {
            get { return GetValue(column); }
            set { SetValue(column, value); }
        }

        public string GetDisplayText(object column)
        {
            return TreeList.GetNodeDisplayText(this, column as TreeListColumn ?? TreeList.Columns.ColumnByFieldName(TreeList.GetFieldName(column)));
        }

        public void CollapseAll()
        {
            Expanded = false;
            foreach (TreeListNode child in Nodes) child.CollapseAll();
        }

        public void ExpandAll()
        {
            Expanded = true;
            foreach (TreeListNode child in Nodes) child.ExpandAll();
        }

        public void CheckAll()
        {
            SetCheckStateAll(CheckState.Checked);
        }

        public void UncheckAll()
        {
            SetCheckStateAll(CheckState.Unchecked);
        }

        void SetCheckStateAll(CheckState state)
        {
            checkState = state;
            foreach (TreeListNode child in Nodes) child.SetCheckStateAll(state);
            TreeList?.RefreshRowsInfo();
        }

        /// <summary>How the check boxes of this node's children are drawn (check boxes or radio buttons).</summary>
        public DevExpress.XtraTreeList.NodeCheckBoxStyle ChildrenCheckBoxStyle { get; set; }
    }
}
