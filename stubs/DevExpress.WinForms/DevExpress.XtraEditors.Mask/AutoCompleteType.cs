// Stand-in for DevExpress XtraEditors.Mask: how a mask fills in the rest of the input.
namespace DevExpress.XtraEditors.Mask
{
    public enum AutoCompleteType
    {
        Default,
        None,
    }
}
