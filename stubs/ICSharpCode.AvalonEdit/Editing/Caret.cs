// Stand-in for AvalonEdit: the caret of a text editor, kept as the editor text box's caret index.
using System;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class Caret
    {
        private readonly TextEditor editor;

        internal Caret(TextEditor editor)
        {
            this.editor = editor;
            editor.SelectionChanged += (s, e) => PositionChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler PositionChanged;

        public Brush CaretBrush
        {
            get { return editor.CaretBrush; }
            set { editor.CaretBrush = value; }
        }

        public int Offset
        {
            get { return Math.Min(editor.CaretIndex, editor.Document.TextLength); }
            set { editor.CaretIndex = Math.Max(0, Math.Min(value, editor.Document.TextLength)); }
        }

        public TextLocation Location
        {
            get { return editor.Document.GetLocation(Offset); }
            set { Offset = editor.Document.GetOffset(value); }
        }

        public TextViewPosition Position
        {
            get { return new TextViewPosition(Location); }
            set { Location = value.Location; }
        }

        /// <summary>1-based.</summary>
        public int Line
        {
            get { return Location.Line; }
            set { Offset = editor.Document.GetOffset(Math.Max(1, Math.Min(value, editor.Document.LineCount)), Column); }
        }

        /// <summary>1-based.</summary>
        public int Column
        {
            get { return Location.Column; }
            set { Offset = editor.Document.GetOffset(Line, value); }
        }

        public void Show()
        {
            editor.Focus();
        }

        public void BringCaretToView()
        {
            editor.ScrollToLine(Line);
        }
    }
}
