/*
 * Checks the input of three editors in the network parameter settings view: the baud rate choice,
 * a custom baud rate text and the communication protocol choice. Each handler takes the view model
 * from DataContext, stores the verdict in one of its validity flags, then marks the editor's
 * validation event with an error type and message. The custom baud rate check is done by the view
 * model, which returns an error text, while the two choices only have to be non-empty.
 */
#region
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product;
using DevExpress.Xpf.Grid;
using System.Data;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;

#endregion
namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkParaSettingView : UserControl
    {
        #region Member
        /// <summary>
        /// Cached on the first validation that finds a matching DataContext; once set, it is kept
        /// even if DataContext changes later.
        /// </summary>
        private NetworkParaSettingViewModel viewModel = null;
        #endregion
        public NetworkParaSettingView()
        {
            InitializeComponent();
        }
        #region Controls events
        private void cbEdit_BaudRate_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (viewModel == null)
            {
                viewModel = this.DataContext as NetworkParaSettingViewModel;
            }

            // When DataContext is not this view model, the event is left untouched, so the
            // editor's own validation result stands.
            if (viewModel == null)
            {
                return;
            }

            if (e != null)
            {
                // Whitespace counts as empty, so a value of "  " is invalid, and so is a null
                // value, because the null-conditional call yields null.
                viewModel.BaudRate_IsValid = !string.IsNullOrWhiteSpace(e.Value?.ToString());
                e.IsValid = viewModel.BaudRate_IsValid;
                if (viewModel.BaudRate_IsValid)
                {
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
                    e.ErrorContent = string.Empty;
                }
                else
                {
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                }
                // Marking the event handled makes the editor take the IsValid and error values set
                // here.
                e.Handled = true;
            }
        }
        private void txtEdit_CustomBaudRate_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (viewModel == null)
            {
                viewModel = this.DataContext as NetworkParaSettingViewModel;
            }

            if (viewModel == null)
            {
                return;
            }

            if (e != null)
            {
                // A null value is passed on as an empty string, so the view model check always
                // gets a string.
                string eValue = string.Empty;
                if (e.Value != null)
                {
                    eValue = e.Value.ToString();
                }
                // An empty or whitespace message means the value passed; any other text is shown
                // as the error.
                string errorMessage = viewModel.CheckAndUpdateCustomBaudRateFormParameter(eValue);
                viewModel.CustomBaudRate_IsValid = string.IsNullOrWhiteSpace(errorMessage);
                e.IsValid = viewModel.CustomBaudRate_IsValid;
                if (viewModel.CustomBaudRate_IsValid)
                {
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
                    e.ErrorContent = string.Empty;
                    // The value is stored only when it is valid, so CustomBaudRateValue keeps the
                    // last accepted entry.
                    viewModel.CustomBaudRateValue = eValue;
                }
                else
                {
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = errorMessage;
                }
                e.Handled = true;
            }
        }
        private void cbEdit_CommProtocol_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (viewModel == null)
            {
                viewModel = this.DataContext as NetworkParaSettingViewModel;
            }

            if (viewModel == null)
            {
                return;
            }

            // Outside the non-PLC Modbus case, CommProtocol_IsValid keeps its old value and the
            // event is not changed.
            if (e != null && viewModel.NonPLCMODBUSCase)
            {
                viewModel.CommProtocol_IsValid = !string.IsNullOrWhiteSpace(e.Value?.ToString());
                e.IsValid = viewModel.CommProtocol_IsValid;
                if (viewModel.CommProtocol_IsValid)
                {
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
                    e.ErrorContent = string.Empty;
                }
                else
                {
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY");
                }
                e.Handled = true;
            }
        }

        #endregion Control events
    }
}
