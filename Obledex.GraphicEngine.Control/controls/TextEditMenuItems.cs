using System;
using System.Windows.Forms;

namespace Obledex.GraphicEngine.Control.controls.CustomTextEditMenuItem
{
    /// <summary>
    /// A context-menu command on a text editor (a text box, or the text of a drop-down), enabled
    /// while the editor allows it.
    /// </summary>
    public abstract class TextEditMenuItem : ToolStripMenuItem
    {
        protected TextEditMenuItem(System.Windows.Forms.Control textEdit, string caption)
            : base(caption)
        {
            Editor = textEdit;
        }

        protected System.Windows.Forms.Control Editor { get; }

        protected bool ReadOnly => Editor is TextBoxBase box ? box.ReadOnly : !Editor.Enabled;

        protected string SelectedText
        {
            get { return Editor is TextBoxBase box ? box.SelectedText : (Editor as ComboBox)?.SelectedText ?? string.Empty; }
            set
            {
                if (Editor is TextBoxBase box) box.SelectedText = value;
                else if (Editor is ComboBox combo) combo.SelectedText = value;
            }
        }

        protected abstract bool CanExecute { get; }

        protected abstract void Execute();

        /// <summary>The state is read again each time the menu opens.</summary>
        protected override void OnOwnerChanged(EventArgs e)
        {
            base.OnOwnerChanged(e);
            if (Owner is ContextMenuStrip menu)
            {
                menu.Opening += (s, args) => Enabled = CanExecute;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (CanExecute)
            {
                Execute();
            }
        }
    }

    public class TextEditMenuItem_Cut : TextEditMenuItem
    {
        public TextEditMenuItem_Cut(System.Windows.Forms.Control textEdit, string caption) : base(textEdit, caption) { }

        protected override bool CanExecute => !ReadOnly && SelectedText.Length > 0;

        protected override void Execute()
        {
            Clipboard.SetText(SelectedText);
            SelectedText = string.Empty;
        }
    }

    public class TextEditMenuItem_Copy : TextEditMenuItem
    {
        public TextEditMenuItem_Copy(System.Windows.Forms.Control textEdit, string caption) : base(textEdit, caption) { }

        protected override bool CanExecute => SelectedText.Length > 0;

        protected override void Execute() => Clipboard.SetText(SelectedText);
    }

    public class TextEditMenuItem_Paste : TextEditMenuItem
    {
        public TextEditMenuItem_Paste(System.Windows.Forms.Control textEdit, string caption) : base(textEdit, caption) { }

        protected override bool CanExecute => !ReadOnly && Clipboard.ContainsText();

        protected override void Execute() => SelectedText = Clipboard.GetText();
    }
}
