// Stand-in for DevExpress Xpf.Grid: a node of a tree list, holding the row object it shows, and its child nodes.
namespace DevExpress.Xpf.Grid
{
    public class TreeListNode
    {
        public object Content { get; set; }

        public TreeListNodeCollection Nodes { get; } = new TreeListNodeCollection();

        public bool HasChildren => Nodes.Count > 0;

        public bool IsExpanded { get; set; }

        public TreeListNode ParentNode { get; set; }

        /// <summary>Whether the node is shown; the stand-in filters no nodes.</summary>
        public bool IsVisible { get; set; } = true;

        /// <summary>The node's check box state (tree lists that show check boxes).</summary>
        public bool? IsChecked { get; set; }

        /// <summary>The node's index among the view's nodes.</summary>
        public int Id { get; set; }
    }

    public class TreeListNodeCollection : System.Collections.ObjectModel.Collection<TreeListNode>
    {
    }
}
