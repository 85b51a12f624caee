// Stand-in for DevExpress Xpf.Core: whether tab pages keep their content when not shown.
namespace DevExpress.Xpf.Core
{
    public enum TabContentCacheMode
    {
        None
    }
}
