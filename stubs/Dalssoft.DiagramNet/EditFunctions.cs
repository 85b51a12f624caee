// Stand-in for the Diagram.NET (Dalssoft.DiagramNet) WinForms diagram library: the edit commands of the designer's in-place editors.
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Dalssoft.DiagramNet
{
    /// <summary>Edit commands an in-place editor carries out on its own text while it has the focus.</summary>
    public interface IEditFunction
    {
        bool CanUndo { get; }

        bool CanRedo { get; }

        void Undo();

        void Redo();

        void Cut();

        void Copy();

        void Paste();

        void Delete();

        void SelectAll();
    }

    /// <summary>Text-box editing shared by the text editors (a text box keeps one level of undo; undoing again takes it back).</summary>
    internal static class TextBoxEdit
    {
        public static void Delete(TextBoxBase box)
        {
            if (box.SelectionLength > 0)
                box.SelectedText = string.Empty;
        }
    }

    /// <summary>Editor of a monitored value: the one kind of edit besides names a read-only chart allows.</summary>
    public class EditValueAction : TextEdit, IEditFunction
    {
        private bool _undone;

        public bool CanRedo => _undone;

        bool IEditFunction.CanUndo => CanUndo;

        void IEditFunction.Undo()
        {
            Undo();
            _undone = true;
        }

        public void Redo()
        {
            Undo();
            _undone = false;
        }

        public void Delete() => TextBoxEdit.Delete(this);
    }

    /// <summary>Editor of a comment's text.</summary>
    public class EditTextAction : MemoEdit, IEditFunction
    {
        private bool _undone;

        public bool CanRedo => _undone;

        bool IEditFunction.CanUndo => CanUndo;

        void IEditFunction.Undo()
        {
            Undo();
            _undone = true;
        }

        public void Redo()
        {
            Undo();
            _undone = false;
        }

        public void Delete() => TextBoxEdit.Delete(this);
    }

    /// <summary>Drop-down editor of a name or expression, which a read-only chart still lets the user type.</summary>
    public class EditBothAction : ComboBoxEdit, IEditFunction
    {
        private string _before;
        private string _after;

        public bool CanUndo => _before != null && _before != Text;

        public bool CanRedo => _after != null && _after != Text;

        protected override void OnEnter(System.EventArgs e)
        {
            base.OnEnter(e);
            _before = Text;
            _after = null;
        }

        public void Undo()
        {
            if (!CanUndo) return;
            _after = Text;
            Text = _before;
        }

        public void Redo()
        {
            if (!CanRedo) return;
            Text = _after;
            _after = null;
        }

        public void Cut()
        {
            Copy();
            Delete();
        }

        public void Copy()
        {
            if (SelectionLength > 0)
                Clipboard.SetText(SelectedText);
        }

        public void Paste()
        {
            if (Clipboard.ContainsText())
                SelectedText = Clipboard.GetText();
        }

        public void Delete()
        {
            if (SelectionLength > 0)
                SelectedText = string.Empty;
        }

        public new void SelectAll() => base.SelectAll();
    }
}
