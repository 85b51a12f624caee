/*
 * Range-checks the numerator and denominator typed for the view model's SelectedEGearItem. Both
 * handlers read bounds from that item rather than from a config tool, convert the bounds and the
 * entry to double, and ask ValidateService.CheckValueRange for a message. On a non-empty message
 * the entry is rejected as a critical error, and the value is still written back to the item's
 * Numerator or Denominator as an int.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpf.Editors.Validation;
using System;
using System.Windows.Controls;
using System.Windows;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigMechanismView.xaml 的互動邏輯
    /// </summary>
    public partial class ConfigMechanismView : UserControl
    {
        public ConfigMechanismView()
        {
            InitializeComponent();
        }

        private void NumeratorTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigMechanismViewModel vm = this.DataContext as ConfigMechanismViewModel;
            if (null != vm)
            {
                double maxNum = Convert.ToDouble(vm.SelectedEGearItem.NumMaximum);
                double minNum = Convert.ToDouble(vm.SelectedEGearItem.NumMinimum);
                double num = Convert.ToDouble(e.Value);
                string errMsg = ValidateService.CheckValueRange(num, maxNum, minNum);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = errMsg;
                    // The (int) cast truncates toward zero, so an entry of 12.7 is stored as 12
                    // and -3.9 as -3.
                    vm.SelectedEGearItem.Numerator = (int)num;
                }
            }
        }

        private void NumeratorTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void DenominatorTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigMechanismViewModel vm = this.DataContext as ConfigMechanismViewModel;
            if (null != vm)
            {
                double maxDen = Convert.ToDouble(vm.SelectedEGearItem.DenMaximum);
                double minDen = Convert.ToDouble(vm.SelectedEGearItem.DenMinimum);
                double den = Convert.ToDouble(e.Value);
                string errMsg = ValidateService.CheckValueRange(den, maxDen, minDen);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = errMsg;
                    // Denominator is written the same way, so the rejected entry reaches the item
                    // in truncated form.
                    vm.SelectedEGearItem.Denominator = (int)den;
                }
            }
        }

        private void DenominatorTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
    }
}
