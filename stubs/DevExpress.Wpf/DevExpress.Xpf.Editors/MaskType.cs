// Stand-in for DevExpress Xpf.Editors: the kinds of input mask an editor is set to.
namespace DevExpress.Xpf.Editors
{
    public enum MaskType
    {
        None,
        Numeric
    }
}
