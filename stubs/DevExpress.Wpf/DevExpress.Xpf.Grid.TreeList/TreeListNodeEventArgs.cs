// Stand-in for DevExpress Xpf.Grid.TreeList: the tree list node an event is about.
using System.Windows;

namespace DevExpress.Xpf.Grid.TreeList
{
    public delegate void TreeListNodeEventHandler(object sender, TreeListNodeEventArgs e);

    public class TreeListNodeEventArgs : RoutedEventArgs
    {
        public TreeListNodeEventArgs(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; }
    }
}
