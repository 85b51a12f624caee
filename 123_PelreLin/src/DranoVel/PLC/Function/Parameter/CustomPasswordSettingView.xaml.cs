/*
 * Code-behind for a dialog that edits an account and password pair taken from two consecutive
 * entries of a PLC parameter group. Each editor's Validate event checks the text length against
 * that parameter's minimum and maximum and checks the characters against an allowed-character
 * pattern. On failure it marks the editor invalid and disables the OK button; otherwise it enables
 * the button.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Helpers;
namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public partial class CustomPasswordSettingView : UserControl
    {
        /// <summary>
        /// Parameter at position idx of the group; its MinimumText and MaximumText bound the
        /// account text's length.
        /// </summary>
        private IParameterItem accountParam;
        private IParameterItem passwordParam;

        private readonly string pattern = "^[a-zA-Z0-9~`!@#$%^&*()-_=+{}[\\]|\\\\/:;'<>,.? ]+$";

        public CustomPasswordSettingView(string id, int idx, PlcParameterGroup parmeterGroup)
        {
            InitializeComponent();
            accountParam = parmeterGroup.Parameters[idx];
            // The bounds check keeps idx + 1 from indexing past the end of the Parameters array.
            if (parmeterGroup.Parameters.Length > idx + 1)
            {
                passwordParam = parmeterGroup.Parameters[idx + 1];
            }
        }

        private void txtEditACCustom_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // CheckTextValidation returns true for invalid text, so this branch is the failure
            // path. A null or empty value counts as valid and re-enables OK. Each editor sets
            // btnOK on its own, so the validation that ran last decides the button's state.
            if (!(e.Value is null) && CheckTextValidation(e.Value.ToString(), accountParam, out string result))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = result;
                btnOK.IsEnabled = false;
            }
            else
            { btnOK.IsEnabled = true; }
        }

        private void pwEditCustom_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // If no password parameter followed the account entry, passwordParam is null and the
            // entry is not checked.
            if (!(e.Value is null) && !(passwordParam is null) && CheckTextValidation(e.Value.ToString(), passwordParam, out string result))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = result;
                btnOK.IsEnabled = false;
            }
            else
            { btnOK.IsEnabled = true; }
        }

        private bool CheckTextValidation(string input, IParameterItem parameterItem, out string result)
        {
            if (string.IsNullOrEmpty(input))
            {
                result = string.Empty;
                return false;
            }
            // The length is range-checked, not the content: with MinimumText "4" and MaximumText
            // "16", a 3-character entry gets a non-empty message from CheckValueRange and is
            // rejected.
            double source = System.Convert.ToDouble(input.Length);
            double max = System.Convert.ToDouble(parameterItem.MaximumText);
            double min = System.Convert.ToDouble(parameterItem.MinimumText);
            result = ValidateService.CheckValueRange(source, max, min);
            bool regexResult = Regex.IsMatch(input, pattern);
            // The text is invalid if the range check produced a message or if any character falls
            // outside the pattern. When only the pattern fails, result is the empty range message,
            // so the error shows no text.
            return !string.IsNullOrEmpty(result) || !regexResult;
        }
    }
}
