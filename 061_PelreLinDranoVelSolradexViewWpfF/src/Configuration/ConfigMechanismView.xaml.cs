/*
 * Range-checks the numerator and denominator editors of a mechanism configuration control against
 * the view model's SelectedEGearItem. The limits come from that item's NumMinimum/NumMaximum and
 * DenMinimum/DenMaximum pairs. A rejected entry is written straight into the item's Numerator or
 * Denominator rather than into a buffer value. With any other DataContext type, the handlers do
 * nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Helpers;

using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public partial class ConfigMechanismView : UserControl
    {
        public ConfigMechanismView()
        {
            this.InitializeComponent();
        }

        private void NumeratorTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigMechanismViewModel configMechanismViewModel = this.DataContext as ConfigMechanismViewModel;
            if (configMechanismViewModel != null)
            {
                double maxLimit = Convert.ToDouble(configMechanismViewModel.SelectedEGearItem.NumMaximum);
                double minLimit = Convert.ToDouble(configMechanismViewModel.SelectedEGearItem.NumMinimum);

                // The entry is converted once and reused for both the range check and the stored
                // value.
                double value = Convert.ToDouble(e.Value);

                string message = ValidateService.CheckValueRange(value, maxLimit, minLimit);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = message;

                    // The rejected value is still stored, truncated toward zero by the int cast;
                    // for example, an entry of 70000.9 becomes 70000.
                    configMechanismViewModel.SelectedEGearItem.Numerator = (int)value;
                }
            }
        }

        private void NumeratorTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Mirrors the numerator handler, using the Den limits and the Denominator property.
        /// </summary>
        private void DenominatorTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigMechanismViewModel configMechanismViewModel = this.DataContext as ConfigMechanismViewModel;
            if (configMechanismViewModel != null)
            {
                double maxLimit = Convert.ToDouble(configMechanismViewModel.SelectedEGearItem.DenMaximum);
                double minLimit = Convert.ToDouble(configMechanismViewModel.SelectedEGearItem.DenMinimum);

                double value = Convert.ToDouble(e.Value);

                string message = ValidateService.CheckValueRange(value, maxLimit, minLimit);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = message;

                    configMechanismViewModel.SelectedEGearItem.Denominator = (int)value;
                }
            }
        }

        private void DenominatorTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
    }
}
