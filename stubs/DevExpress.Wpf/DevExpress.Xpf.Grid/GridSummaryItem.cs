// Stand-in for DevExpress Xpf.Grid: a summary shown under a column (its field, kind and display format), and the data of a cell's editor.
namespace DevExpress.Xpf.Grid
{
    public class GridSummaryItem
    {
        public string FieldName { get; set; }
        public DevExpress.Data.SummaryItemType SummaryType { get; set; }
        public string DisplayFormat { get; set; }
    }

    /// <summary>What a cell's editor is bound to: the cell's row.</summary>
    public class EditGridCellData
    {
        public RowData RowData { get; set; }

        /// <summary>The field the cell shows.</summary>
        public string Property { get; set; }
    }
}
