// Stand-in for DevExpress Data: the order in which a column sorts its rows.
namespace DevExpress.Data
{
    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }
}
