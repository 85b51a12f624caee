using DevExpress.XtraEditors;
using SolsaVel.Common.Utility;
using System;
using System.Windows.Forms;

namespace PelreLin.Component.Common.UI.ViewModel
{
    /// <summary>
    /// View model bound to a check editor: whether it is checked, and what runs after it changed.
    /// </summary>
    public class VM_GraphicCheckBoxEx : PropertyObservable, IDisposable
    {
        private bool _Checked;

        /// <summary>
        /// Called after a new value was taken.
        /// </summary>
        public Action DoAfterEditValueSetted;

        public bool Checked
        {
            get { return _Checked; }
            set
            {
                if (_Checked == value) return;
                _Checked = value;
                OnPropertyChanged(nameof(Checked));
                DoAfterEditValueSetted?.Invoke();
            }
        }

        public void BindingCheckBoxEditor(CheckEdit checkEdit)
        {
            checkEdit?.DataBindings.Add("EditValue", this, nameof(Checked), false, DataSourceUpdateMode.OnPropertyChanged);
        }

        public void Dispose()
        {
            DoAfterEditValueSetted = null;
        }
    }
}
