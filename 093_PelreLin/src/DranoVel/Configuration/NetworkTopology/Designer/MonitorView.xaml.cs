/*
 * Validates values typed into the SDO monitor grid against the range of each row's data type, and
 * passes checkbox and selection changes on to the tree list. TextEdit_Validate finds the SDOItem
 * of the edited row and fills in its missing Max and Min from DataTypeMaxMin. It then parses the
 * input as decimal, or as hex after a "16#" prefix, turns the stored limits into numbers through
 * TransFormToInt, and hands all three to ValidateService.CheckValueRange. An exception anywhere in
 * that path becomes a critical validation error and a message box.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.ViewModels.CANopen;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using DevExpress.Xpf.Grid;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using DevExpress.XtraEditors.DXErrorProvider;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// MonitorView.xaml 的互動邏輯
    /// </summary>
    public partial class MonitorView : UserControl
    {
        public MonitorView()
        {
            InitializeComponent();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Checking this CheckBox checks every node of treeListView, and CheckBox_Unchecked
            // below unchecks them all.
            treeListView.CheckAllNodes();
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            treeListView.UncheckAllNodes();
        }

        /// <summary>
        /// Runs for each edited value cell; when the grid, the row item or the value is missing, it
        /// returns without setting any error on e.
        /// </summary>
        private void TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            try
            {
                if (MonitorGrid != null && MonitorGrid.View != null)
                {
                    // sender is the editor inside the row, so its tree element gives the row
                    // handle, and GetRow turns that into the bound SDOItem; a row of another type
                    // gives null and skips the checks.
                    int rowHandle = MonitorGrid.View.GetRowHandleByTreeElement(sender as DependencyObject);
                    SDOItem item = MonitorGrid.GetRow(rowHandle) as SDOItem;

                    if (e != null && item != null && e.Value != null)
                    {
                        string value = e.Value.ToString();
                        long existMax = 0;
                        long existMin = 0;
                        long userInput = 0;

                        // When either limit is missing, both are replaced from the data type and
                        // written back into the item, so later edits of the same row reuse them. A
                        // type that DataTypeMaxMin gives no range for returns two empty strings,
                        // which TransFormToInt then turns into 0 and 0.
                        if (string.IsNullOrEmpty(item.Max) || string.IsNullOrEmpty(item.Min))
                        {

                            Tuple<string, string> maxMinData = DataTypeMaxMin(item.DataType);
                            item.Max = maxMinData.Item1;
                            item.Min = maxMinData.Item2;

                        }
                        // User hex input uses the "16#" prefix, so "16#1F" gives 31. long.Parse
                        // throws on a bad digit or an empty remainder, and the catch below reports
                        // that as a critical error.
                        if (value.StartsWith("16#"))
                        {
                            value = value.Remove(0, 3);
                            userInput = long.Parse(value, NumberStyles.HexNumber);
                        }
                        else if (!long.TryParse(value, out userInput) || value == string.Empty)
                        {
                            // Decimal text that is not a number or does not fit a long is rejected
                            // with the cannot-be-empty message.
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                            return;
                        }

                        // Stored limits may be decimal or carry a "0x" hex prefix, which is not
                        // the prefix used for user input; TransFormToInt reads either form, so
                        // "0x7F" becomes 127.
                        if (!long.TryParse(TransFormToInt(item.Max).ToString(), out existMax))
                            existMax = 0;

                        if (!long.TryParse(TransFormToInt(item.Min).ToString(), out existMin))
                            existMin = 0;

                        // A non-empty result is taken as the error text and is shown in the editor
                        // as it is.
                        string errMessage = ValidateService.CheckValueRange(userInput, existMax, existMin);

                        if (!string.IsNullOrEmpty(errMessage))
                        {
                            // The error is set only when e does not already hold a critical error,
                            // so an earlier critical message is kept.
                            if (e.ErrorType != DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical)
                            {
                                e.IsValid = false;
                                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                                e.ErrorContent = errMessage;
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {//try catch 還是要加，不然會造成執行上的錯誤，不會回傳Exception訊息，實際錯誤無法叫出
                if (e != null)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = ex.Message;
                }
                MessageBoxService.Show(@"Initial SDO Exception :  ", ex.Message);
            }
        }

        /// <summary>
        /// Turns a stored limit string into a long. A "0x" prefix means hex, so "0xFF" gives 255.
        /// Otherwise the text is read as decimal, and text that is not a number at all, including
        /// an empty string, gives 0.
        /// </summary>
        private long TransFormToInt(string defaultValue)
        {
            long result = 0;

            if (defaultValue.StartsWith(@"0x"))
            {
                defaultValue = defaultValue.Remove(0, 2);
                // A bad hex digit throws here, while the decimal path returns 0.
                result = long.Parse(defaultValue, NumberStyles.HexNumber);
            }
            else
            {
                if (long.TryParse(defaultValue, out result))
                {
                    return result;
                }
                else
                {
                    // A decimal above long.MaxValue, such as the UInt64 maximum, is capped at long.MaxValue.
                    ulong bigValue;
                    return ulong.TryParse(defaultValue, out bigValue) ? long.MaxValue : 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a data type name to its decimal max and min as strings, returned as (max, min).
        /// Names must match exactly, case included: "Uint16" gives ("65535", "0") and "Boolean"
        /// gives ("1", "0"). Any other name, and each listed type with an empty case such as
        /// "Real32" or "Int24", gives two empty strings.
        /// </summary>
        private Tuple<string, string> DataTypeMaxMin(string value)
        {
            string max = "";
            string min = "";

            switch (value)
            {
                case "Int8":
                    max = Convert.ToSByte(sbyte.MaxValue).ToString();
                    min = Convert.ToSByte(sbyte.MinValue).ToString();
                    break;

                case "Int16":
                    max = Convert.ToInt16(short.MaxValue).ToString();
                    min = Convert.ToInt16(short.MinValue).ToString();
                    break;

                case "Int32":
                    max = Convert.ToInt32(int.MaxValue).ToString();
                    min = Convert.ToInt32(int.MinValue).ToString();
                    break;

                case "Uint8":
                    max = Convert.ToByte(Byte.MaxValue).ToString();
                    min = Convert.ToByte(Byte.MinValue).ToString();
                    break;

                case "Uint16":
                    max = Convert.ToUInt16(UInt16.MaxValue).ToString();
                    min = Convert.ToUInt16(UInt16.MinValue).ToString();
                    break;

                case "Uint32":
                    max = Convert.ToUInt32(UInt32.MaxValue).ToString();
                    min = Convert.ToUInt32(UInt32.MinValue).ToString();
                    break;

                case "Real32":

                    break;

                case "Visible String":

                    break;

                case "Octet String":

                    break;

                case "Unicode string":

                    break;

                case "Time of Day":

                    break;

                case "Time Difference":

                    break;

                case "18":
                    break;

                case "Domain":

                    break;

                case "Int24":

                    break;

                case "Real64":

                    break;

                case "Int40":

                    break;

                case "Int48":

                    break;

                case "Int56":

                    break;

                case "Int64":
                    max = Convert.ToInt64(Int64.MaxValue).ToString();
                    min = Convert.ToInt64(Int64.MinValue).ToString();
                    break;

                case "Uint24":
                    break;

                case "Uint48":

                    break;

                case "Uint56":

                    break;

                case "Uint64":
                    // UInt64.MaxValue is larger than long.MaxValue; TransFormToInt caps it at
                    // long.MaxValue.
                    max = Convert.ToUInt64(UInt64.MaxValue).ToString();
                    min = Convert.ToUInt64(UInt64.MinValue).ToString();
                    break;

                case "Boolean":
                    max = "1";
                    min = "0";
                    break;
            }
            return Tuple.Create<string, string>(max, min);
        }

        private void MonitorGrid_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            // Brings the row selected in MonitorGrid into view in the tree list. A null
            // treeListView skips the call.
            treeListView?.ScrollIntoView(e?.NewItem);
        }
    }
}
