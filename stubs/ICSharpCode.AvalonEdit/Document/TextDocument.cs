// Stand-in for AvalonEdit: the document text, its lines, and replacement of a range.
using System;
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Document
{
    public class TextDocument
    {
        private string _text = string.Empty;
        private List<DocumentLine> _lines;

        public event EventHandler TextChanged;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? string.Empty;
                _lines = null;
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int TextLength => _text.Length;

        public int LineCount => Lines.Count;

        /// <summary>The line with the 1-based number.</summary>
        public DocumentLine GetLineByNumber(int number)
        {
            if (number < 1 || number > Lines.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(number), number, "Value must be between 1 and " + Lines.Count);
            }
            return Lines[number - 1];
        }

        public void Insert(int offset, string text)
        {
            Replace(offset, 0, text);
        }

        public void Replace(int offset, int length, string text)
        {
            Text = _text.Substring(0, offset) + text + _text.Substring(offset + length);
        }

        /// <summary>Lines end at "\r\n", "\n" or "\r"; an empty text has one empty line.</summary>
        private List<DocumentLine> Lines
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
                            if (_text[i] == '\r' && i + 1 < _text.Length && _text[i + 1] == '\n')
                            {
                                i++;
                            }
                            _lines.Add(new DocumentLine(start));
                            start = i + 1;
                        }
                    }
                    _lines.Add(new DocumentLine(start));
                }
                return _lines;
            }
        }
    }
}
