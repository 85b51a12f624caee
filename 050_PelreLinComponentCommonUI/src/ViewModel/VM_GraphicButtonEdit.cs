using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace PelreLin.Component.Common.UI.ViewModel
{
    /// <summary>
    /// Base of the view models bound to a button editor: a text editor whose button runs
    /// ButtonEdit_ButtonClick.
    /// </summary>
    public abstract class VM_GraphicButtonEdit : VM_GraphicTextEditor
    {
        public abstract void ButtonEdit_ButtonClick(object sender, ButtonPressedEventArgs e);

        public virtual void BindingButtonEdit(ButtonEdit buttonEdit, bool isNumberOnly)
        {
            if (buttonEdit == null) return;
            BindingTextEditor(buttonEdit, isNumberOnly);
            buttonEdit.ButtonClick += ButtonEdit_ButtonClick;
        }
    }
}
