/*
 * Describes one foldable block kind: regex patterns for its opening and closing keywords, and
 * whether blocks nested inside it may fold.
 */
using ICSharpCode.AvalonEdit.Highlighting;

namespace PelreLin.DranoVel.Programming.TextEditor.Folding
{
    public class FoldingBrace
    {
        public FoldingBrace()
        {
            IsNoChild = false;
        }

        public string Opening { get; set; }
        public string Closing { get; set; }
        public bool IsNoChild { get; set; }
        public HighlightingBrush Brush { get; set; }
    }
}
