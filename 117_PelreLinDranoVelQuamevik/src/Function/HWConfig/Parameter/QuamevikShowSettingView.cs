/*
 * Code-behind for a settings view that validates its editors and keeps the bound view model's
 * IsAnyInvalid flag current. Text editors are checked against the minimum and maximum of the
 * parameter item they map to: by text length for string-like fields, or by numeric value in
 * decimal or hex. Combo boxes pass only when their value is one of their own items. Every validate
 * handler first clears the editor's entry in a shared set and adds it back on failure, so the flag
 * reflects all editors together. Choosing a device name refills and resets the device-number and
 * bit-number lists.
 */
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
    /// <summary>
    /// QuamevikShowSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class QuamevikShowSettingView : UserControl
    {
        // The editors whose last validation failed; the form is valid only while none is left.
        private readonly HashSet<object> invalidEditors = new HashSet<object>();

        public QuamevikShowSettingView()
        {
            InitializeComponent();
        }

        #region [Events]

        /// <summary>
        /// Gives up without touching validation state when no view model of the expected type is
        /// bound.
        /// </summary>
        private void TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            QuamevikShowSettingViewModel vm = this.DataContext as QuamevikShowSettingViewModel;

            if (vm == null)
                return;

            // This editor counts as valid again until its check below fails; the shared flag stays
            // set while any other editor is still invalid.
            SetInvalid(vm, sender, false);

            IParameterItem paraItem = null;

            // The editor's name picks which of the view model's three parameters it edits; the
            // checks run in order, so if a name matches more than one pattern, the last match
            // wins.
            FrameworkElement textEdit = sender as DevExpress.Xpf.Editors.TextEditBase as FrameworkElement;

            if (((DevExpress.Xpf.Editors.TextEditBase)sender).Name.Contains("txtEdit1st"))
            {
                paraItem = vm.Param1st;
            }

            if (textEdit.Name.Contains("txtEdit2nd"))
            {
                paraItem = vm.Param2nd;
            }

            if (textEdit.Name.Contains("txtEdit3rd"))
            {
                paraItem = vm.Param3rd;
            }

            // A null value, or an editor whose name matches none of the patterns, skips every
            // check and so stays valid.
            if (e != null && paraItem != null && e.Value != null)
            {
                string max = paraItem.MaximumText;
                string min = paraItem.MinimumText;
                string value = e.Value.ToString();

                if (paraItem.FieldType == Product.DescriptionFile.FieldType.StringName
                    || paraItem.FieldType == Product.DescriptionFile.FieldType.HexName
                    || paraItem.FieldType == Product.DescriptionFile.FieldType.Texts
                    || paraItem.FieldType == Product.DescriptionFile.FieldType.BCD
                    || paraItem.FieldType == Product.DescriptionFile.FieldType.ASCII
                    || paraItem.FieldType == Product.DescriptionFile.FieldType.HexASCII)
                {
                    // String-like fields limit the text length rather than the value, so "ABCD" is
                    // checked as 4.0 against the numeric limit texts.
                    double valueLength = Convert.ToDouble(value.Length);
                    // As in the numeric branch below, a limit text that does not convert to a
                    // number marks the input invalid with the generic message.
                    try
                    {
                        double maxValue = Convert.ToDouble(max);
                        double minValue = Convert.ToDouble(min);

                        // A null or empty message from the range check means the value passed.
                        string message = ValidateService.CheckValueRange(valueLength, maxValue, minValue);

                        if (!string.IsNullOrEmpty(message))
                        {
                            SetInvalid(vm, sender, true);
                            e.IsValid = false;
                            e.ErrorType = ErrorType.Critical;
                            e.ErrorContent = message;
                        }
                    }
                    catch (Exception)
                    {
                        SetInvalid(vm, sender, true);
                        e.IsValid = false;
                        e.ErrorType = ErrorType.Critical;
                        e.ErrorContent = "The input value is invalid, please check it.";
                    }
                }
                else if (paraItem.FieldType == Product.DescriptionFile.FieldType.FileLocation
                        || paraItem.FieldType == Product.DescriptionFile.FieldType.ZipFile
                        || paraItem.FieldType == Product.DescriptionFile.FieldType.MachineMotionProject
                        || paraItem.FieldType == Product.DescriptionFile.FieldType.ipvalue
                        || paraItem.FieldType == Product.DescriptionFile.FieldType.ipmask
                        || paraItem.FieldType == Product.DescriptionFile.FieldType.epcuurl
                        || paraItem.FieldType == Product.DescriptionFile.FieldType.ipgateway)
                {
                }
                else
                {
                    try
                    {
                          // Input with no 'X' in either case is read as decimal. With an 'X', the
                          // first two characters are dropped and the rest is parsed as hex.
                          if (value.ToUpper().IndexOf('X') < 0)
                        {
                            double valueDec;
                            // Empty input counts as 0.0, so an empty box passes whenever 0 lies
                            // within the limits.
                            if(value == string.Empty)
                            {
                                valueDec = 0.0;
                            }
                            else
                            {
                                valueDec = Convert.ToDouble(value);
                            }
                            double maxDec = Convert.ToDouble(max);
                            double minDec = Convert.ToDouble(min);

                            string message = ValidateService.CheckValueRange(valueDec, maxDec, minDec);
                            if (!string.IsNullOrEmpty(message))
                            {
                                SetInvalid(vm, sender, true);
                                e.IsValid = false;
                                e.ErrorType = ErrorType.Critical;
                                e.ErrorContent = message;
                            }
                        }
                        else
                        {
                            // The limits are cut the same way as the value, so they must also
                            // carry a two-character prefix. For example, "0x1F" becomes "1F",
                            // which is 31. Too-short or non-hex text throws and lands in the catch
                            // below.
                            double valueDec = long.Parse(value.Substring(2, value.Length - 2), System.Globalization.NumberStyles.HexNumber);
                            double maxDec = long.Parse(max.Substring(2, max.Length - 2), System.Globalization.NumberStyles.HexNumber);
                            double minDec = long.Parse(min.Substring(2, min.Length - 2), System.Globalization.NumberStyles.HexNumber);

                            string message = ValidateService.CheckValueRange(valueDec, maxDec, minDec);
                            if (!string.IsNullOrEmpty(message))
                            {
                                SetInvalid(vm, sender, true);
                                e.IsValid = false;
                                e.ErrorType = ErrorType.Critical;
                                e.ErrorContent = message;
                            }

                        }
                    }
                    catch (Exception)
                    {
                        SetInvalid(vm, sender, true);
                        e.IsValid = false;
                        e.ErrorType = ErrorType.Critical;
                        e.ErrorContent = "The input value is invalid, please check it.";
                    }
                }
            }
        }

        /// <summary>
        /// Only a change on the device-name box has an effect; it rebinds the dependent lists and
        /// selects their first entries.
        /// </summary>
        private void ComboBoxEdit_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as QuamevikShowSettingViewModel;

            if (vm == null)
                return;

            DevExpress.Xpf.Editors.ComboBoxEdit comboBoxEdit = (sender as DevExpress.Xpf.Editors.ComboBoxEdit) as DevExpress.Xpf.Editors.ComboBoxEdit;

            if (comboBoxEdit.Name.Contains("deviceName"))
            {
                // Clearing ItemsSource before assigning the view model's list makes the combo
                // rebind even when the same collection instance comes back.
                cb_deviceNumber.ItemsSource = null;
                cb_deviceNumber.ItemsSource = (DataContext as QuamevikShowSettingViewModel).DeviceNumberList;
                cb_deviceNumber.SelectedIndex = 0;

                cb_bitNumber.ItemsSource = null;
                cb_bitNumber.ItemsSource = (DataContext as QuamevikShowSettingViewModel).BitNumberList;
                cb_bitNumber.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Number combos accept only a value that equals one of their integer items.
        /// </summary>
        private void NumberComboBoxEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            var vm = DataContext as QuamevikShowSettingViewModel;

            if (vm == null)
                return;

            SetInvalid(vm, sender, false);

            DevExpress.Xpf.Editors.ComboBoxEdit combobox = (e.Source as DevExpress.Xpf.Editors.ComboBoxEdit) as DevExpress.Xpf.Editors.ComboBoxEdit;

            // If the items are not an integer collection, the editor is left valid.
            ObservableCollection<int> items = combobox.ItemsSource as ObservableCollection<int>;

            if (items == null)
                return;

            foreach (int item in items)
            {
                // int.Equals(object) is true only for a boxed int of the same value, so a value
                // such as the string "3" does not match an item 3.
                if (item.Equals(e.Value))
                {
                    e.IsValid = true;
                    e.ErrorType = ErrorType.None;
                    e.ErrorContent = null;
                    return;
                }
            }

            SetInvalid(vm, sender, true);
            e.IsValid = false;
            e.ErrorType = ErrorType.Critical;
            e.ErrorContent = "No matched item";
        }

        /// <summary>
        /// Bit combos accept an empty or null value, or a string equal to one of their string
        /// items.
        /// </summary>
        private void BitNumberCombobox_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            var vm = DataContext as QuamevikShowSettingViewModel;

            if (vm == null)
                return;

            SetInvalid(vm, sender, false);

            if (e.Value == null || string.IsNullOrEmpty(e.Value.ToString()))
            {
                return;
            }

            DevExpress.Xpf.Editors.ComboBoxEdit combobox = (e.Source as DevExpress.Xpf.Editors.ComboBoxEdit) as DevExpress.Xpf.Editors.ComboBoxEdit;

            ObservableCollection<string> bitItems = combobox.ItemsSource as ObservableCollection<string>;

            foreach (string item in bitItems)
            {
                // string.Equals(object) matches only another string with the same characters,
                // compared ordinally.
                if (item.Equals(e.Value))
                {
                    e.IsValid = true;
                    e.ErrorType = ErrorType.None;
                    e.ErrorContent = null;
                    return;
                }
            }

            SetInvalid(vm, sender, true);
            e.IsValid = false;
            e.ErrorType = ErrorType.Critical;
            e.ErrorContent = "No matched item";
        }

        #endregion

        /// <summary>
        /// Tracks each editor by reference: adding one that is already in the set or removing one
        /// that is absent changes nothing. The view model flag is then set from the set's size. For
        /// example, if two editors are invalid and one is corrected, the count drops to 1 and
        /// IsAnyInvalid stays true.
        /// </summary>
        private void SetInvalid(QuamevikShowSettingViewModel vm, object editor, bool isInvalid)
        {
            if (isInvalid)
            {
                invalidEditors.Add(editor);
            }
            else
            {
                invalidEditors.Remove(editor);
            }

            vm.IsAnyInvalid = invalidEditors.Count > 0;
        }
    }
}
