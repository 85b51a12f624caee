// Stand-in for DevExpress Xpf.Grid: the node about to expand; Allow = false keeps it closed.
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public delegate void TreeListNodeAllowEventHandler(object sender, TreeListNodeAllowEventArgs e);

    public class TreeListNodeAllowEventArgs : RoutedEventArgs
    {
        public TreeListNodeAllowEventArgs(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; }

        public object Row => Node?.Content;

        public bool Allow { get; set; } = true;
    }
}
