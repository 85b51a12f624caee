/*
 * Validates the station number and timeout editors of a communication configuration control each
 * time DevExpress raises their Validate event. Each handler takes the ConfigCommunication model
 * from the DataContext view model's ConfigTool. It checks the typed value against that parameter's
 * Minimum and Maximum through ValidateService. A rejected value is flagged as a critical error,
 * and its text is kept in the parameter's BufferValue. With any other DataContext type, the event
 * is left untouched.
 */
using System.Windows;
using System.Windows.Controls;

using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.UIFramework.Helpers;

using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public partial class ConfigCommunicationView : UserControl
    {
        public ConfigCommunicationView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The station number is checked twice. It must convert through the parameter's own
        /// ConvertToDouble, and its text must fall inside a hex range built from the limits. Either
        /// a non-empty range message or a failed conversion rejects the entry.
        /// </summary>
        private void StationNumberTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigCommunicationViewModel configCommunicationViewModel = this.DataContext as ConfigCommunicationViewModel;
            if (configCommunicationViewModel != null)
            {
                ConfigCommunication configCommunication = configCommunicationViewModel.ConfigTool as ConfigCommunication;

                int maxLimit = (int)configCommunication.StationNumber.Maximum;
                int minLimit = (int)configCommunication.StationNumber.Minimum;

                double outValue = -1;
                bool message = configCommunication.StationNumber.ConvertToDouble(e.Value.ToString(), out outValue);
                // Both limits are truncated to int and written as four upper-case hex digits with
                // a 0x prefix, maximum first. A Maximum of 255 and a Minimum of 1 give "0x00FF"
                // and "0x0001".
                string hexMessage = ValidateService.CheckHexValueRange(e.Value.ToString(), "0x" + maxLimit.ToString("X4"), "0x" + minLimit.ToString("X4"));
                if (!string.IsNullOrEmpty(hexMessage) || (!message))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = hexMessage;

                    // 設定與實際不符要用Buffer
                    configCommunication.StationNumber.BufferValue = e.Value.ToString();
                }
            }
        }

        private void StationNumberTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void TimeoutTextEdit_Validate(object sender, ValidationEventArgs e)
        {
            ConfigCommunicationViewModel configCommunicationViewModel = this.DataContext as ConfigCommunicationViewModel;
            if (configCommunicationViewModel != null)
            {
                ConfigCommunication configCommunication = configCommunicationViewModel.ConfigTool as ConfigCommunication;

                double maxLimit = configCommunication.Timeout.Maximum;
                double minLimit = configCommunication.Timeout.Minimum;

                string message = ValidateService.CheckValueRange(System.Convert.ToDouble(e.Value), maxLimit, minLimit);
                if (!string.IsNullOrEmpty(message))
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = message;

                    // 設定與實際不符要用Buffer
                    configCommunication.Timeout.BufferValue = System.Convert.ToString(e.Value);
                }
            }
        }

        private void TimeoutTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
        }
    }
}
