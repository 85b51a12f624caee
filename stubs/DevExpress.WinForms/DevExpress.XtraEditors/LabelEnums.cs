// Stand-in for DevExpress XtraEditors: how a label sizes itself, and where its image sits by its text.
namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode
    {
        Default,
        None,
        Horizontal,
        Vertical
    }

    public enum ImageAlignToText
    {
        None,
        LeftCenter,
        TopLeft
    }
}
