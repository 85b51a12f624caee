// Stand-in for AvalonEdit: the document text, its lines, replacement of a range, change events, update groups and undo.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ICSharpCode.AvalonEdit.Document
{
    public class TextDocument : INotifyPropertyChanged
    {
        private string _text = string.Empty;
        private List<DocumentLine> _lines;
        private int updateNesting;
        private bool changedInUpdate;

        public TextDocument()
        {
            UndoStack = new UndoStack(this);
        }

        public TextDocument(string initialText)
            : this()
        {
            _text = initialText ?? string.Empty;
        }

        public event EventHandler TextChanged;

        /// <summary>Raised before a change, with the offset, removed and inserted text.</summary>
        public event EventHandler<DocumentChangeEventArgs> Changing;

        /// <summary>Raised after a change.</summary>
        public event EventHandler<DocumentChangeEventArgs> Changed;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Product fork: an entry of the completion list was inserted by a double click (the fork's list raises it).</summary>
        public event Action CompletionList_MouseDoubleClickInsertionRequested;

        public UndoStack UndoStack { get; }

        /// <summary>The document's services; holds itself as IServiceContainer, so services can be added.</summary>
        public IServiceProvider ServiceProvider { get; set; } = new System.ComponentModel.Design.ServiceContainer();

        /// <summary>Product fork: the characters that end a word for GetTextbyTwowardUntilStopChar.</summary>
        public char[] SplitCharacters { get; set; }

        public string Text
        {
            get { return _text; }
            set
            {
                Replace(0, _text.Length, value ?? string.Empty);
                UndoStack.ClearAll();
            }
        }

        public int TextLength => _text.Length;

        public int LineCount => LineList.Count;

        public IList<DocumentLine> Lines => new ReadOnlyCollection<DocumentLine>(LineList);

        public bool IsInUpdate => updateNesting > 0;

        public DocumentLine GetLineByNumber(int number)
        {
            if (number < 1 || number > LineList.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(number), number, "Value must be between 1 and " + LineList.Count);
            }
            return LineList[number - 1];
        }

        public DocumentLine GetLineByOffset(int offset)
        {
            if (offset < 0 || offset > _text.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(offset), offset, "0 <= offset <= " + _text.Length);
            }
            foreach (DocumentLine line in LineList)
            {
                if (offset <= line.EndOffset)
                {
                    return line;
                }
            }
            return LineList[LineList.Count - 1];
        }

        /// <summary>The offset of a 1-based line and column (column 0 and 1 are both the line start).</summary>
        public int GetOffset(int line, int column)
        {
            DocumentLine documentLine = GetLineByNumber(line);
            if (column <= 0)
            {
                return documentLine.Offset;
            }
            return documentLine.Offset + Math.Min(column - 1, documentLine.Length);
        }

        public int GetOffset(TextLocation location)
        {
            return GetOffset(location.Line, location.Column);
        }

        public TextLocation GetLocation(int offset)
        {
            DocumentLine line = GetLineByOffset(offset);
            return new TextLocation(line.LineNumber, offset - line.Offset + 1);
        }

        public string GetText(int offset, int length)
        {
            return _text.Substring(offset, length);
        }

        /// <summary>Product fork: the text of a 1-based line, without its line break.</summary>
        public string GetText(int lineNumber)
        {
            return GetText(GetLineByNumber(lineNumber));
        }

        public string GetText(ISegment segment)
        {
            return GetText(segment.Offset, segment.Length);
        }

        public char GetCharAt(int offset)
        {
            return _text[offset];
        }

        /// <summary>
        /// Product fork: the word around offset, bounded by SplitCharacters (see
        /// GetTextbyTwowardUntilStopChar(int, out int, out int, char[])).
        /// </summary>
        public string GetTextbyTwowardUntilStopChar(int offset)
        {
            return GetTextbyTwowardUntilStopChar(offset, out int start, out int length, SplitCharacters);
        }

        public string GetTextbyTwowardUntilStopChar(int offset, char[] splitCharacters)
        {
            return GetTextbyTwowardUntilStopChar(offset, out int start, out int length, splitCharacters);
        }

        public string GetTextbyTwowardUntilStopChar(int offset, out int startOffset, out int length)
        {
            return GetTextbyTwowardUntilStopChar(offset, out startOffset, out length, SplitCharacters);
        }

        /// <summary>
        /// The text on offset's line around offset, up to (not including) the nearest split
        /// character or line end on each side; the caret may stand just after the word.
        /// </summary>
        public string GetTextbyTwowardUntilStopChar(int offset, out int startOffset, out int length, char[] splitCharacters)
        {
            startOffset = offset;
            length = 0;
            if (offset < 0 || offset > _text.Length)
            {
                return string.Empty;
            }
            DocumentLine line = GetLineByOffset(offset);
            Func<char, bool> isStop = c => splitCharacters != null ? Array.IndexOf(splitCharacters, c) >= 0 : char.IsWhiteSpace(c);
            int start = offset;
            while (start > line.Offset && !isStop(_text[start - 1]))
            {
                start--;
            }
            int end = offset;
            while (end < line.EndOffset && !isStop(_text[end]))
            {
                end++;
            }
            startOffset = start;
            length = end - start;
            return _text.Substring(start, length);
        }

        public void Insert(int offset, string text)
        {
            Replace(offset, 0, text);
        }

        public void Remove(int offset, int length)
        {
            Replace(offset, length, string.Empty);
        }

        public void Replace(int offset, int length, string text)
        {
            Replace(offset, length, text, true);
        }

        internal void Replace(int offset, int length, string text, bool recordUndo)
        {
            if (offset < 0 || length < 0 || offset + length > _text.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(offset), offset, "The range is not in the document.");
            }
            text = text ?? string.Empty;
            var args = new DocumentChangeEventArgs(offset, _text.Substring(offset, length), text);
            Changing?.Invoke(this, args);
            if (recordUndo)
            {
                UndoStack.Push(args);
            }
            _text = _text.Substring(0, offset) + text + _text.Substring(offset + length);
            if (_lines != null)
            {
                foreach (DocumentLine line in _lines)
                {
                    line.IsDeleted = true;
                }
            }
            _lines = null;
            Changed?.Invoke(this, args);
            if (updateNesting > 0)
            {
                changedInUpdate = true;
            }
            else
            {
                RaiseTextChanged();
            }
        }

        /// <summary>Groups the changes up to EndUpdate into one undo step and one TextChanged.</summary>
        public void BeginUpdate()
        {
            if (updateNesting++ == 0)
            {
                UndoStack.StartUndoGroup();
            }
        }

        public void EndUpdate()
        {
            if (updateNesting == 0)
            {
                throw new InvalidOperationException("EndUpdate without BeginUpdate.");
            }
            if (--updateNesting == 0)
            {
                UndoStack.EndUndoGroup();
                if (changedInUpdate)
                {
                    changedInUpdate = false;
                    RaiseTextChanged();
                }
            }
        }

        private void RaiseTextChanged()
        {
            TextChanged?.Invoke(this, EventArgs.Empty);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Text)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TextLength)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LineCount)));
        }

        private List<DocumentLine> LineList
        {
            get
            {
                if (_lines == null)
                {
                    _lines = new List<DocumentLine>();
                    int start = 0;
                    for (int i = 0; i < _text.Length; i++)
                    {
                        if (_text[i] == '\r' || _text[i] == '\n')
                        {
                            int delimiter = 1;
                            if (_text[i] == '\r' && i + 1 < _text.Length && _text[i + 1] == '\n')
                            {
                                delimiter = 2;
                            }
                            _lines.Add(new DocumentLine(start, i - start, delimiter, _lines.Count + 1));
                            i += delimiter - 1;
                            start = i + 1;
                        }
                    }
                    _lines.Add(new DocumentLine(start, _text.Length - start, 0, _lines.Count + 1));
                    for (int i = 0; i < _lines.Count; i++)
                    {
                        _lines[i].PreviousLine = i > 0 ? _lines[i - 1] : null;
                        _lines[i].NextLine = i + 1 < _lines.Count ? _lines[i + 1] : null;
                    }
                }
                return _lines;
            }
        }
    }

    /// <summary>A range of a document.</summary>
    public interface ISegment
    {
        int Offset { get; }

        int Length { get; }

        int EndOffset { get; }
    }

    /// <summary>A 1-based line and column.</summary>
    public struct TextLocation
    {
        /// <summary>The location (0,0), before any line.</summary>
        public static readonly TextLocation Empty = new TextLocation(0, 0);

        public TextLocation(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; }

        public int Column { get; }

        public override string ToString()
        {
            return "(Line " + Line + " Col " + Column + ")";
        }
    }

    /// <summary>One change of a document: at Offset, RemovedText was replaced by InsertedText.</summary>
    public class DocumentChangeEventArgs : EventArgs
    {
        public DocumentChangeEventArgs(int offset, string removedText, string insertedText)
        {
            Offset = offset;
            RemovedText = removedText ?? string.Empty;
            InsertedText = insertedText ?? string.Empty;
        }

        public int Offset { get; }

        public string RemovedText { get; }

        public string InsertedText { get; }

        public int RemovalLength => RemovedText.Length;

        public int InsertionLength => InsertedText.Length;
    }

    /// <summary>The undo and redo history of a document; a group undoes as one step.</summary>
    public class UndoStack
    {
        private readonly TextDocument document;
        private readonly List<List<DocumentChangeEventArgs>> undo = new List<List<DocumentChangeEventArgs>>();
        private readonly List<List<DocumentChangeEventArgs>> redo = new List<List<DocumentChangeEventArgs>>();
        private List<DocumentChangeEventArgs> openGroup;
        private int groupDepth;
        private bool continueLast;

        internal UndoStack(TextDocument document)
        {
            this.document = document;
        }

        public bool CanUndo => undo.Count > 0;

        public bool CanRedo => redo.Count > 0;

        public void StartUndoGroup()
        {
            if (groupDepth++ == 0)
            {
                openGroup = null;
                continueLast = false;
            }
        }

        /// <summary>Starts a group that joins the last undo step.</summary>
        public void StartContinuedUndoGroup(object groupDescriptor)
        {
            if (groupDepth++ == 0)
            {
                openGroup = null;
                continueLast = undo.Count > 0;
            }
        }

        public void EndUndoGroup()
        {
            if (groupDepth == 0)
            {
                throw new InvalidOperationException("There are no open undo groups.");
            }
            if (--groupDepth == 0)
            {
                openGroup = null;
                continueLast = false;
            }
        }

        internal void Push(DocumentChangeEventArgs change)
        {
            redo.Clear();
            if (groupDepth > 0)
            {
                if (openGroup == null)
                {
                    if (continueLast)
                    {
                        openGroup = undo[undo.Count - 1];
                    }
                    else
                    {
                        openGroup = new List<DocumentChangeEventArgs>();
                        undo.Add(openGroup);
                    }
                }
                openGroup.Add(change);
            }
            else
            {
                undo.Add(new List<DocumentChangeEventArgs> { change });
            }
        }

        public bool Undo()
        {
            if (!CanUndo)
            {
                return false;
            }
            var group = undo[undo.Count - 1];
            undo.RemoveAt(undo.Count - 1);
            for (int i = group.Count - 1; i >= 0; i--)
            {
                var change = group[i];
                document.Replace(change.Offset, change.InsertionLength, change.RemovedText, false);
            }
            redo.Add(group);
            return true;
        }

        public bool Redo()
        {
            if (!CanRedo)
            {
                return false;
            }
            var group = redo[redo.Count - 1];
            redo.RemoveAt(redo.Count - 1);
            foreach (var change in group)
            {
                document.Replace(change.Offset, change.RemovalLength, change.InsertedText, false);
            }
            undo.Add(group);
            return true;
        }

        public void ClearAll()
        {
            undo.Clear();
            redo.Clear();
        }
    }
}
