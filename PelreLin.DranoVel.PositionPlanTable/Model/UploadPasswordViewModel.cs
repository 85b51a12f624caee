using System;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>
    /// Model of the prompt for the password of a locked position plan table: OK hands the typed
    /// password to SetPassword (each OK may try again), Cancel raises Cancel.
    /// </summary>
    public class UploadPasswordViewModel : ViewModelBase
    {
        private ICommand confirmCommand;

        private ICommand cancelCommand;

        public event Action<string> SetPassword;

        public event EventHandler Cancel;

        public string Password { get; set; } = string.Empty;

        public ICommand ConfirmCommand
        {
            get { return confirmCommand = confirmCommand ?? DelegateCommandFactory.Create(() => SetPassword?.Invoke(Password)); }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand = cancelCommand ?? DelegateCommandFactory.Create(() => Cancel?.Invoke(this, EventArgs.Empty)); }
        }
    }
}
