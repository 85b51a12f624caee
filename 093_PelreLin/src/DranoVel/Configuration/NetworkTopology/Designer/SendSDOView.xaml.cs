/*
 * Validates the fields of a form that sends a CANopen SDO request: node ID, object index, subindex
 * and the value to write. The handlers chain through DoValidate calls. Enabling the panel
 * re-checks the node ID, an accepted node ID enables the group and re-checks the index, and an
 * accepted index re-checks the subindex, so changing an earlier field re-runs the checks after it.
 * The view model taken from DataContext provides the data type, limits, enable flags and the
 * CheckSDOIndex lookup, and receives GroupIsEnable and Length. Helper methods test decimal and hex
 * text against a byte count.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// SendSDOView.xaml 的互動邏輯
    /// </summary>
    public partial class SendSDOView : UserControl
    {
        /// <summary>
        /// The two decimal patterns have no anchors, so IsMatch succeeds when any part of the text
        /// matches. Only HexRegex must match the whole text, with the digits A-F in either case.
        /// </summary>
        public readonly string SignedDecimalRegex = @"[+-]?\d+"; // +xxxxx or -xxxxx
        public readonly string UnsignedDecimalRegex = @"\d+";   // xxxxx
        public readonly string HexRegex = @"^([A-Fa-f0-9]+)$"; // xxxx

        public SendSDOView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// sdo value 更動時做的事
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // Checks the value to write. An empty value returns without an error. The limits come
            // from EDSManager.DataTypeMaxMin for the view model's DataType and its own Min and
            // Max, and the result is read as (max, min).
            SendSDOViewModel vm = this.DataContext as SendSDOViewModel;
            if (e == null || e.Value == null || e.Value.ToString() == string.Empty)
                return;

            string value = e.Value.ToString();
            long existMax = 0;
            long existMin = 0;
            long userInput = 0;
            string max = string.Empty;
            string min = string.Empty;
            Tuple<string, string> maxMinData = EDSManager.DataTypeMaxMin(vm.DataType, vm.Min, vm.Max);
            max = maxMinData.Item1;
            min = maxMinData.Item2;

            // Hex input uses the "16#" prefix, so "16#FF" gives 255. Here TryParse catches a bad
            // hex digit, which gets the same message as empty input.
            if (value.StartsWith("16#"))
            {
                value = value.Remove(0, 3);
                if (!long.TryParse(value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out userInput))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                    return;
                }
            }
            else if (!long.TryParse(value, out userInput) || value == string.Empty)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                return;
            }

            // A limit that does not parse as a long, such as empty text, falls back to 0.
            if (!long.TryParse(max, out existMax))
                existMax = 0;

            if (!long.TryParse(min, out existMin))
                existMin = 0;

            // A non-empty result marks the value as out of range, and the localized out-of-range
            // message is shown in place of the service's own text.
            string errMessage = ValidateService.CheckValueRange(userInput, existMax, existMin);

            if (!string.IsNullOrEmpty(errMessage))
            {
                // The error is set only when no critical error is already present, so an existing
                // one is not overwritten.
                if (e.ErrorType != DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE");
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Returns true when min &lt;= value &lt;= max, bounds included: ValidRange(10, 0, 10) is
        /// true and ValidRange(11, 0, 10) is false.
        /// </summary>
        private bool ValidRange(long value, long min, long max)
        {
            if (value < min || value > max)
                return false;
            return true;
        }

        /// <summary>
        /// Checks unsigned decimal text against the range of a byteNum-byte unsigned type,
        /// comparing as doubles. byteNum 1 allows 0 to 255, 2 allows up to 65535, 4 up to
        /// 4294967295 and 8 up to 18446744073709551615. Any other byte count, 3 included, returns
        /// false. So ("300", 1) is false and ("300", 2) is true.
        /// </summary>
        public bool IsValidDecimal(string input, int byteNum)
        {
            bool flag = false;
            Regex rg = new Regex(UnsignedDecimalRegex, RegexOptions.IgnoreCase);
            if (rg.IsMatch(input))
            {
                switch (byteNum)
                {
                    case 1:
                        flag = Convert.ToDouble(input) >= 0 && Convert.ToDouble(input) <= 255;
                        break;
                    case 2:
                        flag = Convert.ToDouble(input) >= 0 && Convert.ToDouble(input) <= 65535;
                        break;
                    case 4:
                        flag = Convert.ToDouble(input) >= 0 && Convert.ToDouble(input) <= 4294967295;
                        break;
                    case 8:
                        flag = Convert.ToDouble(input) >= 0 && Convert.ToDouble(input) <= 18446744073709551615;
                        break;
                    case 3:
                        break;
                    default:
                        break;
                }
            }
            return flag;
        }


        /// <summary>
        /// Accepts text made only of hex digits, with at most two characters per byte: with byteNum
        /// 2, "1A2B" passes and "1A2B3" fails. Empty text fails, and the pattern allows no "0x" or
        /// "16#" prefix.
        /// </summary>
        public bool IsValidHexadecimal(string input, int byteNum)
        {
            bool flag;
            Regex rg = new Regex(HexRegex, RegexOptions.IgnoreCase);
            flag = rg.IsMatch(input);
            if (!flag)
            {
                return flag;
            }
            if (input.Count() > byteNum * 2)
                return false;

            return flag;
        }

        private void TextEdit_Validate_1(object sender, ValidationEventArgs e)
        {
            // Validates the node ID and does nothing while FunctionEnable is off. Otherwise the ID
            // must parse as a uint and match the NodeId of a slave in CANopenSlaveList.
            // GroupIsEnable is set to false on each failure and to true on success.
            SendSDOViewModel vm = this.DataContext as SendSDOViewModel;
            if (vm == null || !vm.FunctionEnable)
                return;

            if (e.Value == null || e.Value.ToString() == string.Empty)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                e.Handled = true;
                vm.GroupIsEnable = false;
                return;
            }

            if (vm.CANopenConfigInfoModel.CANopenSlaveList.Count != 0)
            {
                // Text that does not parse as an unsigned number gives the same validation error
                // as a node ID with no matching slave.
                uint nodeId;
                if (!uint.TryParse(e.Value.ToString(), out nodeId) || !vm.CANopenConfigInfoModel.CANopenSlaveList.Where(x => x.NodeId == nodeId).Any())
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_SDO_NO_RESPONSE_STATION");
                    e.Handled = true;
                    vm.GroupIsEnable = false;
                    return;
                }

                vm.GroupIsEnable = true;
                // After a node ID is accepted, the index field is validated again, and
                // Index_Validate goes on to the subindex.
                Index.DoValidate();
            }
            else
            {
                // With no slaves configured, every node ID is rejected with the no-response
                // message.
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_SDO_NO_RESPONSE_STATION");
                e.Handled = true;
                vm.GroupIsEnable = false;
            }
        }

        private void StackPanel_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When the panel becomes enabled, the node ID is validated again, which starts the
            // chain through Index and SubIndex.
            if (NodeIDTextEdit != null && (bool)e.NewValue == true)
            {
                NodeIDTextEdit.DoValidate();
            }
        }


        private void Index_Validate(object sender, ValidationEventArgs e)
        {
            // Validates the index. An empty index gets only a Warning, while an index that
            // CheckSDOIndex rejects gets a Critical error; both cases clear vm.Length.
            SendSDOViewModel vm = this.DataContext as SendSDOViewModel;
            if (vm == null)
                return;
            if (!vm.FunctionEnable)
                return;

            if (e.Value == null || e.Value.ToString() == string.Empty)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                e.Handled = true;
                vm.Length = string.Empty;
                return;
            }

            if (!vm.CheckSDOIndex(e.Value.ToString(), null))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_SDO_INDEX_ERROR");
                e.Handled = true;
                vm.Length = string.Empty;
                return;
            }



            // The subindex is checked together with the index, so it is validated again once the
            // index passes.
            SubIndex.DoValidate();
        }

        private void SubIndex_Validate_2(object sender, ValidationEventArgs e)
        {
            // Skipped while the subindex is disabled. The pair is checked with vm.Index, the index
            // stored in the view model, rather than the text in the Index editor.
            SendSDOViewModel vm = this.DataContext as SendSDOViewModel;
            if (vm == null)
                return;
            if (!vm.SubIndexEnable || !vm.FunctionEnable)
                return;

            if (e.Value == null || e.Value.ToString() == string.Empty)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                e.Handled = true;
                vm.Length = string.Empty;
                return;
            }


            if (!vm.CheckSDOIndex(vm.Index, e.Value.ToString()))
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_SDO_SUBINDEX_ERROR");
                e.Handled = true;
                vm.Length = string.Empty;
                return;
            }
        }
    }
}
