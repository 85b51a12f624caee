// Stand-in for DevExpress Xpf.Grid: the cell whose in-place editor was shown or hidden.
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public delegate void EditorEventHandler(object sender, EditorEventArgs e);

    public class EditorEventArgs : RoutedEventArgs
    {
        public int RowHandle { get; set; }
        public ColumnBase Column { get; set; }
        public DevExpress.Xpf.Editors.BaseEdit Editor { get; set; }
    }
}
