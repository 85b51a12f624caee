// Stand-in for DevExpress Xpf.Grid: the element that shows one cell, with the cell's value, column and row.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class LightweightCellEditor : ContentControl
    {
        public GridCellData CellData { get; set; }

        public RowData RowData { get; set; }
    }

    /// <summary>What a cell shows: its value and column.</summary>
    public class GridCellData
    {
        public object Value { get; set; }

        public ColumnBase Column { get; set; }

        public RowData RowData { get; set; }
    }
}
