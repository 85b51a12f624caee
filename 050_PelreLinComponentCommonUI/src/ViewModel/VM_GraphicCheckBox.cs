using DevExpress.XtraEditors;
using SolsaVel.Common.Utility;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PelreLin.Component.Common.UI.ViewModel
{
    /// <summary>
    /// Base of the view models bound to a check editor: whether it is checked (and its opposite,
    /// UnChecked, for editors that show the inverse), and what runs after it changed.
    /// </summary>
    public abstract class VM_GraphicCheckBox : PropertyObservable, IDisposable
    {
        /// <summary>
        /// Called after a new value was taken.
        /// </summary>
        public Action DoAfterEditValueSetted;

        public abstract bool Checked { get; set; }

        public bool UnChecked
        {
            get { return !Checked; }
            set { Checked = !value; }
        }

        /// <summary>
        /// Handler for the changes of what the value is read from: the editor reads it again.
        /// </summary>
        public void RefreshEditValue(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(Checked));
            OnPropertyChanged(nameof(UnChecked));
        }

        public void BindingCheckBoxEditor(CheckEdit checkEdit)
        {
            checkEdit?.DataBindings.Add("EditValue", this, nameof(Checked), false, DataSourceUpdateMode.OnPropertyChanged);
        }

        protected virtual void DisposeEvent()
        {
        }

        public void Dispose()
        {
            DisposeEvent();
            DoAfterEditValueSetted = null;
        }
    }
}
