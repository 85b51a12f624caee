/*
 * Checks values typed into the Add SDO list dialog against the byte width of the selected entry,
 * and confirms the dialog on a row double-click. TextEdit_Validate reads Length in bits from the
 * view model and divides it by 8. It then hands the text to IsValidHexadecimal when it starts with
 * "16#", or to IsValidDecimal otherwise. A failed check marks the value as a critical error with a
 * localized out-of-range message.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.ViewModels.CANopen;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Grid;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.Views.CANopen
{
    /// <summary>
    /// AddSDOListView.xaml 的交互逻辑
    /// </summary>
    public partial class AddSDOListView : UserControl
    {
        /// <summary>
        /// The decimal pattern accepts digits only, so signs, spaces and decimal points fail. The
        /// hex pattern expects bare hex digits with the "16#" prefix already removed.
        /// </summary>
        public readonly string UnsignedDecimalRegex = @"^\d+$";
        public readonly string HexRegex = "^([A-Fa-f0-9]+)$";
        public AddSDOListView()
        {
            InitializeComponent();
            BtnOK.Focus();
            BtnOK.IsDefault = true;
        }

        #region
        private void TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            AddSDOListViewModel tempAddSDOListViewModel = this.DataContext as AddSDOListViewModel;
            // Validation is skipped entirely, leaving any value accepted, when there is no value,
            // no view model, no selected row data, or a Length that is null or "0".
            if (e.Value == null || tempAddSDOListViewModel == null || tempAddSDOListViewModel.SelectedRow?.Data == null 
                || tempAddSDOListViewModel.Length == null || tempAddSDOListViewModel.Length == "0")
            {
                return;
            }
            // An empty string is rejected with the cannot-be-empty message rather than the range
            // message.
            if (e.Value.ToString() == string.Empty)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                e.Handled = true;
                return;
            }
            // With Length "16" the width is 2 bytes, so "16#FFFF" passes and "16#10000" fails with
            // five digits.
            if (e.Value.ToString().Count() >= 3 && e.Value.ToString().Substring(0, 3) == "16#")
            {
                if (!IsValidHexadecimal(e.Value.ToString().Remove(0, 3), Convert.ToInt16(tempAddSDOListViewModel.Length) / 8))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE");
                    e.Handled = true;
                }
            }
            else
            {
                // With Length "8" the width is 1 byte, so "255" passes and "256" or "-1" fail.
                if (!IsValidDecimal(e.Value.ToString(), Convert.ToInt16(tempAddSDOListViewModel.Length) / 8))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE");
                    e.Handled = true;
                }
            }
        }

        // 验证数是否符合无符号十进制数
        public bool IsValidDecimal(string input, int byteNum)
        {
            bool flag = false;
            // 创建一个Regex  
            Regex r = new Regex(UnsignedDecimalRegex, RegexOptions.IgnoreCase);
            if (r.IsMatch(input))
            {
                // Only widths of 1, 2, 4 and 8 bytes can pass; Length "24" gives 3 bytes and
                // always fails. Integer division means Length "12" is treated as 1 byte.
                switch (byteNum)
                {
                    case 1:
                        flag = Convert.ToDouble(input) >= 0 && Convert.ToDouble(input) <= 255;
                        break;
                    case 2:
                        flag = Convert.ToDouble(input) >= 0 && Convert.ToDouble(input) <= 65535;
                        break;
                    case 3:
                        break;
                    case 4:
                        flag = Convert.ToDouble(input) >= 0 && Convert.ToDouble(input) <= 4294967295;
                        break;
                    case 8:
                        flag = Convert.ToDouble(input) >= 0 && Convert.ToDouble(input) <= 18446744073709551615;
                        break;
                    default:
                        break;
                }
            }
            return flag;
        }

        // 验证数是否符合十六进制数
        public bool IsValidHexadecimal(string input, int byteNum)
        {
            // 创建一个Regex  
            Regex r = new Regex(HexRegex, RegexOptions.IgnoreCase);
            // Counts digits, not value, so leading zeros count: for 1 byte, "00FF" fails with four
            // digits although its value fits.
            return r.IsMatch(input) && input.Count() <= byteNum * 2;
        }
        #endregion

        /// <summary>
        /// A double-click on a row confirms the dialog through the view model's ConfirmExecute.
        /// </summary>
        private void treeListView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            (this.DataContext as AddSDOListViewModel).ConfirmExecute();
        }
    }
}
