// Stand-in for DevExpress Xpf.Grid: picks the image a tree list shows for a node row.
namespace DevExpress.Xpf.Grid
{
    public abstract class TreeListNodeImageSelector
    {
        public abstract System.Windows.Media.ImageSource Select(TreeList.TreeListRowData rowData);
    }
}
