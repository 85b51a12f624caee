using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace PelreLin.Component.Common.UI.ViewModel
{
    /// <summary>
    /// Base of the view models bound to a number editor with up and down buttons, within
    /// Minimum and Maximum.
    /// </summary>
    public abstract class VM_GraphicSpinEdit : VM_GraphicTextEditor
    {
        public virtual void BindingSpinEdit(SpinEdit spinEdit, bool isEnable)
        {
            if (spinEdit == null) return;
            if (decimal.TryParse(Minimum, out decimal min)) spinEdit.Properties.MinValue = min;
            if (decimal.TryParse(Maximum, out decimal max)) spinEdit.Properties.MaxValue = max;
            spinEdit.DataBindings.Add("EditValue", this, nameof(EditValue), true, DataSourceUpdateMode.OnPropertyChanged);
        }
    }
}
