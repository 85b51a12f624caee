// Stand-in for DevExpress XtraEditors: the tabs a color dialog shows.
namespace DevExpress.XtraEditors
{
    public enum ShowTabs
    {
        All,
        RGBModel
    }
}
