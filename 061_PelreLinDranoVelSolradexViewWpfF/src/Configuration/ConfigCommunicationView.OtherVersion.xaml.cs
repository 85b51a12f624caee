/*
 * Validates two communication settings typed into DevExpress editors before they are accepted.
 * Each Validate handler finds the ConfigCommunicationViewModel in DataContext, casts its
 * ConfigTool to ConfigCommunication, reads the setting's Minimum and Maximum, and checks the
 * entry. If the check fails, the handler marks the entry as a critical error and still writes the
 * typed text to that setting's BufferValue. The station number is checked as hexadecimal text and
 * the timeout as a decimal number.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;
using System;
using System.Windows.Controls;
using System.Windows;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>
    /// ConfigCommunicationView.xaml 的互動邏輯
    /// </summary>
    public partial class ConfigCommunicationView : UserControl
    {
        public ConfigCommunicationView()
        {
            InitializeComponent();
        }

        private void StationNumberTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            // When DataContext is not this view model, the handler returns without touching e, so
            // the editor's own result stands.
            ConfigCommunicationViewModel vm = this.DataContext as ConfigCommunicationViewModel;
            if (null != vm)
            {
                ConfigCommunication configTool = vm.ConfigTool as ConfigCommunication;
                // The (int) casts drop any fractional part of the bounds before they are formatted
                // as hex.
                int maxStationNumber = (int)configTool.StationNumber.Maximum;
                int minStationNumber = (int)configTool.StationNumber.Minimum;
                Double value = -1;
                // Text that StationNumber cannot convert is rejected even when the range check
                // returns no message.
                bool res = configTool.StationNumber.ConvertToDouble(e.Value.ToString(), out value);
                // Bounds are passed as hex text, maximum before minimum. With "X4", a Maximum of
                // 247 becomes "0x00F7" and a Minimum of 1 becomes "0x0001". The entered text is
                // passed on unconverted.
                string errMsg = ValidateService.CheckHexValueRange(e.Value.ToString(), "0x" + maxStationNumber.ToString("X4"), "0x" + minStationNumber.ToString("X4"));
                if (!string.IsNullOrEmpty(errMsg) || !res)
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = errMsg;
                    configTool.StationNumber.BufferValue = e.Value.ToString();
                }
            }
        }

        private void StationNumberTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void TimeoutTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigCommunicationViewModel vm = this.DataContext as ConfigCommunicationViewModel;
            if (null != vm)
            {
                ConfigCommunication configTool = vm.ConfigTool as ConfigCommunication;
                double maxTimeout = configTool.Timeout.Maximum;
                double minTimeout = configTool.Timeout.Minimum;
                double timeout = Convert.ToDouble(e.Value);
                string errMsg = ValidateService.CheckValueRange(timeout, maxTimeout, minTimeout);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = errMsg;
                    configTool.Timeout.BufferValue = Convert.ToString(e.Value);
                }
            }
        }

        private void TimeoutTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
    }
}
