// Stand-in for DevExpress Xpf.Grid: a selected cell of a tree list: its row and column.
namespace DevExpress.Xpf.Grid
{
    public class TreeListCell
    {
        public TreeListCell(int rowHandle, ColumnBase column)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; }
        public ColumnBase Column { get; }
    }
}
