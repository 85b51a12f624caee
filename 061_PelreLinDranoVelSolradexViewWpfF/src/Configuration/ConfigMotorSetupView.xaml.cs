/*
 * Range-checks five numeric editors of a motor setup configuration control: RegenerativeResistor,
 * RegenerativeResistorCapacity, MBT1, MBT2 and ZeroSpeedRange. Each handler runs when the
 * DevExpress editor raises Validate. It takes the ConfigMotorSetup model from the DataContext view
 * model's ConfigTool and compares the entry with that parameter's Minimum and Maximum through
 * ValidateService.CheckValueRange. A non-empty message makes the edit invalid with a critical
 * error, and the typed text is kept in the matching parameter's BufferValue. The handlers share no
 * state, so each editor is checked independently, and any other DataContext type leaves the event
 * alone.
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
    public partial class ConfigMotorSetupView : UserControl
    {
        public ConfigMotorSetupView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Checks the regenerative resistor entry. The event is changed only when CheckValueRange
        /// returns a message, so an in-range value keeps whatever validity the editor already set.
        /// </summary>
        private void RegenerativeResistorTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigMotorSetupViewModel configMotorSetupViewModel = this.DataContext as ConfigMotorSetupViewModel;
            if (configMotorSetupViewModel != null)
            {
                ConfigMotorSetup configMotorSetup = configMotorSetupViewModel.ConfigTool as ConfigMotorSetup;

                double maxLimit = configMotorSetup.RegenerativeResistor.Maximum;
                double minLimit = configMotorSetup.RegenerativeResistor.Minimum;

                string message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxLimit, minLimit);
                // A null result and an empty result both count as success.
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    // The text the user sees is exactly the message returned by ValidateService;
                    // this handler adds no wording of its own.
                    e.ErrorContent = message;

                    // 設定與實際不符要用Buffer
                    configMotorSetup.RegenerativeResistor.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void RegenerativeResistorTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Same steps as the resistor handler, but checked against the RegenerativeResistorCapacity
        /// limits, with a rejection landing in that parameter's BufferValue.
        /// </summary>
        private void RegenerativeResistorCapacityTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigMotorSetupViewModel configMotorSetupViewModel = this.DataContext as ConfigMotorSetupViewModel;
            if (configMotorSetupViewModel != null)
            {
                ConfigMotorSetup configMotorSetup = configMotorSetupViewModel.ConfigTool as ConfigMotorSetup;

                double maxLimit = configMotorSetup.RegenerativeResistorCapacity.Maximum;
                double minLimit = configMotorSetup.RegenerativeResistorCapacity.Minimum;

                string message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxLimit, minLimit);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = message;

                    // 設定與實際不符要用Buffer
                    configMotorSetup.RegenerativeResistorCapacity.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void RegenerativeResistorCapacityTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Checks MBT1 against its own Minimum and Maximum. A rejection is buffered in MBT1 only,
        /// leaving MBT2 untouched.
        /// </summary>
        private void MBT1TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigMotorSetupViewModel configMotorSetupViewModel = this.DataContext as ConfigMotorSetupViewModel;
            if (configMotorSetupViewModel != null)
            {
                ConfigMotorSetup configMotorSetup = configMotorSetupViewModel.ConfigTool as ConfigMotorSetup;

                double maxLimit = configMotorSetup.MBT1.Maximum;
                double minLimit = configMotorSetup.MBT1.Minimum;

                string message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxLimit, minLimit);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = message;

                    // 設定與實際不符要用Buffer
                    configMotorSetup.MBT1.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void MBT1TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Checks MBT2 the same way, independently of whatever MBT1 currently holds.
        /// </summary>
        private void MBT2TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigMotorSetupViewModel configMotorSetupViewModel = this.DataContext as ConfigMotorSetupViewModel;
            if (configMotorSetupViewModel != null)
            {
                ConfigMotorSetup configMotorSetup = configMotorSetupViewModel.ConfigTool as ConfigMotorSetup;

                double maxLimit = configMotorSetup.MBT2.Maximum;
                double minLimit = configMotorSetup.MBT2.Minimum;

                string message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxLimit, minLimit);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = message;

                    // 設定與實際不符要用Buffer
                    configMotorSetup.MBT2.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void MBT2TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Checks the zero speed range entry against the ZeroSpeedRange limits and buffers the
        /// typed text on rejection.
        /// </summary>
        private void ZeroSpeedRangeTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigMotorSetupViewModel configMotorSetupViewModel = this.DataContext as ConfigMotorSetupViewModel;
            if (configMotorSetupViewModel != null)
            {
                ConfigMotorSetup configMotorSetup = configMotorSetupViewModel.ConfigTool as ConfigMotorSetup;

                double maxLimit = configMotorSetup.ZeroSpeedRange.Maximum;
                double minLimit = configMotorSetup.ZeroSpeedRange.Minimum;

                string message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxLimit, minLimit);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = message;

                    // 設定與實際不符要用Buffer
                    configMotorSetup.ZeroSpeedRange.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void ZeroSpeedRangeTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
    }
}
