// Stand-in for DevExpress Xpf.Bars: the size of a bar item's image, and what bar items show.
namespace DevExpress.Xpf.Bars
{
    public enum GlyphSize
    {
        Default,
        Small,
        Large
    }

    public enum BarItemDisplayMode
    {
        Default,
        Content,
        ContentAndGlyph
    }
}
