// Stand-in for DevExpress XtraTreeList: how the focused cell or row is outlined; and the kinds of node check boxes.
namespace DevExpress.XtraTreeList
{
    public enum DrawFocusRectStyle
    {
        None,
        CellFocus,
        RowFocus,
        RowFullFocus
    }

    public enum DefaultNodeCheckBoxStyle
    {
        Default,
        Check,
        Radio
    }
}

namespace DevExpress.XtraTreeList
{
    public enum NodeCheckBoxStyle { Default, Check, Radio }
}
