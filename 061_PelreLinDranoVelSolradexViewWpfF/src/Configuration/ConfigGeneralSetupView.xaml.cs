/*
 * Range-checks the Tacc, Tdec and Tsl editors of a general setup configuration control as
 * DevExpress raises their Validate events. All three handlers follow one pattern. Each fetches the
 * ConfigGeneralSetup model from the DataContext view model's ConfigTool, reads that parameter's
 * Minimum and Maximum, and asks ValidateService.CheckValueRange for a message. A non-empty message
 * marks the edit invalid with a critical error and shows the message. It also stores the typed
 * text in that same parameter's BufferValue. When the DataContext is not a
 * ConfigGeneralSetupViewModel, nothing happens.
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
    public partial class ConfigGeneralSetupView : UserControl
    {
        public ConfigGeneralSetupView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Only a non-empty message from CheckValueRange rejects the value. An in-range entry
        /// passes through with the event left exactly as the editor raised it.
        /// </summary>
        private void TaccTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigGeneralSetupViewModel configGeneralSetupViewModel = this.DataContext as ConfigGeneralSetupViewModel;
            if (configGeneralSetupViewModel != null)
            {
                ConfigGeneralSetup configGeneralSetup = configGeneralSetupViewModel.ConfigTool as ConfigGeneralSetup;

                double maxLimit = configGeneralSetup.Tacc.Maximum;
                double minLimit = configGeneralSetup.Tacc.Minimum;

                string message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxLimit, minLimit);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = message;

                    // 設定與實際不符要用Buffer
                    configGeneralSetup.Tacc.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TaccTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Same steps as the Tacc handler, applied to the Tdec parameter's limits and its
        /// BufferValue.
        /// </summary>
        private void TdecTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigGeneralSetupViewModel configGeneralSetupViewModel = this.DataContext as ConfigGeneralSetupViewModel;
            if (configGeneralSetupViewModel != null)
            {
                ConfigGeneralSetup configGeneralSetup = configGeneralSetupViewModel.ConfigTool as ConfigGeneralSetup;

                double maxLimit = configGeneralSetup.Tdec.Maximum;
                double minLimit = configGeneralSetup.Tdec.Minimum;

                string message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxLimit, minLimit);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = message;

                    // 設定與實際不符要用Buffer
                    configGeneralSetup.Tdec.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TdecTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Same steps again for Tsl, reading Tsl's limits and writing only Tsl's BufferValue on
        /// rejection.
        /// </summary>
        private void TslTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigGeneralSetupViewModel configGeneralSetupViewModel = this.DataContext as ConfigGeneralSetupViewModel;
            if (configGeneralSetupViewModel != null)
            {
                ConfigGeneralSetup configGeneralSetup = configGeneralSetupViewModel.ConfigTool as ConfigGeneralSetup;

                double maxLimit = configGeneralSetup.Tsl.Maximum;
                double minLimit = configGeneralSetup.Tsl.Minimum;

                string message = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maxLimit, minLimit);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = message;

                    // 設定與實際不符要用Buffer
                    configGeneralSetup.Tsl.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TslTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
    }
}
