// Stand-in for DevExpress Xpf.Grid.TreeList: the row data of a tree list node.
namespace DevExpress.Xpf.Grid.TreeList
{
    public class TreeListRowData : RowData
    {
        public TreeListRowData(int rowHandle, object row) : base(rowHandle, row)
        {
        }
    }
}
