/*
 * Backs the dialog shown when program data is inconsistent. It follows the same flow as the
 * device-not-compiled dialog: a radio choice is held in RadioEnum and is reported through
 * Confirmed or dismissed through Cancel. It differs in its question text and in showing the
 * opposite option.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Function;
using System;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Plc.Function.Programming
{
    public class InconsistentProgramDataViewModel : ViewModelBase
    {
        public event EventHandler Cancel;
        public Action<DeviceNotCompileEnum> Confirmed;
        ICommand confirmCommand;
        ICommand cancelCommand;

        public InconsistentProgramDataViewModel()
        {
            // UnDefine means no choice has been made yet, which keeps ConfirmCommand disabled.
            RadioEnum = DeviceNotCompileEnum.UnDefine;
        }

        public string Question { get => UIFrameworkManager.LanguageManager.GetString("BOP_INCONSISTENT_PROGRAM_DATA"); }

        /// <summary>
        /// Here the compile-and-download option is always hidden and only the download option is
        /// shown.
        /// </summary>
        public Visibility IsCompileAndDownloadVisible { get => Visibility.Collapsed; }
        public Visibility IsDownloadVisible { get => Visibility.Visible; }
        public DeviceNotCompileEnum RadioEnum { get => GetProperty(() => RadioEnum); set => SetProperty(() => RadioEnum, value); }
        public ICommand ConfirmCommand
        {
            get
            {
                // The command is cached on first read, and its can-execute delegate checks
                // RadioEnum again each time it is queried.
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
            // Escape always cancels, Return confirms only once a choice has been made, and all
            // other keys are ignored.
            switch (e.Key)
            {
                case Key.Escape:
                    OnCancel();
                    break;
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
