// Stand-in for AvalonEdit (product fork): the editing options of a text editor.
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditorOptions
    {
        public int IndentationSize { get; set; } = 4;

        /// <summary>The Insert key switches overstrike mode.</summary>
        public bool AllowToggleOverstrikeMode { get; set; }

        /// <summary>Indentation of wrapped lines, in device-independent pixels.</summary>
        public double WordWrapIndentation { get; set; }

        public bool ShowColumnRuler { get; set; }

        /// <summary>Product fork: Ctrl+A selects the whole text.</summary>
        public bool CanSelectAll { get; set; } = true;

        public bool ConvertTabsToSpaces { get; set; }

        public bool HighlightCurrentLine { get; set; }

        /// <summary>Whether the other places of the word at the caret are highlighted, in HighlightMatchedBgColor.</summary>
        public bool HighlightMatchedStrings { get; set; }

        public Color HighlightMatchedBgColor { get; set; }
    }
}
