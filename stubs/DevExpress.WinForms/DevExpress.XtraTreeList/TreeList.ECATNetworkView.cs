// Stand-in for DevExpress XtraTreeList: the state images of the nodes, the custom column order and the node-changed
// notice that the EtherCAT network view handles.
using System;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public partial class TreeList
    {
        public event GetStateImageEventHandler GetStateImage;
        public event CustomColumnSortEventHandler CustomColumnSort;
        public event NodeChangedEventHandler NodeChanged;

        /// <summary>The state image index of a node, as the GetStateImage handler sets it (-1: none).</summary>
        public int GetNodeStateImageIndex(TreeListNode node)
        {
            var args = new GetStateImageEventArgs(node);
            GetStateImage?.Invoke(this, args);
            return args.NodeImageIndex;
        }

        /// <summary>Compares two nodes by a column: the CustomColumnSort handler decides, else the values' own order.</summary>
        public int CompareNodes(TreeListColumn column, TreeListNode node1, TreeListNode node2, object value1, object value2)
        {
            var args = new CustomColumnSortEventArgs(column, node1, node2, value1, value2);
            CustomColumnSort?.Invoke(this, args);
            return args.Handled ? args.Result : System.Collections.Comparer.Default.Compare(value1, value2);
        }

        protected void RaiseNodeChanged(TreeListNode node, NodeChangeTypeEnum changeType) => NodeChanged?.Invoke(this, new NodeChangedEventArgs(node, changeType));
    }

    public class GetStateImageEventArgs : NodeEventArgs
    {
        public GetStateImageEventArgs(TreeListNode node) : base(node) { }
        public int NodeImageIndex { get; set; } = -1;
    }

    public delegate void GetStateImageEventHandler(object sender, GetStateImageEventArgs e);

    public class CustomColumnSortEventArgs : EventArgs
    {
        public CustomColumnSortEventArgs(TreeListColumn column, TreeListNode node1, TreeListNode node2, object value1, object value2)
        {
            Column = column; Node1 = node1; Node2 = node2; Value1 = value1; Value2 = value2;
        }

        public TreeListColumn Column { get; }
        public TreeListNode Node1 { get; }
        public TreeListNode Node2 { get; }
        public object Value1 { get; }
        public object Value2 { get; }
        int result;
        public int Result { get { return result; } set { result = value; Handled = true; } }
        public bool Handled { get; set; }
    }

    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

    public enum NodeChangeTypeEnum { Add, Remove, Expanded, Collapsed, Tag, StateImageIndex, ImageIndex, CheckedState, User1, User2, User3 }

    public class NodeChangedEventArgs : NodeEventArgs
    {
        public NodeChangedEventArgs(TreeListNode node, NodeChangeTypeEnum changeType) : base(node) { ChangeType = changeType; }
        public NodeChangeTypeEnum ChangeType { get; }
    }

    public delegate void NodeChangedEventHandler(object sender, NodeChangedEventArgs e);
}
