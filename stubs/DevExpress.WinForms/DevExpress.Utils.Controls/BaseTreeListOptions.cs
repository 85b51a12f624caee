// Stand-in for DevExpress Utils.Controls: base of the tree list option sets.
namespace DevExpress.Utils.Controls
{
    public class BaseTreeListOptions : BaseOptions
    {
    }
}
