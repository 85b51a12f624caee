// Stand-in for DevExpress Xpf.Grid: the value typed into a cell, which a ValidateCell handler accepts or refuses.
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Grid
{
    public delegate void GridCellValidationEventHandler(object sender, GridCellValidationEventArgs e);

    public class GridCellValidationEventArgs : ValidationEventArgs
    {
        public GridCellValidationEventArgs(object value, int rowHandle, ColumnBase column) : base(value)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; }

        public ColumnBase Column { get; }

        /// <summary>The edited cell: its column's field is its Property.</summary>
        public EditGridCellData Cell => new EditGridCellData { Property = Column?.FieldName, RowData = new RowData(RowHandle, Row) };

        /// <summary>The item of the row being edited.</summary>
        public object Row { get; set; }

        /// <summary>The cell's value before the edit.</summary>
        public object CellValue { get; set; }
    }
}
