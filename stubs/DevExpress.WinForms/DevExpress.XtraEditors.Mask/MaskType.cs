// Stand-in for DevExpress XtraEditors.Mask: the kind of input mask of a text editor.
namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType
    {
        None,
        RegEx
    }
}
