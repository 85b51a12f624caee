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

        public ICSharpCode.AvalonEdit.Document.TextDocument Document => editor.Document;

        /// <summary>The margins left of the text (fold markers, bookmarks).</summary>
        public System.Collections.ObjectModel.ObservableCollection<System.Windows.UIElement> LeftMargins { get; } = new System.Collections.ObjectModel.ObservableCollection<System.Windows.UIElement>();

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
