// Stand-in for DevExpress Xpf.Core: the data of dragging grid records over a view and of finishing the drop.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public delegate void DragRecordOverEventHandler(object sender, DragRecordOverEventArgs e);

    public class DragRecordOverEventArgs : RoutedEventArgs
    {
        public DragDropEffects Effects { get; set; }
    }

    public delegate void CompleteRecordDragDropEventHandler(object sender, CompleteRecordDragDropEventArgs e);

    public class CompleteRecordDragDropEventArgs : RoutedEventArgs
    {
        public DragDropEffects Effects { get; set; }
    }
}
