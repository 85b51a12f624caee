// Stand-in for DevExpress Xpf.Grid: the cell, row and new value of a table view's CellValueChanging event.
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class CellValueChangedEventArgs : RoutedEventArgs
    {
        public CellValueChangedEventArgs(object row, ColumnBase column, object value)
        {
            Row = row;
            Column = column;
            Value = value;
        }

        public object Row { get; }

        public ColumnBase Column { get; }

        public object Value { get; }
    }
}
