/*
 * Backs a dialog that asks what to do with a device whose program is not compiled. The view binds
 * a radio choice to RadioEnum, and the owner receives the result through the Confirmed callback or
 * learns of dismissal through the Cancel event. Confirm stays disabled until a choice other than
 * UnDefine is made, and the keyboard handler follows the same rules as the two buttons.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Function;
using System;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Plc.Function.Programming
{
    public class DeviceNotCompileViewModel : ViewModelBase
    {
        public event EventHandler Cancel;
        public Action<DeviceNotCompileEnum> Confirmed;
        ICommand confirmCommand;
        ICommand cancelCommand;

        public DeviceNotCompileViewModel()
        {
            // Starting at UnDefine keeps ConfirmCommand disabled until the user picks an option.
            RadioEnum = DeviceNotCompileEnum.UnDefine;
        }

        public string Question { get => UIFrameworkManager.LanguageManager.GetString("BOP_DEVICE_IS_NOT_COMPILED"); }

        /// <summary>
        /// These values are fixed: this dialog always shows the compile-and-download option and
        /// hides the download-only one.
        /// </summary>
        public Visibility IsCompileAndDownloadVisible { get => Visibility.Visible; }
        public Visibility IsDownloadVisible { get => Visibility.Collapsed; }
        public DeviceNotCompileEnum RadioEnum { get => GetProperty(() => RadioEnum); set => SetProperty(() => RadioEnum, value); }
        public ICommand ConfirmCommand
        {
            get
            {
                // The command is created on first read and cached, so every binding gets the same
                // instance.
                return confirmCommand ?? (confirmCommand = DelegateCommandFactory.Create(() => OnConfirm(), () => CanConfirmExecute()));
            }
        }

        private bool CanConfirmExecute()
        {
            return (RadioEnum == DeviceNotCompileEnum.UnDefine) ? false : true;
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = DelegateCommandFactory.Create(() => OnCancel(), true));
            }
        }
        public void OnConfirm()
        {
            Confirmed?.Invoke(RadioEnum);
        }
        public void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }
        public void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    OnCancel();
                    break;
                // Return confirms only under the same rule as the button, so pressing Enter with
                // no selection does nothing.
                case Key.Return:
                    if (CanConfirmExecute())
                    {
                        OnConfirm();
                    }
                    break;
            }
        }
    }
}
