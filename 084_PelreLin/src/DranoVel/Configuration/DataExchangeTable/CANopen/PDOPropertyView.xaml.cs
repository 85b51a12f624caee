/*
 * Code-behind for a PDO property panel whose only logic is validating a numeric text field against
 * the range 0 to 65535.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;
using PelreLin.DranoVel.UIFramework.Helpers;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    /// <summary>
    /// PDOPropertyView.xaml 的互動邏輯
    /// </summary>
    public partial class PDOPropertyView : UserControl
    {
        public PDOPropertyView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Empty text is marked as a critical "Can't not be empty" error; the range check still
        /// runs, but its message is skipped once the error type is critical, so the empty message
        /// stays. For example, "70000" parses but fails the range, while "abc" is checked as -1.
        /// </summary>
        private void TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            string validationText = e.Value.ToString();
            double num;

            bool isNum = double.TryParse(validationText, out num);

            if (!isNum && validationText == string.Empty)
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = "Can't not be empty";
            }

            // Non-numeric text is checked as -1, so it fails the range check and shows the range.
            string rangeErrorMsg = ValidateService.CheckValueRange(isNum ? num : -1d, 65535d, 0d);

            if (!string.IsNullOrEmpty(rangeErrorMsg) && e.ErrorType != ErrorType.Critical)
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = rangeErrorMsg;
            }
        }
    }
}
