// Stand-in for DevExpress XtraTreeList: when a cell shows its editor buttons.
namespace DevExpress.XtraTreeList
{
    public enum ShowButtonModeEnum
    {
        Default,
        ShowAlways,
        ShowForFocusedCell
    }
}
