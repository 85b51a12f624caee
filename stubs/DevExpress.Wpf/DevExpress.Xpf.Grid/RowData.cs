// Stand-in for DevExpress Xpf.Grid: a row of a data control and the item it shows.
namespace DevExpress.Xpf.Grid
{
    public class RowData
    {
        public RowData(int rowHandle, object row)
        {
            RowHandle = rowHandle;
            Row = row;
        }

        public int RowHandle { get; }
        public object Row { get; }
        public bool IsFocused { get; set; }
    }
}
