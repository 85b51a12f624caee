// Stand-in for AvalonEdit (product fork): the margin that shows and toggles bookmarks and breakpoints of its text view.
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class BookmarkMargin : AbstractMargin
    {
        protected override void OnTextViewChanged(TextView oldTextView, TextView newTextView)
        {
            if (oldTextView != null)
            {
                oldTextView.VisualLinesChanged -= TextView_VisualLinesChanged;
            }
            base.OnTextViewChanged(oldTextView, newTextView);
            if (newTextView != null)
            {
                newTextView.VisualLinesChanged += TextView_VisualLinesChanged;
            }
            InvalidateVisual();
        }

        private void TextView_VisualLinesChanged(object sender, System.EventArgs e)
        {
            InvalidateVisual();
        }

        /// <summary>A click toggles the bookmark of the line beside it.</summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (TextView != null)
            {
                VisualLine line = TextView.GetVisualLineFromVisualTop(e.GetPosition(this).Y + TextView.VerticalOffset);
                if (line != null)
                {
                    TextView.ToggleBookmark(line.FirstDocumentLine.LineNumber);
                    e.Handled = true;
                }
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(16, 0);
        }
    }
}
