// Stand-in for DevExpress Xpf.Grid: when a view shows its search panel (the stand-in shows none).
namespace DevExpress.Xpf.Grid
{
    public enum ShowSearchPanelMode
    {
        Default,
        Always,
        Never
    }
}
