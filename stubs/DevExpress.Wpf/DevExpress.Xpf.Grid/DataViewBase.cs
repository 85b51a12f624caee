// Stand-in for DevExpress Xpf.Grid: the view of a data control (table or tree), which lays out its cells.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class DataViewBase : Control
    {
        public DataControlBase DataControl { get; internal set; }

        /// <summary>The element that shows the cell; the stand-in draws no cells, so none is found.</summary>
        public FrameworkElement GetCellElementByRowHandleAndColumn(int rowHandle, ColumnBase column)
        {
            return null;
        }

        /// <summary>The handle of the row whose item the element shows (its DataContext); -1 when it shows none.</summary>
        public int GetRowHandleByTreeElement(DependencyObject d)
        {
            object item = (d as FrameworkElement)?.DataContext ?? (d as FrameworkContentElement)?.DataContext;
            for (int i = 0; DataControl != null && i < DataControl.VisibleRowCount; i++)
            {
                if (Equals(DataControl.GetRow(i), item)) return i;
            }
            return -1;
        }

        object focusedRow;

        public object FocusedRow
        {
            get { return focusedRow; }
            set
            {
                object old = focusedRow;
                focusedRow = value;
                if (!Equals(old, value)) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(old, value));
            }
        }

        public event FocusedRowChangedEventHandler FocusedRowChanged;

        /// <summary>Brings the row into view; the stand-in shows all rows, so there is nothing to scroll.</summary>
        public void ScrollIntoView(int rowHandle)
        {
        }

        public bool AllowDragDrop { get; set; }
        public bool ShowDragDropHint { get; set; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class FocusedRowChangedEventArgs : RoutedEventArgs
    {
        public FocusedRowChangedEventArgs(object oldRow, object newRow)
        {
            OldRow = oldRow;
            NewRow = newRow;
        }

        public object OldRow { get; }
        public object NewRow { get; }
    }

    public class TableView : DataViewBase
    {
    }

    public class TreeListView : DataViewBase
    {
    }
}
