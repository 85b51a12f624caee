// Stand-in for DevExpress Xpf.Grid: the data of a table view's cell-appearance and in-place-editor requests.
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public delegate void CustomCellAppearanceEventHandler(object sender, CustomCellAppearanceEventArgs e);

    /// <summary>Asks for the value of an appearance property (Property) of a cell; a handler sets Result and Handled.</summary>
    public class CustomCellAppearanceEventArgs : RoutedEventArgs
    {
        public int RowHandle { get; set; }
        public ColumnBase Column { get; set; }
        public DependencyProperty Property { get; set; }
        public object Result { get; set; }
    }

    public delegate void CustomRowAppearanceEventHandler(object sender, CustomRowAppearanceEventArgs e);

    /// <summary>Asks for the value of an appearance property (Property) of a row; a handler sets Result and Handled.</summary>
    public class CustomRowAppearanceEventArgs : RoutedEventArgs
    {
        public int RowHandle { get; set; }
        public DependencyProperty Property { get; set; }
        public object Result { get; set; }
    }

    public delegate void ShowingEditorEventHandler(object sender, ShowingEditorEventArgs e);

    /// <summary>Raised before a cell's editor opens; Cancel keeps it closed.</summary>
    public class ShowingEditorEventArgs : RoutedEventArgs
    {
        public int RowHandle { get; set; }
        public ColumnBase Column { get; set; }
        public object Row { get; set; }
        public bool Cancel { get; set; }

        /// <summary>The view whose cell asks for its editor.</summary>
        public new DataViewBase Source
        {
            get => base.Source as DataViewBase;
            set => base.Source = value;
        }
    }

}

namespace DevExpress.Xpf.Grid.TreeList
{
    public delegate void TreeListShowingEditorEventHandler(object sender, TreeListShowingEditorEventArgs e);

    /// <summary>The tree list's editor request; Source is the view that asks.</summary>
    public class TreeListShowingEditorEventArgs : DevExpress.Xpf.Grid.ShowingEditorEventArgs
    {
        /// <summary>The node of the row whose cell is about to be edited.</summary>
        public DevExpress.Xpf.Grid.TreeListNode Node { get; set; }

        public new DevExpress.Xpf.Grid.DataViewBase Source
        {
            get => base.Source as DevExpress.Xpf.Grid.DataViewBase;
            set => base.Source = value;
        }
    }
}
