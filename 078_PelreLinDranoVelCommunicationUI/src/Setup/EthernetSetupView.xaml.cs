/*
 * Code-behind for the Ethernet setup view. It validates the station number, connection timeout and
 * IP address editors, and after each check it passes the outcome to
 * EthernetSetupViewModel.ConnectStatusInvoke, so the view model's EnableConnect event follows the
 * latest result. The view model is read from DataContext each time, and nothing is reported when
 * it is missing.
 */
using System.Net;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;

using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Communication.UI.Setup
{
    public partial class EthernetSetupView : UserControl
    {
        public EthernetSetupView()
        {
            this.InitializeComponent();
        }

        private void StationNumberTextBox_Validate(object sender, ValidationEventArgs e)
        {
            // Null input is rejected and the method returns without telling the view model.
            if (e.Value == null)
            {
                e.IsValid = false;
                return;
            }

            int stationNumber;
            if (int.TryParse(e.Value.ToString(), out stationNumber))
            {
                // The range is 0 to 255 inclusive, so 256 fails with the localized warning, while
                // text that does not parse keeps the editor's current validity.
                if (stationNumber > 255 || stationNumber < 0)
                {
                    e.IsValid = false;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("COM_STATION_NUMBER_WARNING");
                }
            }

            (this.DataContext as EthernetSetupViewModel)?.ConnectStatusInvoke(e.IsValid);
        }

        private void StationNumberTextBox_Spin(object sender, SpinEventArgs e)
        {
            // Marking the spin as handled keeps the editor from stepping the station number.
            e.Handled = true;
        }

        private void Timeout_Validate(object sender, ValidationEventArgs e)
        {
            if (e.Value == null)
            {
                e.IsValid = false;
                return;
            }

            int someValue;
            if (int.TryParse(e.Value.ToString(), out someValue))
            {
                // The timeout range is 100 to 20000 inclusive, so 99 fails, and the range message
                // is filled with the localized field name and both limits.
                if (someValue > 20000 || someValue < 100)
                {
                    e.IsValid = false;
                    var errorMessage = string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE"), UIFrameworkManager.LanguageManager.GetString("COM_CONNECTION_TIMEOUT"), "100", "20000");
                    e.ErrorContent = errorMessage;
                }
            }

            EthernetSetupViewModel viewModel = this.DataContext as EthernetSetupViewModel;
            viewModel?.ConnectStatusInvoke(e.IsValid);
        }

        private void TimeoutEdit_Spin(object sender, SpinEventArgs e)
        {
        }

        private void IPText_KeyUp(object sender, KeyEventArgs e)
        {
            if (sender is TextEdit textEdit)
            {
                EthernetSetupViewModel viewModel = this.DataContext as EthernetSetupViewModel;
                // This runs on every key release, so the connect state follows typing, before the
                // editor's own validation.
                if (string.IsNullOrEmpty(textEdit.DisplayText))
                {
                    viewModel?.ConnectStatusInvoke(false);
                }
                else if (textEdit.HasValidationError || textEdit.DisplayText.Length < 7)
                {
                    // Seven characters is the shortest dotted form, four single digits with three
                    // dots, so shorter text counts as incomplete.
                    viewModel?.ConnectStatusInvoke(false);
                }
                else
                {
                    viewModel?.ConnectStatusInvoke(true);
                }
            }
        }

        private void IPText_Validate(object sender, ValidationEventArgs e)
        {
            // IPAddress.TryParse returns false for null, so a cleared editor counts as invalid.
            e.IsValid = IPAddress.TryParse((string)e.Value, out var _);
            EthernetSetupViewModel viewModel = this.DataContext as EthernetSetupViewModel;
            viewModel?.ConnectStatusInvoke(e.IsValid);
        }

    }
}
