using DevExpress.XtraEditors;
using PelreLin.Component.Common.Utils.Error;
using SolsaVel.Common.Utility;
using System;
using System.Windows.Forms;

namespace PelreLin.Component.Common.UI.ViewModel
{
    /// <summary>
    /// Base of the view models bound to a button: the caption it shows (Text), what a click runs
    /// (OnButtonClickEvt) and the errors found for what it edits (ErrorMgr).
    /// </summary>
    public abstract class VM_GraphicButton : PropertyObservable, IDisposable
    {
        protected readonly ErrorsManager errorMsg = new ErrorsManager();

        /// <summary>
        /// Runs when the bound button is clicked.
        /// </summary>
        public event Action OnButtonClickEvt;

        /// <summary>
        /// Checks of what the button edits; each adds its errors to ErrorMgr.
        /// </summary>
        public Action DoCheckError;

        public virtual string Text { get { return string.Empty; } }

        public ErrorsManager ErrorMgr
        {
            get { return errorMsg; }
        }

        /// <summary>
        /// Handler for the changes of what the caption is made from: the button reads it again.
        /// </summary>
        public void RefreshEditValue(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RefreshEditValueImp();
        }

        protected virtual void RefreshEditValueImp()
        {
            OnPropertyChanged(nameof(Text));
        }

        public void BindingButtonEdit(SimpleButton button)
        {
            if (button == null) return;
            button.DataBindings.Add("Text", this, nameof(Text), false, DataSourceUpdateMode.Never);
            button.Click += (sender, e) => OnButtonClickEvt?.Invoke();
        }

        protected virtual void DisposeEvent()
        {
        }

        public void Dispose()
        {
            DisposeEvent();
        }
    }
}
