using DevExpress.XtraEditors;
using SolsaVel.Common.Utility;
using System;
using System.Windows.Forms;

namespace PelreLin.Component.Common.UI.ViewModel
{
    /// <summary>
    /// Base of the view models bound to a slider: its position (EditValue) and what runs after it
    /// changed.
    /// </summary>
    public abstract class VM_GraphicTrackBar : PropertyObservable, IDisposable
    {
        /// <summary>
        /// Called after a new value was taken.
        /// </summary>
        public Action DoAfterEditValueSetted;

        public abstract int EditValue { get; set; }

        public void RefreshEditValue(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(EditValue));
        }

        public void BindingTrackBarControl(TrackBarControl trackBar)
        {
            trackBar?.DataBindings.Add("EditValue", this, nameof(EditValue), true, DataSourceUpdateMode.OnPropertyChanged);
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
