// Stand-in for DevExpress XtraEditors: how typed text filters a drop-down list.
namespace DevExpress.XtraEditors
{
    public enum PopupFilterMode
    {
        Default,
        StartsWith,
        Contains
    }
}
