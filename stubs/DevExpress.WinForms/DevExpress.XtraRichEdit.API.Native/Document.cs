// Stand-in for DevExpress XtraRichEdit API: the text of a RichEditControl as a document of character
// positions, ranges, paragraphs (one per line) and custom marks.
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.XtraRichEdit.API.Native
{
    public class DocumentPosition
    {
        readonly int position;

        internal DocumentPosition(int position)
        {
            this.position = position;
        }

        public int ToInt() => position;
    }

    public interface SubDocument
    {
    }

    public interface DocumentRange
    {
        DocumentPosition Start { get; }
        DocumentPosition End { get; }
        int Length { get; }
        bool IsFrozen { get; }
        SubDocument BeginUpdateDocument();
        bool Contains(DocumentPosition pos);
        void EndUpdateDocument(SubDocument document);
        void Freeze();
    }

    internal class TextRange : DocumentRange
    {
        readonly Document document;

        public TextRange(Document document, int start, int length)
        {
            this.document = document;
            Start = new DocumentPosition(start);
            End = new DocumentPosition(start + length);
        }

        public DocumentPosition Start { get; }
        public DocumentPosition End { get; }
        public int Length => End.ToInt() - Start.ToInt();
        public bool IsFrozen { get; private set; }
        public SubDocument BeginUpdateDocument() => document;
        public bool Contains(DocumentPosition pos) => pos.ToInt() >= Start.ToInt() && pos.ToInt() <= End.ToInt();
        public void EndUpdateDocument(SubDocument subDocument) { }
        public void Freeze() => IsFrozen = true;
    }

    public class Paragraph
    {
        internal Paragraph(DocumentRange range)
        {
            Range = range;
        }

        public DocumentRange Range { get; }
    }

    public class ParagraphCollection
    {
        readonly Document document;

        internal ParagraphCollection(Document document)
        {
            this.document = document;
        }

        IList<Paragraph> Split()
        {
            var paragraphs = new List<Paragraph>();
            string text = document.Control.Text;
            int start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                if (i < text.Length && text[i] != '\n') continue;
                paragraphs.Add(new Paragraph(new TextRange(document, start, i - start)));
                start = i + 1;
            }
            return paragraphs;
        }

        public int Count => Split().Count;
        public Paragraph this[int index] => Split()[index];
    }

    public class CustomMark
    {
        internal CustomMark(DocumentPosition position, object userData)
        {
            Position = position;
            UserData = userData;
        }

        public DocumentPosition Position { get; }
        public object UserData { get; }
    }

    public class CustomMarkCollection
    {
        internal readonly List<CustomMark> Marks = new List<CustomMark>();

        public CustomMark Create(DocumentPosition position, object userData)
        {
            var mark = new CustomMark(position, userData);
            Marks.Add(mark);
            return mark;
        }

        public CustomMark GetByVisualInfo(CustomMarkVisualInfo visualInfo) => visualInfo.Mark;
    }

    public class CharacterProperties
    {
        readonly Document document;

        internal CharacterProperties(Document document)
        {
            this.document = document;
        }

        public Color? ForeColor
        {
            get { return document.Control.ForeColor; }
            set { if (value.HasValue) document.Control.ForeColor = value.Value; }
        }
    }

    public class Document : SubDocument
    {
        internal Document(RichEditControl control)
        {
            Control = control;
            Paragraphs = new ParagraphCollection(this);
            DefaultCharacterProperties = new CharacterProperties(this);
        }

        internal RichEditControl Control { get; }
        public ParagraphCollection Paragraphs { get; }
        public CustomMarkCollection CustomMarks { get; } = new CustomMarkCollection();
        public CharacterProperties DefaultCharacterProperties { get; }
        public DocumentRange Range => new TextRange(this, 0, Control.TextLength);

        public DocumentPosition CaretPosition
        {
            get { return new DocumentPosition(Control.SelectionStart); }
            set { Control.SelectionStart = value.ToInt(); Control.SelectionLength = 0; }
        }

        public DocumentRange AppendText(string text)
        {
            int start = Control.TextLength;
            Control.AppendText(text);
            return new TextRange(this, start, Control.TextLength - start);
        }

        public DocumentRange CreateRange(int start, int length) => new TextRange(this, start, length);

        /// <summary>The selected text as a range; setting it selects the range.</summary>
        public DocumentRange Selection
        {
            get { return new TextRange(this, Control.SelectionStart, Control.SelectionLength); }
            set { Control.Select(value.Start.ToInt(), value.Length); }
        }

        /// <summary>The pictures in the text; the plain text box keeps none apart from the text.</summary>
        public DocumentImageCollection Images { get; } = new DocumentImageCollection();

        /// <summary>Removes the text of the range.</summary>
        public void Delete(DocumentRange range)
        {
            bool readOnly = Control.ReadOnly;
            Control.ReadOnly = false;
            Control.Select(range.Start.ToInt(), range.Length);
            Control.SelectedText = string.Empty;
            Control.ReadOnly = readOnly;
        }
    }

    public class DocumentImage
    {
        public DocumentRange Range { get; internal set; }
    }

    public class ReadOnlyDocumentImageCollection : List<DocumentImage>
    {
    }

    public class DocumentImageCollection
    {
        /// <summary>The pictures within the range: none in the plain text box.</summary>
        public ReadOnlyDocumentImageCollection Get(DocumentRange range) => new ReadOnlyDocumentImageCollection();
    }

    /// <summary>Where a custom mark stands on screen: a caret-sized box at its position.</summary>
    public class CustomMarkVisualInfo
    {
        internal CustomMarkVisualInfo(CustomMark mark, Rectangle bounds)
        {
            Mark = mark;
            Bounds = bounds;
        }

        internal CustomMark Mark { get; }
        public object UserData => Mark.UserData;
        public Rectangle Bounds { get; }
    }
}
