// Stand-in for AvalonEdit: the selection of a text editor, kept as the editor text box's selection.
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class Selection
    {
        private readonly TextEditor editor;

        internal Selection(TextEditor editor)
        {
            this.editor = editor;
        }

        public bool IsEmpty => editor.SelectionLength == 0;

        public int Length => editor.SelectionLength;

        public TextViewPosition StartPosition => new TextViewPosition(editor.Document.GetLocation(editor.SelectionStart));

        public TextViewPosition EndPosition => new TextViewPosition(editor.Document.GetLocation(editor.SelectionStart + editor.SelectionLength));

        /// <summary>The selected range, or null when nothing is selected.</summary>
        public ISegment SurroundingSegment => IsEmpty ? null : new TextSegment(editor.SelectionStart, editor.SelectionLength);

        public string GetText()
        {
            return editor.SelectedText;
        }
    }

    /// <summary>A plain document range.</summary>
    public class TextSegment : ISegment
    {
        public TextSegment(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public int Offset { get; }

        public int Length { get; }

        public int EndOffset => Offset + Length;
    }
}

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>A block (column) selection; the stand-in's text box makes none.</summary>
    public class RectangleSelection : Selection
    {
        internal RectangleSelection(TextEditor editor)
            : base(editor)
        {
        }
    }
}
