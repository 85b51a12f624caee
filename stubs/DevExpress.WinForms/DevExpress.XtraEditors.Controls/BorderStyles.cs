// Stand-in for DevExpress XtraEditors.Controls: the border kinds of the editors and the tree list.
namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        Default,
        NoBorder,
        Simple,
        Flat,
        HotFlat,
        UltraFlat
    }
}
