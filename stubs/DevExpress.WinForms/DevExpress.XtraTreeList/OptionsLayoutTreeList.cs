// Stand-in for DevExpress XtraTreeList: one of the tree list's option sets.
using DevExpress.Utils.Controls;

namespace DevExpress.XtraTreeList
{
    public class OptionsLayoutTreeList : BaseTreeListOptions
    {
    }
}
