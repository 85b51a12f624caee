/*
 * Code-behind for the serial port setup view. It validates the station number and receive timeout
 * editors and passes each result to SerialPortSetupViewModel.ConnectStatusInvoke, which raises its
 * enableConnect event. Out-of-range values are flagged as critical errors with a localized
 * message.
 */
using System.Windows.Controls;

using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;

using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Communication.UI.Setup
{
    /// <summary>
    /// SerialPortSetupView.xaml 的交互逻辑
    /// </summary>
    public partial class SerialPortSetupView : UserControl
    {
        public SerialPortSetupView()
        {
            InitializeComponent();
        }

        private void StationNumberTextBox_Validate(object sender, ValidationEventArgs e)
        {
            // Null input fails and the method returns before the view model hears of it.
            if (e.Value == null)
            {
                e.IsValid = false;
                return;
            }

            int stationNumber;
            SerialPortSetupViewModel viewModel = this.DataContext as SerialPortSetupViewModel;
            if (int.TryParse(e.Value.ToString(), out stationNumber))
            {
                // Example: 300 fails the 0 to 255 range, while text that does not parse keeps
                // whatever validity the editor already set.
                if (stationNumber > 255 || stationNumber < 0)
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("COM_STATION_NUMBER_WARNING");
                }
            }
            viewModel?.ConnectStatusInvoke(e.IsValid);
        }

        private void StationNumberTextBox_Spin(object sender, SpinEventArgs e)
        {
            // Handling the spin keeps the editor from stepping the station number.
            e.Handled = true;
        }

        private void TimeoutEdit_Spin(object sender, SpinEventArgs e)
        {
        }

        private void TimeoutEdit_Validate(object sender, ValidationEventArgs e)
        {
            if (e.Value == null)
            {
                e.IsValid = false;
                return;
            }

            int someValue;
            SerialPortSetupViewModel viewModel = this.DataContext as SerialPortSetupViewModel;
            if (int.TryParse(e.Value.ToString(), out someValue))
            {
                // The allowed range is 100 to 20000 inclusive, so 20000 passes and 20001 fails,
                // and the message names the timeout field and both limits.
                if (someValue > 20000 || someValue < 100)
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    var errorMessage = string.Format(UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_VALUE_OUT_OF_RANGE"), UIFrameworkManager.LanguageManager.GetString("COM_CONNECTION_TIMEOUT"), "100", "20000");
                    e.ErrorContent = errorMessage;
                }
            }
            viewModel?.ConnectStatusInvoke(e.IsValid);
        }
    }
}
