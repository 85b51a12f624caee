// Stand-in for AvalonEdit: the text editor control, shown as a WPF TextBox that edits its TextDocument.
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ICSharpCode.AvalonEdit
{
    public partial class TextEditor : TextBox
    {
        private TextDocument _document;
        private bool _syncing;

        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            Document = new TextDocument();
            TextArea = new TextArea(this);
            TextArea.LeftMargins.Add(new BookmarkMargin { TextView = TextArea.TextView });
        }

        public TextArea TextArea { get; }

        public TextEditorOptions Options { get; set; } = new TextEditorOptions();

        /// <summary>The colours of the language the text is in; the stand-in shows plain text.</summary>
        public IHighlightingDefinition SyntaxHighlighting { get; set; }

        public bool ShowLineNumbers { get; set; }

        /// <summary>Whether the number of the line being executed is highlighted.</summary>
        public bool EnableHighlightLineNumber { get; set; }

        public TextDocument Document
        {
            get { return _document; }
            set
            {
                if (_document != null)
                {
                    _document.TextChanged -= Document_TextChanged;
                }
                _document = value;
                _document.TextChanged += Document_TextChanged;
                Document_TextChanged(_document, System.EventArgs.Empty);
            }
        }

        public new string Text
        {
            get { return _document.Text; }
            set { _document.Text = value; }
        }

        public new void Clear()
        {
            _document.Text = string.Empty;
        }

        private void Document_TextChanged(object sender, System.EventArgs e)
        {
            _syncing = true;
            base.Text = _document.Text;
            _syncing = false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (!_syncing)
            {
                _document.Text = base.Text;
            }
        }
    }
}
