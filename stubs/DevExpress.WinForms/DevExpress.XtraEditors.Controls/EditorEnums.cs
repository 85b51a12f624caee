// Stand-in for DevExpress XtraEditors.Controls: how a drop-down opens, and how typed text searches a lookup list.
namespace DevExpress.XtraEditors.Controls
{
    public enum ShowDropDown
    {
        SingleClick,
        DoubleClick,
        Never
    }

    public enum SearchMode
    {
        AutoComplete,
        OnlyInPopup
    }
}
