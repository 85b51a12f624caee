// Stand-in for DevExpress XtraEditors: why an editor's popup closed.
namespace DevExpress.XtraEditors
{
    public enum PopupCloseMode
    {
        Normal,
        Cancel,
        Immediate,
        ButtonClick
    }
}
