// Stand-in for DevExpress Xpf.Grid.TreeList: what changed on a tree list node.
using System;

namespace DevExpress.Xpf.Grid.TreeList
{
    public enum NodeChangeType
    {
        Add,
        Remove,
        Expand,
        Collapse,
        CheckBox,
        IsCheckBoxEnabled,
        Content,
        Sort
    }

    public delegate void TreeListNodeChangedEventHandler(object sender, TreeListNodeChangedEventArgs e);

    public class TreeListNodeChangedEventArgs : EventArgs
    {
        public TreeListNodeChangedEventArgs(TreeListNode node, NodeChangeType changeType)
        {
            Node = node;
            ChangeType = changeType;
        }

        public TreeListNode Node { get; }

        public NodeChangeType ChangeType { get; }
    }
}
