// Stand-in for DevExpress XtraTreeList: which relatives of a node that passes the filter are shown with it.
namespace DevExpress.XtraTreeList
{
    public enum FilterMode
    {
        Default,
        ParentBranch,
        EntireBranch
    }
}
