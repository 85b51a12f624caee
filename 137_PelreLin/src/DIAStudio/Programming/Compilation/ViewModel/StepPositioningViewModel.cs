#region using directive

using System;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.ComponentModel;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.UIFramework;

#endregion using directive

namespace PelreLin.DIAStudio.Programming.Compilation.ViewModel
{
    /// <summary>
    /// Step positioning view's viewmodel
    /// </summary>
    public class StepPositioningViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// cancel and ok click command
        /// </summary>
        private ICommand cancelClickCommand, okClickCommand;

        DeviceInfoObject deviceInfoObject;

        /// <summary>
        /// view's error message
        /// </summary>
        private string error = string.Empty;

        /// <summary>
        /// The starting value "0" passes Check, so OK is usable as soon as the dialog opens.
        /// </summary>
        private string step = "0";

        /// <summary>
        /// <see cref="StepPositioningViewModel" /> constructor
        /// </summary>
        public StepPositioningViewModel(DeviceInfoObject deviceInfoObject)
        {
            this.deviceInfoObject = deviceInfoObject;
        }

        /// <summary>
        /// ok click handler
        /// </summary>
        public event Action<int> OkClick;

        /// <summary>
        /// cancel click handler 
        /// </summary>
        public event EventHandler CancelClick;

        public string Step
        {
            get { return step; }
            set
            {
                step = value;
                RaisePropertyChanged(() => Step);
            }
        }

        /// <summary>
        /// ok-click command
        /// </summary>
        public ICommand OkClickCommand
        {
            get { return okClickCommand ?? (okClickCommand = DelegateCommandFactory.Create(OnOk, CanOk)); }
        }

        /// <summary>
        /// cancel-click command
        /// </summary>
        public ICommand CancelClickCommand
        {
            get { return cancelClickCommand ?? (cancelClickCommand = DelegateCommandFactory.Create(OnCancel, true)); }
        }

        /// <summary>
        /// view's error message
        /// </summary>
        public string Error
        {
            get { return error; }
        }

        /// <summary>
        /// the step is vaild or not
        /// </summary>
        public bool IsValid
        {
            get { return Check() == CheckResult.Pass.ToString(); }
        }

        /// <summary>
        /// the default name of view property calss IData Error ,but there is "this" word
        /// that will hurt some code structure
        /// </summary>
        /// <param name="columnName"> view's error message </param>
        /// <returns> view's error message </returns>
        public string this[string columnName]
        {
            get
            {
                // The error is reset on every call. Only "Step" is validated, and the Pass marker
                // is turned into an empty string so the binding shows no error.
                error = string.Empty;

                if (columnName == "Step")
                {
                    error = Check();
                    if (error == CheckResult.Pass.ToString())
                    {
                        error = string.Empty;
                    }
                }

                // IsValid is recomputed on every validation pass, so raising it here keeps
                // anything bound to it up to date.
                RaisePropertyChanged(() => IsValid); // IsValid need the revalue
                return error;
            }
        }

        /// <summary>
        /// check the text format
        /// </summary>
        /// <returns> message information </returns>
        private string Check()
        {
            // The checks run in this order: empty text, digit pattern, int parse, then range. The
            // result is either a localized message or CheckResult.Pass as text.
            if (string.IsNullOrEmpty(step))
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_StepPosition_NotValidStepNumber");
            }

            var numberRegex = new Regex("^" + NumericPattern.UnsignedDecimalRegex + "$");
            if (!numberRegex.Match(step).Success)
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_StepPosition_NotValidStepNumber");
            }
            else
            {
                int iStep;
                // Digits that match the pattern can still be too large for an int. These are
                // reported as exceeding the code size.
                if (!int.TryParse(step, out iStep))
                {
                    return UIFrameworkManager.LanguageManager.GetString("PRG_Compile_ExceedCodeSize");
                }

                // This is the byte offset of the step. Step 100 at 4 bytes per step gives 400.
                long goAddress = iStep * deviceInfoObject.HowManyByteOneStep;

                // An offset equal to ProgramSize is still accepted; only larger offsets fail.
                if (goAddress > deviceInfoObject.ProgramSize)
                {
                    return UIFrameworkManager.LanguageManager.GetString("PRG_Compile_ExceedCodeSize");
                }

                // A negative offset is rejected with the same message.
                if (goAddress < 0)
                {
                    return UIFrameworkManager.LanguageManager.GetString("PRG_Compile_ExceedCodeSize");
                }

                return CheckResult.Pass.ToString();
            }
        }

        /// <summary>
        /// on cancel click 
        /// </summary>
        private void OnCancel()
        {
            CancelClick?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// on ok click
        /// </summary>
        private void OnOk()
        {
            int iStep;
            if (!int.TryParse(step, out iStep))
            {
                // Text that cannot be parsed is passed on as int.MaxValue instead of throwing.
                iStep = int.MaxValue;
            }

            OkClick?.Invoke(iStep);
        }

        /// <summary>
        /// whether ok button can invoke or not
        /// </summary>
        /// <returns> whether ok button can invoke or not by step is vaild or not </returns>
        private bool CanOk()
        {
            return IsValid;
        }
    }
}
