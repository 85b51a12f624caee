// Stand-in for AvalonEdit (product fork): the bookmark set or removed through a text view.
using System;

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>Product fork: what SetBookmarkEvent did.</summary>
    public enum BookmarkOperation
    {
        Add,
        Remove,
    }

    /// <summary>Product fork: a bookmark set or removed on a line (null: the caret line).</summary>
    public class SetBookmarkEventArgs : EventArgs
    {
        public SetBookmarkEventArgs(int? lineNumber, BookmarkOperation operation)
        {
            LineNumber = lineNumber;
            Operation = operation;
        }

        public int? LineNumber { get; }

        public BookmarkOperation Operation { get; }
    }
}
