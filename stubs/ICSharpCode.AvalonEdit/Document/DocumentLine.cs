// Stand-in for AvalonEdit: one line of a TextDocument (without its line break), with the product fork's bookmark flag.
namespace ICSharpCode.AvalonEdit.Document
{
    public class DocumentLine : ISegment
    {
        internal DocumentLine(int offset)
        {
            Offset = offset;
        }

        internal DocumentLine(int offset, int length, int delimiterLength, int lineNumber)
        {
            Offset = offset;
            Length = length;
            DelimiterLength = delimiterLength;
            LineNumber = lineNumber;
        }

        public int Offset { get; }

        /// <summary>The length without the line break.</summary>
        public int Length { get; }

        public int EndOffset => Offset + Length;

        public int DelimiterLength { get; }

        public int TotalLength => Length + DelimiterLength;

        /// <summary>1-based.</summary>
        public int LineNumber { get; }

        /// <summary>Set when the document is changed and this line object is no longer one of its lines.</summary>
        public bool IsDeleted { get; internal set; }

        /// <summary>Product fork: the line carries a bookmark (set by the text view's ToggleBookmark).</summary>
        public bool IsBookmark { get; set; }

        /// <summary>Product fork: the line number the bookmark was set on (kept while lines move).</summary>
        public int BookmarkLineNumber { get; set; }

        /// <summary>Product fork: the debugger stands on this line.</summary>
        public bool IsDebugRunHere { get; set; }

        /// <summary>Product fork: the debugger stands inside a call made from this line.</summary>
        public bool IsDebugRunInside { get; set; }

        public DocumentLine PreviousLine { get; internal set; }

        public DocumentLine NextLine { get; internal set; }
    }
}
