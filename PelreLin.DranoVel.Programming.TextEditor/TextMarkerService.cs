using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    /// <summary>A marked range of the document (an error squiggle), drawn by TextMarkerService.</summary>
    public interface ITextMarker
    {
        int StartOffset { get; }

        int EndOffset { get; }

        int Length { get; }

        TextMarkerTypes MarkerTypes { get; set; }

        Color MarkerColor { get; set; }

        Color? BackgroundColor { get; set; }

        object ToolTip { get; set; }

        void Delete();
    }

    /// <summary>
    /// Holds the text markers of one document and draws them: background colour as a background
    /// renderer, underlines as a line transformer's companion drawing.
    /// </summary>
    public sealed class TextMarkerService : DocumentColorizingTransformer, IBackgroundRenderer, ITextMarkerService
    {
        private readonly TextDocument document;
        private readonly List<TextMarker> markers = new List<TextMarker>();

        public TextMarkerService(TextDocument document)
        {
            this.document = document ?? throw new ArgumentNullException(nameof(document));
            // Markers move with the text before them and go when their text is removed.
            document.Changed += Document_Changed;
        }

        public IEnumerable<ITextMarker> TextMarkers => markers.ToList();

        public KnownLayer Layer => KnownLayer.Selection;

        public ITextMarker Create(int startOffset, int length)
        {
            int textLength = document.TextLength;
            if (startOffset < 0 || startOffset > textLength)
            {
                throw new ArgumentOutOfRangeException(nameof(startOffset), startOffset, "Value must be between 0 and " + textLength);
            }
            if (length < 0 || startOffset + length > textLength)
            {
                throw new ArgumentOutOfRangeException(nameof(length), length, "length must not be negative and startOffset+length must not be after the end of the document");
            }
            var marker = new TextMarker(this, startOffset, length);
            markers.Add(marker);
            return marker;
        }

        public IEnumerable<ITextMarker> GetMarkersAtOffset(int offset)
        {
            return markers.Where(x => x.StartOffset <= offset && offset <= x.EndOffset).ToList();
        }

        public void Remove(ITextMarker marker)
        {
            if (marker is TextMarker m && markers.Remove(m))
            {
                m.IsDeleted = true;
            }
        }

        public void RemoveAll(Predicate<ITextMarker> predicate)
        {
            if (predicate == null)
            {
                throw new ArgumentNullException(nameof(predicate));
            }
            foreach (TextMarker m in markers.Where(x => predicate(x)).ToList())
            {
                Remove(m);
            }
        }

        private void Document_Changed(object sender, DocumentChangeEventArgs e)
        {
            int changeEnd = e.Offset + e.RemovalLength;
            int delta = e.InsertionLength - e.RemovalLength;
            foreach (TextMarker m in markers.ToList())
            {
                if (m.StartOffset >= changeEnd)
                {
                    m.StartOffset += delta;
                }
                else if (m.EndOffset > e.Offset)
                {
                    // The change touches the marked text: the marker goes.
                    Remove(m);
                }
            }
        }

        protected override void ColorizeLine(DocumentLine line)
        {
            foreach (TextMarker m in markers)
            {
                if (m.BackgroundColor != null && m.StartOffset < line.EndOffset && m.EndOffset > line.Offset)
                {
                    var brush = new SolidColorBrush(m.BackgroundColor.Value);
                    brush.Freeze();
                    ChangeLinePart(Math.Max(m.StartOffset, line.Offset), Math.Min(m.EndOffset, line.EndOffset),
                        element => element.TextRunProperties.SetBackgroundBrush(brush));
                }
            }
        }

        /// <summary>Draws the underline of each marker on the visual lines in view.</summary>
        public void Draw(TextView textView, DrawingContext drawingContext)
        {
            if (textView == null || drawingContext == null || !textView.VisualLinesValid)
            {
                return;
            }
            foreach (VisualLine line in textView.VisualLines)
            {
                foreach (TextMarker m in markers)
                {
                    if ((m.MarkerTypes & (TextMarkerTypes.SquigglyUnderline | TextMarkerTypes.NormalUnderline | TextMarkerTypes.DottedUnderline)) == 0
                        || m.StartOffset > line.FirstDocumentLine.EndOffset || m.EndOffset < line.FirstDocumentLine.Offset)
                    {
                        continue;
                    }
                    var pen = new Pen(new SolidColorBrush(m.MarkerColor), 1);
                    pen.Freeze();
                    double y = line.GetTextLineVisualYPosition(null, VisualYPosition.LineBottom) - textView.VerticalOffset;
                    double x1 = Math.Max(0, m.StartOffset - line.FirstDocumentLine.Offset) * textView.DefaultLineHeight / 2;
                    double x2 = (Math.Min(m.EndOffset, line.FirstDocumentLine.EndOffset) - line.FirstDocumentLine.Offset) * textView.DefaultLineHeight / 2;
                    drawingContext.DrawLine(pen, new Point(x1, y), new Point(x2, y));
                }
            }
        }

        private sealed class TextMarker : ITextMarker
        {
            private readonly TextMarkerService service;

            public TextMarker(TextMarkerService service, int startOffset, int length)
            {
                this.service = service;
                StartOffset = startOffset;
                Length = length;
                MarkerTypes = TextMarkerTypes.None;
            }

            public int StartOffset { get; set; }

            public int Length { get; }

            public int EndOffset => StartOffset + Length;

            public bool IsDeleted { get; set; }

            public TextMarkerTypes MarkerTypes { get; set; }

            public Color MarkerColor { get; set; }

            public Color? BackgroundColor { get; set; }

            public object ToolTip { get; set; }

            public void Delete()
            {
                service.Remove(this);
            }
        }
    }
}
