/*
 * Collects a count and reports the outcome through events. Confirm raises SetFloat with a new
 * FloatSetting carrying the current Count, and cancel raises Cancel. Each command is built on
 * first access and then reused.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Monitor.Model;

namespace PelreLin.DranoVel.Programming.Monitor.GUI
{
    public class SetFloatViewModel : ViewModelBase
    {
        protected ICommand confirmCommand;
        protected ICommand cancelCommand;

        public int Count
        {
            get { return GetProperty(() => Count); }
            set { SetProperty(() => Count, value); }
        }

        public event Action<FloatSetting> SetFloat = null;
        public event EventHandler Cancel = null;

        public ICommand ConfirmCommand
        {
            get
            {
                // Built on first read and kept in the field, so every later read returns the same
                // command instance.
                return confirmCommand ?? (confirmCommand =
                    DelegateCommandFactory.Create(OnConfirm, true));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand =
                    DelegateCommandFactory.Create(OnCancel, true));
            }
        }

        public SetFloatViewModel()
        {

        }

        protected void OnConfirm()
        {
            // Does nothing when no handler is attached. Each confirm sends a new FloatSetting, so
            // later changes to Count leave settings already sent unchanged.
            this.SetFloat?.Invoke(new FloatSetting { Count = this.Count });
        }

        /// <summary>
        /// Passes this view model as the sender, with empty event data.
        /// </summary>
        protected void OnCancel()
            => this.Cancel?.Invoke(this, new EventArgs());
    }
}
