// Stand-in for DevExpress Xpf.Grid: the data of a grid's selection change and of a click on a column header.
using System.ComponentModel;
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);

    public class GridSelectionChangedEventArgs : RoutedEventArgs
    {
        public GridSelectionChangedEventArgs(CollectionChangeAction action)
        {
            Action = action;
        }

        public CollectionChangeAction Action { get; }
    }

    public delegate void ColumnHeaderClickEventHandler(object sender, ColumnHeaderClickEventArgs e);

    public class ColumnHeaderClickEventArgs : RoutedEventArgs
    {
        public ColumnBase Column { get; set; }
    }

    /// <summary>How a tree list finds the children of a node.</summary>
    public enum TreeDerivationMode
    {
        Selfreference,
        HierarchicalDataTemplate,
        ChildNodesSelector
    }
}
