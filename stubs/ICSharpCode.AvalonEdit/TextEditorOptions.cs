// Stand-in for AvalonEdit (product fork): the editing options of a text editor.
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditorOptions
    {
        public int IndentationSize { get; set; } = 4;

        public bool ConvertTabsToSpaces { get; set; }

        public bool HighlightCurrentLine { get; set; }

        /// <summary>Whether the other places of the word at the caret are highlighted, in HighlightMatchedBgColor.</summary>
        public bool HighlightMatchedStrings { get; set; }

        public Color HighlightMatchedBgColor { get; set; }
    }
}
