/*
 * Range-checks the Tacc, Tdec and Tsl settings as they are entered in DevExpress editors. All
 * three Validate handlers follow one sequence: take the ConfigGeneralSetupViewModel from
 * DataContext, cast its ConfigTool to ConfigGeneralSetup, read the matching setting's Minimum and
 * Maximum, convert the entry to double, and pass it to ValidateService.CheckValueRange. A
 * non-empty message rejects the entry as a critical error with that message as its content, and
 * the entry is still copied into the setting's BufferValue.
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
    /// ConfigGeneralSetupView.xaml 的互動邏輯
    /// </summary>
    public partial class ConfigGeneralSetupView : UserControl
    {
        public ConfigGeneralSetupView()
        {
            InitializeComponent();
        }

        private void TaccTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigGeneralSetupViewModel vm = this.DataContext as ConfigGeneralSetupViewModel;
            if (null != vm)
            {
                ConfigGeneralSetup configTool = vm.ConfigTool as ConfigGeneralSetup;
                double maxTacc = configTool.Tacc.Maximum;
                double minTacc = configTool.Tacc.Minimum;
                double Tacc = Convert.ToDouble(e.Value);
                // Arguments go value, maximum, minimum; swapping the last two would check against
                // reversed bounds.
                string errMsg = ValidateService.CheckValueRange(Tacc, maxTacc, minTacc);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = errMsg;
                    // Convert.ToString of a boxed 1.5 gives "1.5" in that culture, so the buffer
                    // keeps the rejected entry as text rather than as a number.
                    configTool.Tacc.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TaccTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Same sequence as the Tacc handler, applied to the Tdec setting's bounds and buffer.
        /// </summary>
        private void TdecTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigGeneralSetupViewModel vm = this.DataContext as ConfigGeneralSetupViewModel;
            if (null != vm)
            {
                ConfigGeneralSetup configTool = vm.ConfigTool as ConfigGeneralSetup;
                double maxTdec = configTool.Tdec.Maximum;
                double minTdec = configTool.Tdec.Minimum;
                double Tdec = Convert.ToDouble(e.Value);
                string errMsg = ValidateService.CheckValueRange(Tdec, maxTdec, minTdec);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = errMsg;
                    configTool.Tdec.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TdecTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Same sequence again for Tsl; any change to the check has to be repeated in each of the
        /// three handlers to keep them consistent.
        /// </summary>
        private void TslTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigGeneralSetupViewModel vm = this.DataContext as ConfigGeneralSetupViewModel;
            if (null != vm)
            {
                ConfigGeneralSetup configTool = vm.ConfigTool as ConfigGeneralSetup;
                double maxTsl = configTool.Tsl.Maximum;
                double minTsl = configTool.Tsl.Minimum;
                double Tsl = Convert.ToDouble(e.Value);
                string errMsg = ValidateService.CheckValueRange(Tsl, maxTsl, minTsl);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = errMsg;
                    configTool.Tsl.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TslTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
    }
}
