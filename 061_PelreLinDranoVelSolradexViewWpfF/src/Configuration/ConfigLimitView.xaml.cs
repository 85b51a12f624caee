/*
 * Code-behind for the limit settings form. Three editor validation handlers check each entered
 * value against the bounds held by the bound view model's ConfigLimit. On a failed check they mark
 * the editor's ValidationEventArgs as a critical error and keep the rejected text in that
 * setting's BufferValue. One static helper holds the shared range test and error reporting.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigLimitView.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigLimitView : UserControl
    {
        public ConfigLimitView()
        {
            InitializeComponent();
        }

        private static bool CheckRange(ValidationEventArgs e, double maximum, double minimum)
        {
            string error = ValidateService.CheckValueRange(Convert.ToDouble(e.Value), maximum, minimum);
            if (string.IsNullOrEmpty(error))
                return true;

            e.IsValid = false;
            e.ErrorType = ErrorType.Critical;
            e.ErrorContent = error;
            return false;
        }

        private void ForwardSwLimitTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // Nothing happens until DataContext is a ConfigLimitViewModel, and its ConfigTool is
            // expected to be a ConfigLimit. Only a rejected value is written to BufferValue here;
            // this handler does not store an accepted value.
            ConfigLimitViewModel viewModel = this.DataContext as ConfigLimitViewModel;
            if (viewModel != null)
            {
                ConfigLimit config = viewModel.ConfigTool as ConfigLimit;
                if (!CheckRange(e, config.ForwardSwLimit.Maximum, config.ForwardSwLimit.Minimum))
                    config.ForwardSwLimit.BufferValue = Convert.ToString(e.Value);
            }
        }

        private void ForwardSwLimitTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void ReverseSwLimitTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigLimitViewModel viewModel = this.DataContext as ConfigLimitViewModel;
            if (viewModel != null)
            {
                ConfigLimit config = viewModel.ConfigTool as ConfigLimit;
                if (!CheckRange(e, config.ReverseSwLimit.Maximum, config.ReverseSwLimit.Minimum))
                    config.ReverseSwLimit.BufferValue = Convert.ToString(e.Value);
            }
        }

        private void ReverseSwLimitTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void MaxSpeedLimitTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigLimitViewModel viewModel = this.DataContext as ConfigLimitViewModel;
            if (viewModel != null)
            {
                ConfigLimit config = viewModel.ConfigTool as ConfigLimit;
                if (!CheckRange(e, config.MaxSpeedLimit.Maximum, config.MaxSpeedLimit.Minimum))
                    config.MaxSpeedLimit.BufferValue = Convert.ToString(e.Value);
            }
        }

        private void MaxSpeedLimitTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
    }
}
