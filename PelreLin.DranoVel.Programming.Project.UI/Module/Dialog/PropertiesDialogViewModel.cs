using System;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.UI.Module
{
    /// <summary>
    /// Model of a properties dialog: it edits a copy of an object's name and comment, and writes
    /// them back on confirm. Enter confirms, Escape cancels.
    /// </summary>
    public abstract class PropertiesDialogViewModel : ViewModelBase
    {
        public event EventHandler Confirmed;
        public event EventHandler Cancel;
        public event EventHandler Apply;

        public string Name { get; set; }

        public string Comment { get; set; }

        /// <summary>Name typed in the dialog is refused when it is empty.</summary>
        public virtual bool CanConfirm() => !string.IsNullOrWhiteSpace(Name);

        /// <summary>Writes the edited values to the object.</summary>
        protected abstract void Save();

        public ICommand ConfirmCommand => DelegateCommandFactory.Create(OnConfirm, CanConfirm);

        public ICommand ApplyCommand => DelegateCommandFactory.Create(OnApply, CanConfirm);

        public ICommand CancelCommand => DelegateCommandFactory.Create(OnCancel);

        public void OnConfirm()
        {
            Save();
            Confirmed?.Invoke(this, EventArgs.Empty);
        }

        public void OnApply()
        {
            Save();
            Apply?.Invoke(this, EventArgs.Empty);
        }

        public void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                OnCancel();
            else if (e.Key == Key.Return && CanConfirm())
                OnConfirm();
        }
    }
}
