// Stand-in for AvalonEdit: the editing area of a text editor; here it sets the editor's own text box.
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea
    {
        private readonly TextEditor editor;

        internal TextArea(TextEditor editor)
        {
            this.editor = editor;
            TextView = new TextView(editor);
        }

        public TextView TextView { get; }

        /// <summary>Whether the user can neither type nor select: the editor is read-only then.</summary>
        public bool InhibitMouseAndKeyboard
        {
            get { return editor.IsReadOnly; }
            set { editor.IsReadOnly = value; }
        }

        public Brush SelectionBrush
        {
            get { return editor.SelectionBrush; }
            set { editor.SelectionBrush = value; }
        }
    }
}
