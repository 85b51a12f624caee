// Stand-in for AvalonEdit: the view that draws the text of an editor.
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public class TextView
    {
        private readonly TextEditor editor;

        internal TextView(TextEditor editor)
        {
            this.editor = editor;
        }

        /// <summary>The background of the caret's line; the stand-in's text box draws no line background.</summary>
        public Brush CurrentLineBackground { get; set; }

        public void Redraw()
        {
            editor.InvalidateVisual();
        }
    }
}
