/*
 * Validates cell edits in this view's initial SDO grid. Value_Validate finds the edited row from
 * the sending element and fills a missing Max or Min from the row's data type through
 * DataTypeMaxMin. It then parses the entry and both bounds to long, using TransFormToInt for the
 * bounds, and passes them to ValidateService.CheckValueRange. The two GridColumn_Validate handlers
 * instead check that an entry, with or without a 16# prefix, is hex digits that fit the selected
 * item's SDO length. Failures are reported by setting IsValid, ErrorType and ErrorContent on the
 * event.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.ViewModels.CANopen;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// InitSDOView.xaml 的互動邏輯
    /// </summary>
    public partial class InitSDOView : UserControl
    {
        public readonly string UnsignedDecimalRegex = @"\d+";
        /// <summary>
        /// Anchored at both ends, so the whole string must be hex digits, and the "+" makes an
        /// empty string fail.
        /// </summary>
        public readonly string HexRegex = @"^([A-Fa-f0-9]+)$";

        public InitSDOView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// byteNum is a size in bytes: 1, 2, 4 or 8 select the matching unsigned maximum, and any
        /// other size leaves the result false. The text is compared as a double, so "300" with
        /// byteNum 1 fails because 300 is above 255.
        /// </summary>
        public bool IsValidDecimal(string input, int byteNum)
        {
            var result = false;
            var regex = new Regex(UnsignedDecimalRegex, RegexOptions.IgnoreCase);
            if (regex.IsMatch(input))
            {
                switch (byteNum)
                {
                    case sizeof(byte):
                        result = Convert.ToDouble(input) >= 0 && Convert.ToDouble(input) <= Byte.MaxValue;
                        break;
                    case sizeof(UInt16):
                        result = Convert.ToDouble(input) >= 0 && Convert.ToDouble(input) <= UInt16.MaxValue;
                        break;
                    case sizeof(UInt32):
                        result = Convert.ToDouble(input) >= 0 && Convert.ToDouble(input) <= UInt32.MaxValue;
                        break;
                    case sizeof(UInt64):
                        result = Convert.ToDouble(input) >= 0 && Convert.ToDouble(input) <= UInt64.MaxValue;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Text passes only when it is hex digits with at most two digits per byte; with byteNum 2,
        /// "FFFF" passes and "1FFFF" fails.
        /// </summary>
        public bool IsValidHexadecimal(string input, int byteNum)
        {
            var regex = new Regex(HexRegex, RegexOptions.IgnoreCase);
            var result = regex.IsMatch(input) && !(input.Count() > byteNum * 2);
            return result;
        }

        private void Value_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                // Nothing is checked until the grid and its view exist.
                if (this.initSDOTableGrid != null && this.initSDOTableGrid.View != null)
                {
                    // The row is located from the visual element that raised the event; when that
                    // row object is not an SDOItem, the cast gives null and the value is left
                    // unchecked.
                    var rowHandle = this.initSDOTableGrid.View.GetRowHandleByTreeElement(sender as System.Windows.DependencyObject);
                    SDOItem row = this.initSDOTableGrid.GetRow(rowHandle) as SDOItem;

                    if (e != null && row != null)
                    {
                        if (e.Value != null)
                        {
                            // If either bound is missing, both are replaced from the data type, so
                            // a row with only Max set gets type limits for both. Types without
                            // limits in DataTypeMaxMin get empty strings, which TransFormToInt
                            // later turns into 0.
                            if (row.Max == null || row.Max == string.Empty || row.Min == null || row.Min == string.Empty)
                            {
                                var tuple = DataTypeMaxMin(row.DataType);
                                row.Max = tuple.Item1;
                                row.Min = tuple.Item2;
                            }

                            string value = e.Value.ToString();
                            long intvalue = 0;
                            long intvalueMax = 0;
                            long intvalueMin = 0;
                            // This checks for the 16# prefix with a case-sensitive match.
                            // long.Parse throws on bad hex digits, and the catch below marks the
                            // cell invalid and shows a message box.
                            if (value.StartsWith("16#"))
                            {
                                // Stripping 16# leaves only digits for long.Parse, so 16#1F
                                // becomes 1F and parses to 31. Sixteen hex digits with the top bit
                                // set parse as a negative long, so 16#FFFFFFFFFFFFFFFF gives -1.
                                value = value.Remove(0, 3);
                                intvalue = long.Parse(value, System.Globalization.NumberStyles.HexNumber);
                            }
                            else if(!long.TryParse(value, out intvalue) || (value == string.Empty))
                            {
                                // Any unprefixed text that is not a decimal long, such as "12a" or
                                // a number beyond the long range, gets the cannot-be-empty
                                // message, and the range check is skipped.
                                e.IsValid = false;
                                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                                e.ErrorContent = UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                                return;
                            }

                            // Bounds may be written in decimal or as 0x-prefixed hex;
                            // TransFormToInt reads either form.
                            if (!long.TryParse(TransFormToInt(row.Max).ToString(), out intvalueMax))
                            {
                                intvalueMax = 0;
                            }

                            if (!long.TryParse(TransFormToInt(row.Min).ToString(), out intvalueMin))
                            {
                                intvalueMin = 0;
                            }
                            //整数輸入範圍檢查
                            string error = ValidateService.CheckValueRange(intvalue, intvalueMax, intvalueMin);
                            // The range error is applied only when the event does not already
                            // carry a Critical error, so an existing message is not overwritten.
                            if (string.IsNullOrEmpty(error) == false && e.ErrorType != DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical)
                            {
                                e.IsValid = false;
                                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                                e.ErrorContent = error;
                            }
                        }

                    }
                }
            }
            catch (Exception exception)
            {
                // e is tested again because the exception can be thrown before the earlier null
                // check on e. The cell is marked invalid, and the same message is also shown in a
                // message box.
                if (e != null)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = exception.Message;
                }
                MessageBoxService.Show("Initial SDO Exception :  ", exception.Message);
            }
        }

        /// <summary>
        /// Empty input passes. Otherwise the text, after removing any 16# prefix, must be hex
        /// digits within SDO.Length / 8 bytes.
        /// </summary>
        public void GridColumn_Validate_1(object sender, GridCellValidationEventArgs e)
        {
            var model = DataContext as InitSDOViewModel;
            if (e.Value == null || e.Value.ToString() == string.Empty) return;
            // Integer division gives the byte count. A length of 16 allows 2 bytes, or 4 hex
            // digits, while a length of 12 allows only 1 byte, or 2 digits. Lengths below 8 give 0
            // bytes, so any non-empty text fails.
            var byteOfNum = model.SelectedInitSDOItem.SDO.Length;
            if (e.Value.ToString().Count() >= 3 && e.Value.ToString().Substring(0, 3) == "16#")
            {
                if (!IsValidHexadecimal(e.Value.ToString().Remove(0, 3), Convert.ToInt16(byteOfNum) / 8))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = "輸入不合法";
                    e.Handled = true;
                }
            }
            else
            {
                // Text without the prefix is still read as hex, so "99" passes as two hex digits
                // rather than as a decimal number.
                if (!IsValidHexadecimal(e.Value.ToString(), Convert.ToInt16(byteOfNum) / 8))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = "輸入不合法";
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Maps a data type name to its (max, min) as decimal strings, and Boolean gets 1 and 0.
        /// The grouped types, and any unlisted or null name, leave both strings empty.
        /// </summary>
        Tuple<string, string> DataTypeMaxMin(string value)
        {
            string max = "";
            string min = "";
            switch (value)
            {
                case "Int8":
                    max = SByte.MaxValue.ToString();
                    min = SByte.MinValue.ToString();
                    break;
                case "Int16":
                    max = Int16.MaxValue.ToString();
                    min = Int16.MinValue.ToString();
                    break;
                case "Int32":
                    max = Int32.MaxValue.ToString();
                    min = Int32.MinValue.ToString();
                    break;
                case "Int64":
                    max = Int64.MaxValue.ToString();
                    min = Int64.MinValue.ToString();
                    break;
                case "UInt8":
                    max = Byte.MaxValue.ToString();
                    min = Byte.MinValue.ToString();
                    break;
                case "UInt16":
                    max = UInt16.MaxValue.ToString();
                    min = UInt16.MinValue.ToString();
                    break;
                case "UInt32":
                    max = UInt32.MaxValue.ToString();
                    min = UInt32.MinValue.ToString();
                    break;
                case "UInt64":
                    max = UInt64.MaxValue.ToString();
                    min = UInt64.MinValue.ToString();
                    break;
                case "Real64":
                case "Real32":
                case "Visible String":
                case "Octet String":
                case "Unicode string":
                case "Time of Day":
                case "Time Difference":
                case "Domain":
                case "Int24":
                case "Int40":
                case "Int48":
                case "Int56":
                case "Uint24":
                case "Uint48":
                case "Uint56":
                case "18":
                    break;
                case "Boolean":
                    max = "1";
                    min = "0";
                   break;

            }
            return Tuple.Create(max, min);
        }
        /// <summary>
        /// A "0x" prefix, with a lower-case x only, means hex; otherwise the text is read as
        /// decimal. For example "0x7F" gives 127 and "-128" gives -128. Text that fits neither
        /// form, including an empty string, gives 0, and bad digits after 0x make long.Parse throw
        /// into the caller's catch.
        /// </summary>
        long TransFormToInt(string defaultValue)
        {
                if (defaultValue.StartsWith("0x"))
                {
                    defaultValue = defaultValue.Remove(0, 2);
                    return   long.Parse(defaultValue, System.Globalization.NumberStyles.HexNumber);
                }
                else
                {
                    long value;
                    if (long.TryParse(defaultValue, out value))
                    {
                    return value;
                    }
                    else
                    {
                    // A decimal above long.MaxValue, such as the UInt64 maximum, is capped at long.MaxValue.
                    ulong bigValue;
                    return ulong.TryParse(defaultValue, out bigValue) ? long.MaxValue : 0;
                    }
                }
        }

        /// <summary>
        /// Applies the same hex length check as GridColumn_Validate_1, and also returns early when
        /// no item is selected.
        /// </summary>
        private void GridColumn_Validate(object sender, GridCellValidationEventArgs e)
        {
            var model = DataContext as InitSDOViewModel;
            var item = model.SelectedInitSDOItem;
            if (item == null || e.Value == null || e.Value.ToString() == string.Empty) return;
            var byteOfNum = item.SDO.Length;
            if (e.Value.ToString().Count() >= 3 && e.Value.ToString().Substring(0, 3) == "16#")
            {
                if (!IsValidHexadecimal(e.Value.ToString().Remove(0, 3), Convert.ToInt16(byteOfNum) / 8))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = "輸入不合法";
                    e.Handled = true;
                }
            }
            else
            {
                if (!IsValidHexadecimal(e.Value.ToString(), Convert.ToInt16(byteOfNum) / 8))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = "輸入不合法";
                    e.Handled = true;
                }
            }
        }
    }
}
