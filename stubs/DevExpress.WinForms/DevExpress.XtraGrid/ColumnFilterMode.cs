// Stand-in for DevExpress XtraGrid: whether a column filters by the cell values or by their display texts.
namespace DevExpress.XtraGrid
{
    public enum ColumnFilterMode
    {
        Value,
        DisplayText,
    }
}
