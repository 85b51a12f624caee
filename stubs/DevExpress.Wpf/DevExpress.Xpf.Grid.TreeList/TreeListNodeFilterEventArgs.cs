// Stand-in for DevExpress Xpf.Grid.TreeList: the data of a tree list view's custom node filter request.
namespace DevExpress.Xpf.Grid.TreeList
{
    public delegate void TreeListNodeFilterEventHandler(object sender, TreeListNodeFilterEventArgs e);

    /// <summary>Asks whether Node is shown; a handler sets Visible and Handled.</summary>
    public class TreeListNodeFilterEventArgs : System.EventArgs
    {
        public TreeListNode Node { get; set; }
        public bool Visible { get; set; } = true;
        public bool Handled { get; set; }
    }
}
