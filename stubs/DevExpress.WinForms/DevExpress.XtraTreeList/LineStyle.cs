// Stand-in for DevExpress XtraTreeList: how tree lines are drawn, and how many nodes may be dragged at once.
namespace DevExpress.XtraTreeList
{
    public enum LineStyle
    {
        None,
        Percent50,
        Solid
    }

    public enum DragNodesMode
    {
        None,
        Single,
        Multiple
    }
}
