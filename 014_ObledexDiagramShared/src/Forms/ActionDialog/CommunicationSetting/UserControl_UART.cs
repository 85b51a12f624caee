/*
 * Shows the UART settings of the view controller's connector in read-only text fields. RefreshUi
 * clears old bindings, stores the view controller in WeakVc and binds each editor one way to a
 * UartConnectorSource; with DataSourceUpdateMode.Never, edits never flow back. The parity and
 * stop-bits editors replace their shown value in FormatEditValue handlers that reread the source
 * through WeakVc. ClearDataBindings removes both the bindings and the stored view controller.
 * ExtractLayoutControlGroup hands out the root layout group so a host can place these items.
 */
using System.Windows.Forms;

using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;

using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.CustomUI;

namespace Obledex.Diagram.Shared.Forms.ActionDialog.CommunicationSetting
{
    internal partial class UserControl_UART : UserControlCommunicationSetting
    {
        #region Constructors

        public UserControl_UART()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        public override LayoutControlGroup ExtractLayoutControlGroup()
        {
            return this.Root;
        }

        /// <summary>
        /// With a null view controller or a data source that is not a UartConnectorSource, the
        /// control is disabled and existing bindings and WeakVc are left as they were.
        /// </summary>
        public override void RefreshUi(Form_ActionDialog.ViewController vc)
        {
            var connectorSource = vc?.ConnectorSetting.DataSource as UartConnectorSource;

            if (connectorSource is null)
            {
                this.Enabled = false;
                return;
            }

            this.Enabled = true;
            // Clearing first keeps a second call from adding another "Text" binding to the same
            // editor, which DataBindings rejects.
            ClearDataBindings();

            // The format handlers read the source through WeakVc rather than from the binding, so
            // it must point at the current view controller.
            WeakVc.SetTarget(vc);

            textEditPortName.DataBindings.Add("Text", connectorSource, nameof(connectorSource.PortName), false, DataSourceUpdateMode.Never);
            textEditStationAddress.DataBindings.Add("Text", connectorSource, nameof(connectorSource.SlaveID), false, DataSourceUpdateMode.Never);
            textEditMode.DataBindings.Add("Text", connectorSource, nameof(connectorSource.Mode), false, DataSourceUpdateMode.Never);
            textEditDataLength.DataBindings.Add("Text", connectorSource, nameof(connectorSource.DataBits), false, DataSourceUpdateMode.Never);
            // Only Parity and StopBits bind with formatting enabled; their shown text is then
            // replaced by the FormatEditValue handlers.
            textEditParity.DataBindings.Add("Text", connectorSource, nameof(connectorSource.Parity), true, DataSourceUpdateMode.Never);
            textEditStopBits.DataBindings.Add("Text", connectorSource, nameof(connectorSource.StopBits), true, DataSourceUpdateMode.Never);
            textEditBaudRate.DataBindings.Add("Text", connectorSource, nameof(connectorSource.BaudRate), false, DataSourceUpdateMode.Never);
            textEditTimeout.DataBindings.Add("Text", connectorSource, nameof(connectorSource.TimeoutMs), false, DataSourceUpdateMode.Never);
            textEditRetryCount.DataBindings.Add("Text", connectorSource, nameof(connectorSource.RetryCount), false, DataSourceUpdateMode.Never);
        }

        public override void ClearDataBindings()
        {
            foreach (var control in this.GetInteractiveControls())
            {
                control.DataBindings.Clear();
            }

            WeakVc.SetTarget(null);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Lists every bound editor; a newly bound editor must be added here, or ClearDataBindings
        /// will leave its binding in place.
        /// </summary>
        private Control[] GetInteractiveControls()
        {
            return new Control[]
            {
                textEditPortName, textEditStationAddress, textEditMode, textEditDataLength, textEditParity, textEditStopBits,
                textEditBaudRate, textEditTimeout, textEditRetryCount
            };
        }

        /// <summary>
        /// Shows the display name of the current source's Parity instead of the bound value. If
        /// WeakVc holds nothing, the default text stays; if the data source is no longer UART, the
        /// control is disabled.
        /// </summary>
        private void TextEditParity_FormatEditValue(object sender, ConvertEditValueEventArgs e)
        {
            if (!WeakVc.TryGetTarget(out var vc))
            {
                return;
            }

            if (vc?.ConnectorSetting.DataSource is not UartConnectorSource connectorSource)
            {
                this.Enabled = false;
                return;
            }

            e.Value = connectorSource.Parity.GetDisplayName();
            e.Handled = true;
        }

        /// <summary>
        /// Works like the parity handler, but for StopBits.
        /// </summary>
        private void TextEditStopBits_FormatEditValue(object sender, ConvertEditValueEventArgs e)
        {
            if (!WeakVc.TryGetTarget(out var vc))
            {
                return;
            }

            if (vc?.ConnectorSetting.DataSource is not UartConnectorSource connectorSource)
            {
                this.Enabled = false;
                return;
            }

            e.Value = connectorSource.StopBits.GetDisplayName();
            e.Handled = true;
        }

        #endregion
    }
}
