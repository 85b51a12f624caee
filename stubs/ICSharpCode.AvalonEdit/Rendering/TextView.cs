// Stand-in for AvalonEdit (product fork): the view that draws the text of an editor, with its visual lines, renderers,
// generators and transformers, and the fork's bookmark, breakpoint and debug running-line marks.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public class TextView : FrameworkElement
    {
        private readonly TextEditor editor;
        private readonly List<VisualLine> visualLines = new List<VisualLine>();

        internal TextView(TextEditor editor)
        {
            this.editor = editor;
            VisualLines = new ReadOnlyCollection<VisualLine>(visualLines);
            CurrentLineHighlightRenderer = new CurrentLineHighlightRenderer(this);
            BackgroundRenderers.Add(CurrentLineHighlightRenderer);
        }

        /// <summary>Raised when the visual lines are rebuilt.</summary>
        public event EventHandler VisualLinesChanged;

        public event EventHandler ScrollOffsetChanged;

        /// <summary>Product fork: raised when the user sets or removes a bookmark on a line.</summary>
        public event EventHandler<SetBookmarkEventArgs> SetBookmarkEvent;

        public TextDocument Document => editor.Document;

        public Brush CurrentLineBackground { get; set; }

        public IList<IBackgroundRenderer> BackgroundRenderers { get; } = new ObservableCollection<IBackgroundRenderer>();

        public IList<VisualLineElementGenerator> ElementGenerators { get; } = new ObservableCollection<VisualLineElementGenerator>();

        public IList<IVisualLineTransformer> LineTransformers { get; } = new ObservableCollection<IVisualLineTransformer>();

        /// <summary>The lines in view, rebuilt by EnsureVisualLines.</summary>
        public ReadOnlyCollection<VisualLine> VisualLines { get; }

        public bool VisualLinesValid { get; private set; }

        public double DefaultLineHeight { get; set; } = 16;

        /// <summary>Product fork: a factor on the line height (more room for inline value boxes when online).</summary>
        public double VerticalLineSpace { get; set; } = 1;

        public Vector ScrollOffset { get; private set; }

        public double VerticalOffset => ScrollOffset.Y;

        public double HorizontalOffset => ScrollOffset.X;

        /// <summary>Product fork: the renderer that marks the caret line.</summary>
        public CurrentLineHighlightRenderer CurrentLineHighlightRenderer { get; }

        /// <summary>Product fork: whether ToggleBookmark may change a line.</summary>
        public bool CanToggleBookmark { get; set; } = true;

        /// <summary>Product fork: the lines that carry a bookmark.</summary>
        public ObservableCollection<DocumentLine> BookmarkLines { get; } = new ObservableCollection<DocumentLine>();

        /// <summary>Product fork: the lines that carry a breakpoint.</summary>
        public ObservableCollection<DocumentLine> BreakPointLines { get; } = new ObservableCollection<DocumentLine>();

        /// <summary>Product fork: the line where the debugger stands (0 when none).</summary>
        public int DebugRunningLine { get; private set; }

        public void Redraw()
        {
            VisualLinesValid = false;
            editor.InvalidateVisual();
        }

        /// <summary>Redraws the visual line (the stand-in redraws the whole view).</summary>
        public void Redraw(VisualLine visualLine, System.Windows.Threading.DispatcherPriority redrawPriority)
        {
            Redraw();
        }

        public void SetScrollOffset(Vector offset)
        {
            if (ScrollOffset != offset)
            {
                ScrollOffset = offset;
                ScrollOffsetChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Builds one visual line for each document line, DefaultLineHeight * VerticalLineSpace high.</summary>
        public void EnsureVisualLines()
        {
            if (VisualLinesValid)
            {
                return;
            }
            foreach (VisualLine old in visualLines)
            {
                old.IsDisposed = true;
            }
            visualLines.Clear();
            double top = 0;
            double height = DefaultLineHeight * VerticalLineSpace;
            foreach (DocumentLine line in Document.Lines)
            {
                visualLines.Add(new VisualLine(Document, line) { VisualTop = top, Height = height });
                top += height;
            }
            VisualLinesValid = true;
            VisualLinesChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The visual line of a 1-based document line, or null.</summary>
        public VisualLine GetVisualLine(int documentLineNumber)
        {
            EnsureVisualLines();
            return visualLines.FirstOrDefault(x => x.FirstDocumentLine.LineNumber == documentLineNumber);
        }

        public VisualLine GetVisualLineFromVisualTop(double visualTop)
        {
            EnsureVisualLines();
            return visualLines.FirstOrDefault(x => visualTop >= x.VisualTop && visualTop < x.VisualTop + x.Height);
        }

        /// <summary>The point of a position, in the text view's document coordinates.</summary>
        public Point GetVisualPosition(TextViewPosition position, VisualYPosition yPositionMode)
        {
            VisualLine line = GetVisualLine(position.Line);
            if (line == null)
            {
                return new Point();
            }
            return new Point(Math.Max(0, position.Column - 1) * DefaultLineHeight / 2, line.GetTextLineVisualYPosition(null, yPositionMode));
        }

        /// <summary>Product fork: sets or removes the bookmark of a 1-based line and reports it through SetBookmarkEvent.</summary>
        public void ToggleBookmark(int lineNumber)
        {
            if (!CanToggleBookmark || lineNumber < 1 || lineNumber > Document.LineCount)
            {
                return;
            }
            DocumentLine line = Document.GetLineByNumber(lineNumber);
            DocumentLine marked = BookmarkLines.FirstOrDefault(x => x.LineNumber == lineNumber);
            BookmarkOperation operation;
            if (marked != null)
            {
                BookmarkLines.Remove(marked);
                line.IsBookmark = false;
                operation = BookmarkOperation.Remove;
            }
            else
            {
                BookmarkLines.Add(line);
                line.IsBookmark = true;
                operation = BookmarkOperation.Add;
            }
            SetBookmarkEvent?.Invoke(this, new SetBookmarkEventArgs(lineNumber, operation));
            Redraw();
        }

        /// <summary>Product fork: sets the breakpoint of a 1-based line, or removes it when it is set.</summary>
        public void SetBreakPoint(int lineNumber)
        {
            if (lineNumber < 1 || lineNumber > Document.LineCount)
            {
                return;
            }
            DocumentLine marked = BreakPointLines.FirstOrDefault(x => x.LineNumber == lineNumber);
            if (marked != null)
            {
                BreakPointLines.Remove(marked);
            }
            else
            {
                BreakPointLines.Add(Document.GetLineByNumber(lineNumber));
            }
            Redraw();
        }

        /// <summary>Product fork: removes every bookmark (without SetBookmarkEvent).</summary>
        public void ClearAllBookmarks()
        {
            foreach (DocumentLine line in BookmarkLines)
            {
                line.IsBookmark = false;
            }
            BookmarkLines.Clear();
            Redraw();
        }

        public void ClearAllBreakPoints()
        {
            BreakPointLines.Clear();
            Redraw();
        }

        /// <summary>Product fork: marks the line where the debugger stands.</summary>
        public void SetDebugRuningLine(int lineNumber, bool isVisibleLine)
        {
            DebugRunningLine = lineNumber;
            Redraw();
        }

        public void CancelDebugRuningLine()
        {
            DebugRunningLine = 0;
            Redraw();
        }
    }

    /// <summary>Product fork: draws the caret line's background and tells when the caret line changes.</summary>
    public class CurrentLineHighlightRenderer : IBackgroundRenderer
    {
        private readonly TextView textView;
        private int line;

        public CurrentLineHighlightRenderer(TextView textView)
        {
            this.textView = textView;
        }

        public event EventHandler LineChanged;

        public KnownLayer Layer => KnownLayer.Background;

        public int Line
        {
            get { return line; }
            set
            {
                if (line != value)
                {
                    line = value;
                    LineChanged?.Invoke(this, EventArgs.Empty);
                    textView.Redraw();
                }
            }
        }

        public void Draw(TextView textView, DrawingContext drawingContext)
        {
            VisualLine visualLine = textView.GetVisualLine(line);
            if (visualLine != null && textView.CurrentLineBackground != null)
            {
                drawingContext.DrawRectangle(textView.CurrentLineBackground, null,
                    new Rect(0, visualLine.VisualTop - textView.VerticalOffset, textView.ActualWidth, visualLine.Height));
            }
        }
    }

    /// <summary>Builds the rectangles a range of a visual line covers on the text view.</summary>
    public static class BackgroundGeometryBuilder
    {
        /// <summary>The stand-in lays each line out as one row, so a segment covers one rectangle of the line's row.</summary>
        public static IEnumerable<Rect> GetRectsFromVisualSegment(TextView textView, VisualLine line, int startVC, int endVC)
        {
            yield return new Rect(0, line.VisualTop - textView.VerticalOffset, textView.ActualWidth, line.Height);
        }
    }
}
