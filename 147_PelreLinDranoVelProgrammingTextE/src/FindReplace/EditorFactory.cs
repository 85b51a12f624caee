/*
 * Wraps a supported WPF editing control in its matching adapter and recovers that adapter from an
 * untyped object, so find and replace code can hold editors as object and use them through
 * IEditor.
 */
using ICSharpCode.AvalonEdit;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.TextEditor.FindReplace
{
    public class EditorFactory
    {
        /// <summary>
        /// Unsupported controls and null give null, not an exception.
        /// </summary>
        public static object Create(object value)
        {
            if (value is ICSharpCode.AvalonEdit.TextEditor)
                return new TextEditorAdapter(value as ICSharpCode.AvalonEdit.TextEditor);
            if (value is System.Windows.Controls.TextBox)
                return new TextBoxAdapter(value as System.Windows.Controls.TextBox);
            if (value is System.Windows.Controls.RichTextBox)
                return new RichTextBoxAdapter(value as System.Windows.Controls.RichTextBox);
            return null;
        }

        /// <summary>
        /// Only the three adapter types are recognised; anything else, including null, returns
        /// null.
        /// </summary>
        public static IEditor UnBoxing(object value)
        {
            if (value is TextEditorAdapter)
                return value as TextEditorAdapter;
            if (value is TextBoxAdapter)
                return value as TextBoxAdapter;
            if (value is RichTextBoxAdapter)
                return value as RichTextBoxAdapter;
            return null;
        }
    }
}
