// Stand-in for AvalonEdit: the visual lines of a text view, their elements, and the generators and transformers that make them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>The layers of a text view, back to front.</summary>
    public enum KnownLayer
    {
        Background,
        Selection,
        Text,
        Caret,
    }

    /// <summary>Where on a visual line a Y position is measured.</summary>
    public enum VisualYPosition
    {
        LineTop,
        TextTop,
        LineBottom,
        LineMiddle,
        TextBottom,
        TextMiddle,
        Baseline,
    }

    /// <summary>Draws behind (or above) the text of a text view.</summary>
    public interface IBackgroundRenderer
    {
        KnownLayer Layer { get; }

        void Draw(TextView textView, DrawingContext drawingContext);
    }

    /// <summary>What a generator or transformer sees while one visual line is built.</summary>
    public interface ITextRunConstructionContext
    {
        TextDocument Document { get; }

        TextView TextView { get; }

        VisualLine VisualLine { get; }
    }

    /// <summary>One document line as the text view shows it: its elements and its place on screen.</summary>
    public class VisualLine
    {
        private readonly List<VisualLineElement> elements = new List<VisualLineElement>();

        public VisualLine(TextDocument document, DocumentLine firstDocumentLine)
        {
            Document = document;
            FirstDocumentLine = firstDocumentLine;
            LastDocumentLine = firstDocumentLine;
            Elements = new ReadOnlyCollection<VisualLineElement>(elements);
            TextLines = new ReadOnlyCollection<TextLine>(new List<TextLine>());
        }

        public TextDocument Document { get; }

        public DocumentLine FirstDocumentLine { get; }

        public DocumentLine LastDocumentLine { get; }

        public ReadOnlyCollection<VisualLineElement> Elements { get; }

        public ReadOnlyCollection<TextLine> TextLines { get; }

        public double VisualTop { get; set; }

        public double Height { get; set; }

        public int StartOffset => FirstDocumentLine.Offset;

        /// <summary>The number of visual columns: the line's characters, or its elements' lengths once it has elements.</summary>
        public int VisualLength => elements.Count > 0 ? elements.Sum(x => x.VisualLength) : FirstDocumentLine.Length;

        /// <summary>Set when the text view dropped this line (its lines were rebuilt).</summary>
        public bool IsDisposed { get; internal set; }

        public double GetTextLineVisualYPosition(TextLine textLine, VisualYPosition yPositionMode)
        {
            switch (yPositionMode)
            {
                case VisualYPosition.LineBottom:
                case VisualYPosition.TextBottom:
                    return VisualTop + Height;
                case VisualYPosition.LineMiddle:
                case VisualYPosition.TextMiddle:
                    return VisualTop + Height / 2;
                default:
                    return VisualTop;
            }
        }
    }

    /// <summary>A piece of a visual line: text, or an object shown inline in place of some document text.</summary>
    public abstract class VisualLineElement
    {
        protected VisualLineElement(int visualLength, int documentLength)
        {
            VisualLength = visualLength;
            DocumentLength = documentLength;
            TextRunProperties = new VisualLineElementTextRunProperties();
        }

        public int VisualLength { get; }

        public int DocumentLength { get; }

        public int VisualColumn { get; internal set; }

        public int RelativeTextOffset { get; internal set; }

        public VisualLineElementTextRunProperties TextRunProperties { get; }
    }

    /// <summary>The brushes and typeface of one element's text.</summary>
    public class VisualLineElementTextRunProperties
    {
        public Brush ForegroundBrush { get; private set; }

        public Brush BackgroundBrush { get; private set; }

        public Typeface Typeface { get; private set; }

        public void SetForegroundBrush(Brush brush)
        {
            ForegroundBrush = brush;
        }

        public void SetBackgroundBrush(Brush brush)
        {
            BackgroundBrush = brush;
        }

        public void SetTypeface(Typeface typeface)
        {
            Typeface = typeface;
        }
    }

    /// <summary>An element that shows a UI element in the text.</summary>
    public class InlineObjectElement : VisualLineElement
    {
        public InlineObjectElement(int documentLength, UIElement element)
            : base(1, documentLength)
        {
            Element = element ?? throw new ArgumentNullException(nameof(element));
        }

        public UIElement Element { get; }
    }

    /// <summary>Makes elements for parts of the document (such as inline text boxes) while a line is built.</summary>
    public abstract class VisualLineElementGenerator
    {
        protected ITextRunConstructionContext CurrentContext { get; private set; }

        public virtual void StartGeneration(ITextRunConstructionContext context)
        {
            CurrentContext = context ?? throw new ArgumentNullException(nameof(context));
        }

        public virtual void FinishGeneration()
        {
            CurrentContext = null;
        }

        /// <summary>The first offset from startOffset where this generator makes an element, or -1.</summary>
        public abstract int GetFirstInterestedOffset(int startOffset);

        public abstract VisualLineElement ConstructElement(int offset);
    }

    /// <summary>Changes the elements of a visual line after they are made (colouring).</summary>
    public interface IVisualLineTransformer
    {
        void Transform(ITextRunConstructionContext context, IList<VisualLineElement> elements);
    }

    /// <summary>A transformer that colours parts of the visual line's elements.</summary>
    public abstract class ColorizingTransformer : IVisualLineTransformer
    {
        protected IList<VisualLineElement> CurrentElements { get; private set; }

        public void Transform(ITextRunConstructionContext context, IList<VisualLineElement> elements)
        {
            CurrentElements = elements ?? throw new ArgumentNullException(nameof(elements));
            try
            {
                Colorize(context);
            }
            finally
            {
                CurrentElements = null;
            }
        }

        protected abstract void Colorize(ITextRunConstructionContext context);

        /// <summary>Applies action to each element lying between the visual columns.</summary>
        protected void ChangeVisualElements(int visualStartColumn, int visualEndColumn, Action<VisualLineElement> action)
        {
            foreach (VisualLineElement element in CurrentElements)
            {
                if (element.VisualColumn < visualEndColumn && element.VisualColumn + element.VisualLength > visualStartColumn)
                {
                    action(element);
                }
            }
        }
    }

    /// <summary>A transformer that colours document lines by document offsets.</summary>
    public abstract class DocumentColorizingTransformer : ColorizingTransformer
    {
        private int firstLineStart;

        protected ITextRunConstructionContext CurrentContext { get; private set; }

        protected override void Colorize(ITextRunConstructionContext context)
        {
            CurrentContext = context ?? throw new ArgumentNullException(nameof(context));
            DocumentLine line = context.VisualLine.FirstDocumentLine;
            firstLineStart = line.Offset;
            try
            {
                ColorizeLine(line);
            }
            finally
            {
                CurrentContext = null;
            }
        }

        protected abstract void ColorizeLine(DocumentLine line);

        /// <summary>Applies action to the elements between the document offsets startOffset and endOffset.</summary>
        protected void ChangeLinePart(int startOffset, int endOffset, Action<VisualLineElement> action)
        {
            foreach (VisualLineElement element in CurrentElements)
            {
                int elementStart = firstLineStart + element.RelativeTextOffset;
                if (elementStart < endOffset && elementStart + element.DocumentLength > startOffset)
                {
                    action(element);
                }
            }
        }
    }
}
