// Stand-in for AvalonEdit (product fork): the text editor's scrolling, undo through its document, mouse hover and the
// fork's bookmark and breakpoint switches.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit
{
    public partial class TextEditor
    {
        /// <summary>Raised when the mouse rests over the text (here: on the first move after it entered).</summary>
        public event MouseEventHandler MouseHover;

        public event MouseEventHandler MouseHoverStopped;

        /// <summary>Product fork: the bookmark margin is shown and bookmarks can be set.</summary>
        public bool EnableBookmark { get; set; }

        /// <summary>Product fork: breakpoints can be set in the margin.</summary>
        public bool EnableDebugBreakPoint { get; set; }

        public Brush LineNumbersForeground { get; set; }

        /// <summary>The scroll viewer around the text (the text box's own, found in its template once shown).</summary>
        public ScrollViewer ScrollViewer => GetTemplateChild("PART_ContentHost") as ScrollViewer;

        public new int LineCount => Document.LineCount;

        public new bool CanUndo => Document.UndoStack.CanUndo;

        public new bool CanRedo => Document.UndoStack.CanRedo;

        public new bool Undo()
        {
            return Document.UndoStack.Undo();
        }

        public new bool Redo()
        {
            return Document.UndoStack.Redo();
        }

        public void ScrollToLine(int line)
        {
            if (line >= 1 && line <= Document.LineCount)
            {
                base.ScrollToLine(line - 1);
            }
        }

        public void ScrollTo(int line, int column)
        {
            ScrollToLine(line);
        }

        /// <summary>The text position under a point of the editor, or null when no text is there.</summary>
        public TextViewPosition? GetPositionFromPoint(Point point)
        {
            int index = GetCharacterIndexFromPoint(point, false);
            if (index < 0 || index > Document.TextLength)
            {
                return null;
            }
            return new TextViewPosition(Document.GetLocation(index));
        }

        private bool hovering;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!hovering)
            {
                hovering = true;
                MouseHover?.Invoke(this, e);
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (hovering)
            {
                hovering = false;
                MouseHoverStopped?.Invoke(this, e);
            }
        }
    }
}

namespace ICSharpCode.AvalonEdit
{
    public partial class TextEditor
    {
        public int CaretOffset
        {
            get { return TextArea.Caret.Offset; }
            set { TextArea.Caret.Offset = value; }
        }

        public bool WordWrap
        {
            get { return TextWrapping != System.Windows.TextWrapping.NoWrap; }
            set { TextWrapping = value ? System.Windows.TextWrapping.Wrap : System.Windows.TextWrapping.NoWrap; }
        }

        /// <summary>Removes the selected text (as the Delete key).</summary>
        public void Delete()
        {
            if (SelectionLength > 0)
            {
                Document.Remove(SelectionStart, SelectionLength);
            }
            else if (CaretIndex < Document.TextLength)
            {
                Document.Remove(CaretIndex, 1);
            }
        }
    }
}
