/*
 * Code-behind for a grid of DeviceParameter rows that connects editor events to the rows and the
 * view model. A tree selection is passed to the view model as TreeItem. Typed values are checked
 * against each row's Minimum and Maximum, which may be decimal or hexadecimal text. Pressing Enter
 * writes the edit straight into the row. The default column is coloured by whether the row differs
 * from its default. When focus leaves a text-edit row, a fractional value is cut to a whole
 * number.
 */
using PelreLin.DranoVel.DevExpressExtension.Grid;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.TextEdit;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Grid;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;

using UIFrameworkManager = PelreLin.DranoVel.UIFramework.UIFrameworkManager;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Interaction logic for DeviceParameterView.xaml
    /// </summary>
    public partial class DeviceParameterView : System.Windows.Controls.UserControl, IComponentConnector, IStyleConnector
    {
        public DeviceParameterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Change Selected Value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // DataContext is read on each change rather than cached, so the handler does nothing
            // until it holds a DeviceParameterViewModel.
            DeviceParameterViewModel eipv = this.DataContext as DeviceParameterViewModel;

            if (eipv != null)
            {
                // Because of the "as string" cast, a selected node that is not a string sets
                // TreeItem to null.
                eipv.TreeItem = e.NewValue as string;
            }
        }

        /// <summary>
        /// Validate the Value input event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param> 
        private void Value_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                if (DeviceParameterTable != null && DeviceParameterTable.View != null)
                {
                    // The editor that raised the event is mapped back to its grid row handle,
                    // which yields the DeviceParameter whose bounds apply.
                    var rowhandle = DeviceParameterTable.View.GetRowHandleByTreeElement(sender as DependencyObject);

                    var rowItem = DeviceParameterTable.GetRow(rowhandle) as DeviceParameter;

                    if (e != null && rowItem != null && e.Value != null)
                    {
                        // a number + a dot and a number, it should be covert to a double Value.
                        string valueString = e.Value.ToString();
                        double valueDouble;

                        //Max
                        double maximum;
                        // A bound with a "0x" or "0X" prefix is read as hexadecimal, so "0x1F"
                        // gives 31. A malformed hex bound, or a null bound, throws; the outer
                        // catch logs it and leaves the input unjudged.
                        if (rowItem.Maximum.StartsWith("0x") || rowItem.Maximum.StartsWith("0X"))
                        {
                            maximum = Convert.ToInt64(rowItem.Maximum.Substring(2), 16);
                        }
                        else if (!Double.TryParse(rowItem.Maximum, out maximum))
                        {
                            // A non-hex maximum that does not parse as a double falls back to
                            // 65535.
                            maximum = 65535;
                        }

                        //Min
                        double minimum;
                        if (rowItem.Minimum.StartsWith("0x") || rowItem.Minimum.StartsWith("0X"))
                        {
                            minimum = Convert.ToInt64(rowItem.Minimum.Substring(2), 16);
                        }
                        else if (!Double.TryParse(rowItem.Minimum, out minimum))
                        {
                            // A non-hex minimum that does not parse falls back to 0.
                            minimum = 0;
                        }

                        // For these two data type codes the bounds limit the text length instead
                        // of the value. The method returns here, so such input skips the blank
                        // check and numeric parsing. With minimum 0 and maximum 4, "abcde" (length
                        // 5) is rejected and "" is accepted.
                        if ((int)rowItem.DataType == 208 ||
                            (int)rowItem.DataType == 218)
                        {
                            if (minimum > valueString.Length || valueString.Length > maximum)
                            {
                                e.IsValid = false;
                                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                            }
                            return;
                        }

                        // All other types reject blank or whitespace-only input before any
                        // parsing.
                        if (string.IsNullOrWhiteSpace(valueString))
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                            return;
                        }

                        //Value
                        if (valueString.StartsWith("0x") || valueString.StartsWith("0X"))
                        {
                            // A hex value that is not valid hex is marked invalid with the
                            // wrong-format message.
                            try
                            {
                                // Hex input such as "0xFF" becomes 255. A failed conversion is
                                // caught here so the user sees the format message rather than only
                                // a log entry.
                                valueDouble = Convert.ToInt64(valueString.Substring(2), 16);
                            }
                            catch (Exception)
                            {
                                e.IsValid = false;
                                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                                return;
                            }
                        }
                        else if (!Double.TryParse(valueString, out valueDouble))
                        {
                            // Decimal text that Double.TryParse rejects under the current culture
                            // counts as a format error.
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                            return;
                        }

                        // A non-empty string from CheckValueRange is taken as the out-of-range
                        // message. Note the argument order: value, maximum, minimum.
                        string returnInfo = ValidateService.CheckValueRange(valueDouble, maximum, minimum);
                        // The range message is applied only when the error is not already
                        // Critical, so it never replaces a Critical error set earlier.
                        if (!string.IsNullOrEmpty(returnInfo) && e.ErrorType != DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical)
                        {
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = returnInfo;
                        }
                    }
                }
            }
            catch (Exception eex)
            {
                // Any exception during validation is logged and swallowed. The event arguments
                // keep whatever state they had, so the failure itself does not mark the input
                // invalid.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "", "EIP Device Parameter input exception  ", eex);
            }
        }

        /// <summary>
        /// Handles the MouseDoubleClick event of the GridControlTextEdit control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void GridControlTextEdit_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var txtbox = sender as DevExpress.Xpf.Editors.TextEdit;
            // Double-clicking a grid text editor selects its whole contents, so typing replaces
            // the value.
            txtbox.SelectAll();
        }

        /// <summary>
        /// Handles the PreviewKeyDown event of the TextEdit control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        private void TextEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter writes the editor's current EditValue directly into the row's Value; clearing
            // keyboard focus then ends the edit.
            if (e.Key == Key.Return)
            {
                var rowhandle = this.DeviceParameterTable.View.GetRowHandleByTreeElement(sender as DependencyObject);
                var rowItem = this.DeviceParameterTable.GetRow(rowhandle) as DeviceParameter;
                var txtbox = sender as DevExpress.Xpf.Editors.TextEdit;
                rowItem.Value = txtbox.EditValue.ToString();
                Keyboard.ClearFocus();
            }
        }

        /// <summary>
        /// If the value differs from the default value, the default column's font color is white
        /// and its back color is dark green; otherwise system colors are used.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridView_CustomCellAppearance(object sender, CustomCellAppearanceEventArgs e)
        {
            try
            {
                if (DeviceParameterTable != null && e != null)
                {
                    var rowItem = DeviceParameterTable.GetRow(e.RowHandle) as DeviceParameter;

                    if (e.Column != null && rowItem != null && e.Column.Header != null)
                    {
                        // The default column is found by comparing its header text with the
                        // localized string, so matching follows the current language. Foreground
                        // and background are decided separately, each either customised or reset
                        // to the system brush. Handled is set so the grid uses the supplied
                        // result, and any exception is swallowed, leaving the normal appearance.
                        if ((e.Property == TextElement.ForegroundProperty) &&
                           (e.Column.Header.ToString() == UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_DEFAULT")) &&
                            rowItem.IsNotEqualToDefaultValue)
                        {
                            SolidColorBrush brush = new SolidColorBrush();
                            brush.Color = Colors.White;
                            e.Result = brush;
                            e.Handled = true;
                        }
                        else if ((e.Property == TextElement.ForegroundProperty) &&
                                (e.Column.Header.ToString() == UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_DEFAULT")) &&
                                !rowItem.IsNotEqualToDefaultValue)
                        {
                            e.Result = SystemColors.WindowTextBrush;
                            e.Handled = true;
                        }

                        if ((e.Property == TextElement.BackgroundProperty) &&
                           (e.Column.Header.ToString() == UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_DEFAULT")) &&
                           rowItem.IsNotEqualToDefaultValue)
                        {
                            SolidColorBrush brush = new SolidColorBrush();
                            brush.Color = Color.FromRgb(0, 143, 0);
                            e.Result = brush;
                            e.Handled = true;
                        }
                        else if ((e.Property == TextElement.BackgroundProperty) &&
                                 (e.Column.Header.ToString() == UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_DEFAULT")) &&
                                 !rowItem.IsNotEqualToDefaultValue)
                        {
                            e.Result = SystemColors.WindowBrush;
                            e.Handled = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void TableView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // OldRow is the row losing focus, so the adjustment applies to the value just left,
            // not to the newly focused row.
            DeviceParameter item = e.OldRow as DeviceParameter;

            DeviceParameterViewModel viewModel = this.DataContext as DeviceParameterViewModel;

            //change the value to int type value
            double result = 0.0;
            if (item != null && item.TemplateType == ValueTemplateType.TextEdit)
            {
                // Only text-edit rows that hold a fractional number and are not flagged
                // NeedScaling change; whole numbers and unparsable text stay as typed.
                if (double.TryParse(item.Value, out result) &&
                    result % 1 != 0 &&
                    !item.NeedScaling)
                {
                    // Math.Truncate drops the fraction toward zero, so "12.7" becomes 12 and
                    // "-3.5" becomes -3. The view model's AddDecimal then formats the result with
                    // the row's DecimalPlace.
                    result = Math.Truncate(result);
                    item.Value = viewModel.AddDecimal(result.ToString(), item.DecimalPlace);
                }
            }
        }
    }
}
