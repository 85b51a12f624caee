// Stand-in for DevExpress Xpf.Grid: a node of a tree list, holding the row object it shows.
namespace DevExpress.Xpf.Grid
{
    public class TreeListNode
    {
        public object Content { get; set; }
    }
}
