/*
 * Code-behind for a view bound to a BaseTypeViewModel. Its validation handler checks that a
 * string-length entry is an integer inside the view model's allowed range, then copies the result
 * into the view model's IsValid flag.
 */
namespace PelreLin.DranoVel.VariableTable
{
    using PelreLin.DranoVel.UIFramework;
    using DevExpress.Xpf.Editors;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// BaseTypeView.xaml 的交互逻辑
    /// </summary>
    public partial class BaseTypeView : UserControl
    {
        public BaseTypeView()
        {
            this.InitializeComponent();
        }

        public BaseTypeViewModel ViewModel
        {
            get { return this.DataContext as BaseTypeViewModel; }
        }

        private void BaseTypeStringSpinEdit_Validate(object sender, ValidationEventArgs e)
        {
            string value = e?.Value?.ToString();
            // A null value, or a DataContext that is not a BaseTypeViewModel, leaves both the
            // editor and the view model untouched.
            if (value == null || !(this.DataContext is BaseTypeViewModel viewModel))
            {
                return;
            }
            bool isValid = false;
            // An empty entry skips the range check, so the editor shows no error but IsValid is
            // still set to false. With bounds 1 and 255, an entry of 300 is an integer outside the
            // range, so it is marked as a critical error.
            if (!string.IsNullOrEmpty(value))
            {
                if (int.TryParse(value, out int val) && val >= viewModel.GetStringTypeLengthRange.LowerBound && val <= viewModel.GetStringTypeLengthRange.UpperBound)
                {
                    isValid = true;
                }
                if (!isValid)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_E_ST_TYPE_VALUE_OUT_RANGE_ERROR");
                    e.Handled = true;
                }
            }
            viewModel.IsValid = isValid;
        }
    }
}
