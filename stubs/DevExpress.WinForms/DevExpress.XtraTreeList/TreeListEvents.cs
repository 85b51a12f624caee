// Stand-in for DevExpress XtraTreeList: the event data of the tree list's node events.
using System;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; }
    }

    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    public class FocusedNodeChangedEventArgs : NodeEventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) : base(node)
        {
            OldNode = oldNode;
        }

        public TreeListNode OldNode { get; }
    }

    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class BeforeFocusNodeEventArgs : FocusedNodeChangedEventArgs
    {
        public BeforeFocusNodeEventArgs(TreeListNode oldNode, TreeListNode node) : base(oldNode, node) { }

        public bool CanFocus { get; set; } = true;
    }

    public delegate void BeforeFocusNodeEventHandler(object sender, BeforeFocusNodeEventArgs e);

    public class BeforeCollapseEventArgs : NodeEventArgs
    {
        public BeforeCollapseEventArgs(TreeListNode node) : base(node) { }

        public bool CanCollapse { get; set; } = true;
    }

    public delegate void BeforeCollapseEventHandler(object sender, BeforeCollapseEventArgs e);

    public class CustomRowFilterEventArgs : NodeEventArgs
    {
        public CustomRowFilterEventArgs(TreeListNode node, bool visible) : base(node)
        {
            Visible = visible;
        }

        public bool Visible { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void CustomRowFilterEventHandler(object sender, CustomRowFilterEventArgs e);
}
