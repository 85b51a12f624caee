/*
 * Code-behind for the driver setup view that checks the typed station number and passes the result
 * to CommgrSetupViewModel.ConnectStatusInvoke, which raises its enableConnect event.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.UIFramework;
using DevExpress.XtraEditors.DXErrorProvider;

namespace PelreLin.DranoVel.Communication.UI.Setup
{
    public partial class CommgrSetupView : UserControl
    {
        public CommgrSetupView()
        {
            InitializeComponent();
        }

        private void StationNumberTextBox_Validate(object sender, ValidationEventArgs e)
        {
            // Null input is rejected and the method returns before the view model hears anything.
            if (e.Value == null)
            {
                e.IsValid = false;
                return;
            }

            int stationNumber;
            var ViewModel = this.DataContext as CommgrSetupViewModel;
            if (int.TryParse(e.Value.ToString(), out stationNumber))
            {
                // The range is 0 to 255 inclusive, so 256 or -1 becomes a critical error, while
                // text that does not parse keeps whatever validity the editor already set.
                if (stationNumber > 255 || stationNumber < 0)
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("COM_STATION_NUMBER_WARNING");
                }
            }
            ViewModel?.ConnectStatusInvoke(e.IsValid);
        }

        private void StationNumberTextBox_Spin(object sender, SpinEventArgs e)
        {
            // Marking the spin as handled keeps the editor from stepping the station number.
            e.Handled = true;
        }

    }
}
