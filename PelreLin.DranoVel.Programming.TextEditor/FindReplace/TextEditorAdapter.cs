using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.TextEditor.FindReplace
{
    /// <summary>IEditor over the text editor control; replacements go through its document (undoable).</summary>
    public class TextEditorAdapter : IEditor
    {
        private readonly ICSharpCode.AvalonEdit.TextEditor editor;

        public TextEditorAdapter(ICSharpCode.AvalonEdit.TextEditor editor)
        {
            this.editor = editor;
        }

        public string Text => editor.Text;
        public string SelectedText => editor.SelectedText;
        public int SelectionStart => editor.SelectionStart;
        public int SelectionLength => editor.SelectionLength;

        public void Select(int start, int length)
        {
            editor.Select(start, length);
        }

        public void Replace(int start, int length, string ReplaceWith)
        {
            editor.Document.Replace(start, length, ReplaceWith);
        }

        public void BeginChange()
        {
            editor.BeginChange();
        }

        public void EndChange()
        {
            editor.EndChange();
        }

        public object GetOrignalControl()
        {
            return editor;
        }
    }

    /// <summary>IEditor over a plain text box.</summary>
    public class TextBoxAdapter : IEditor
    {
        private readonly TextBox textBox;

        public TextBoxAdapter(TextBox textBox)
        {
            this.textBox = textBox;
        }

        public string Text => textBox.Text;
        public string SelectedText => textBox.SelectedText;
        public int SelectionStart => textBox.SelectionStart;
        public int SelectionLength => textBox.SelectionLength;

        public void Select(int start, int length)
        {
            textBox.Focus();
            textBox.Select(start, length);
        }

        public void Replace(int start, int length, string ReplaceWith)
        {
            textBox.Text = textBox.Text.Substring(0, start) + ReplaceWith + textBox.Text.Substring(start + length);
        }

        public void BeginChange()
        {
            textBox.BeginChange();
        }

        public void EndChange()
        {
            textBox.EndChange();
        }

        public object GetOrignalControl()
        {
            return textBox;
        }
    }
}
