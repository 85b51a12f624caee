// Stand-in for AvalonEdit: a named colour and font of highlighted text.
using System.Windows;
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public class HighlightingColor
    {
        public string Name { get; set; }

        public HighlightingBrush Foreground { get; set; }

        public FontStyle? FontStyle { get; set; }

        public FontWeight? FontWeight { get; set; }
    }

    /// <summary>The brush of highlighted text; the stand-in shows plain text, so it is not drawn.</summary>
    public abstract class HighlightingBrush
    {
        /// <summary>The colour of the brush, if it has one.</summary>
        public abstract Color? GetColor(ICSharpCode.AvalonEdit.Rendering.ITextRunConstructionContext context);
    }

    public class SimpleHighlightingBrush : HighlightingBrush
    {
        private readonly Color color;

        public SimpleHighlightingBrush(Color color)
        {
            this.color = color;
        }

        public override Color? GetColor(ICSharpCode.AvalonEdit.Rendering.ITextRunConstructionContext context)
        {
            return color;
        }
    }
}
