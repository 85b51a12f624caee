// Stand-in for DevExpress XtraEditors: the kind of dialog a color editor opens.
namespace DevExpress.XtraEditors
{
    public enum ColorDialogType
    {
        Simple,
        Advanced
    }
}
