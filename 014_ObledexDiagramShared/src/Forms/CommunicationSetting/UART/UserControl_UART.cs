/*
 * Shows and edits the serial (UART) settings of the connector belonging to the node in NodeId,
 * inside the designer-built layout. Redraw first drops old bindings and handlers, then refills
 * every option list, binds the text-valued fields to the node's UartConnectorSource through one
 * BindingSource, and attaches handlers for the COM port, mode, parity and stop-bit lists, which
 * write the chosen option's value into the source. The refresh button rebuilds only the lists and
 * reselects a port. When no port is found, every interactive control is disabled and a plain "N/A"
 * entry is shown instead. Destroy, which Dispose calls, undoes the bindings and handlers.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Windows.Forms;
using Control = System.Windows.Forms.Control;
using System.Collections.Generic;
using System;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Define.Enum;
using System.Linq;

namespace Obledex.Diagram.Shared.Forms.CommunicationSetting.UART
{
    internal sealed partial class UserControl_UART : UserControlRightSide
    {
        private Guid _nodeId;  // backing field for 'NodeId'

        /// <summary>
        /// Set only by the NodeId setter when one non-empty id is replaced by another non-empty id.
        /// </summary>
        private Guid _previousNonNullNodeId;

        /// <summary>
        /// Shared by all Text bindings. Redraw points it at the connector's data source, and
        /// ClearDataBindings sets it back to null.
        /// </summary>
        private readonly BindingSource _bindingSource = new BindingSource();

        public UserControl_UART(IList<Form_CommunicationSetting.ConnectivityOption> connectivityOptionList)
        {
            this.InitializeComponent();

            this.layoutControlGroupSetting.AllowCustomizeChildren = false;

            base.PutConnectivityOption(connectivityOptionList);

            // Timeout and retry count are shown but not editable here; their bindings below also
            // never write back to the source.
            this.textEditTimeout.Enabled = false;
            this.textEditRetryCount.Enabled = false;
        }

        internal override Form_CommunicationSetting.ConnectivityOption WhoAmI => Form_CommunicationSetting.ConnectivityOption.UART;
        internal override Guid NodeId
        {
            get => _nodeId;
            set
            {
                // Assigning the same id again changes nothing, so the previous id is kept.
                if (this._nodeId == value)
                {
                    return;
                }

                // Only a move between two real ids is remembered: A to B stores A, while A to
                // Empty or Empty to B leaves the previous id unchanged.
                if (this._nodeId != Guid.Empty && value != Guid.Empty)
                {
                    _previousNonNullNodeId = this._nodeId;
                }

                this._nodeId = value;
            }
        }

        protected override LookUpEdit LookUpEditConnectivityOption => this.lookUpEditConnectivityOption;

        public override void Redraw()
        {
            // With no node selected the controls keep whatever they last showed.
            if (this.NodeId == Guid.Empty)
            {
                return;
            }

            // Old handlers are removed before the lists are rebuilt, so clearing and refilling the
            // items cannot write partial selections into a source.
            this.ClearDataBindings();

            this.RefreshComboBoxOptions();

            // If there is no available port, do nothing
            bool isComPortAvailable = this.comboBoxEditComPort.Properties.Items.Count > 0;
            if (!isComPortAvailable)
            {
                // DisableUi adds the string "N/A" as the only item, so the port list is no longer
                // empty after this point; isComPortAvailable keeps the value taken before that.
                this.DisableUi();
            }

            // Data binding

            if (this.InvokeGetConnectorSetting(this.NodeId).DataSource is not UartConnectorSource uartSource)
            {
                // There might be a different connector type
                return;
            }

            // This runs after the early return, so a node with another connector type is left with
            // no bindings at all.
            this._bindingSource.DataSource = this.InvokeGetConnectorSetting(this.NodeId).DataSource;

            // Station address, data length and baud rate update the source as soon as their Text
            // changes, because they use OnPropertyChanged.
            this.comboBoxEditStationAddress.DataBindings.Add("Text", this._bindingSource, nameof(UartConnectorSource.SlaveID), formattingEnabled: false, DataSourceUpdateMode.OnPropertyChanged);

            this.comboBoxEditDataLength.DataBindings.Add("Text", this._bindingSource, nameof(UartConnectorSource.DataBits), formattingEnabled: false, DataSourceUpdateMode.OnPropertyChanged);

            this.comboBoxEditBaudRate.DataBindings.Add("Text", this._bindingSource, nameof(UartConnectorSource.BaudRate), formattingEnabled: false, DataSourceUpdateMode.OnPropertyChanged);

            // DataSourceUpdateMode.Never makes these two fields display-only: the source fills
            // them, but edits are not written back.
            this.textEditTimeout.DataBindings.Add("Text", this._bindingSource, nameof(UartConnectorSource.TimeoutMs), formattingEnabled: false, DataSourceUpdateMode.Never);

            this.textEditRetryCount.DataBindings.Add("Text", this._bindingSource, nameof(UartConnectorSource.RetryCount), formattingEnabled: false, DataSourceUpdateMode.Never);

            // Event binding

            if (isComPortAvailable)
            {
                // Skipped when there are no ports, because the only item is then the string "N/A"
                // and not an OptionComPort.
                this.comboBoxEditComPort.SelectedValueChanged += this.ComboBoxEditComPort_SelectedValueChanged;
            }
            this.comboBoxEditMode.SelectedIndexChanged += this.ComboBoxEditMode_SelectedIndexChanged;
            this.comboBoxEditParity.SelectedValueChanged += this.ComboBoxEditParity_SelectedValueChanged;
            this.comboBoxEditStopBits.SelectedIndexChanged += this.ComboBoxEditStopBits_SelectedIndexChanged;

            // Post-binding actions to get fields in sync
            if (isComPortAvailable)
            {
                // Handlers are attached before these selections are made. A stored value that
                // matches no option falls back to the first option, which the handler can then
                // write into the source; for example, an unknown parity becomes "n", meaning None.
                var item = this.comboBoxEditComPort.Properties.Items.Cast<OptionComPort>()
                    .FirstOrDefault(x => x.PortName == uartSource.PortName);

                if (item is null)
                {
                    this.comboBoxEditComPort.SelectedItem = this.comboBoxEditComPort.Properties.Items[0];
                }
                else
                {
                    this.comboBoxEditComPort.SelectedItem = item;
                }
            }

            {
                // Selecting a mode can also trigger the mode handler, which fixes or frees the
                // data length field.
                var item = this.comboBoxEditMode.Properties.Items.Cast<OptionMode>()
                    .FirstOrDefault(x => x.Mode == uartSource.Mode);

                if (item is null)
                {
                    this.comboBoxEditMode.SelectedItem = this.comboBoxEditMode.Properties.Items[0];
                }
                else
                {
                    this.comboBoxEditMode.SelectedItem = item;
                }
            }

            {
                var item = this.comboBoxEditParity.Properties.Items.Cast<OptionParity>()
                    .FirstOrDefault(x => x.Parity == uartSource.Parity);

                if (item is null)
                {
                    this.comboBoxEditParity.SelectedItem = this.comboBoxEditParity.Properties.Items[0];
                }
                else
                {
                    this.comboBoxEditParity.SelectedItem = item;
                }
            }

            {
                var item = this.comboBoxEditStopBits.Properties.Items.Cast<OptionStopBits>()
                    .FirstOrDefault(x => x.StopBits == uartSource.StopBits);

                if (item is null)
                {
                    this.comboBoxEditStopBits.SelectedItem = this.comboBoxEditStopBits.Properties.Items[0];
                }
                else
                {
                    this.comboBoxEditStopBits.SelectedItem = item;
                }
            }
        }

        public override void RemoveConnectivityOptionUi()
        {
            // Hides the item, removes it from its group, and takes the editor out of the layout
            // control, so the connectivity selector disappears from this panel.
            this.layoutControlItemConnectivityOption.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            this.layoutControlItemConnectivityOption.Parent.Remove(this.layoutControlItemConnectivityOption);
            this.layoutControl3.Controls.Remove(this.lookUpEditConnectivityOption);
        }

        public override void Destroy()
        {
            // Dispose calls this before releasing components, so no handler or binding still
            // refers to a connector source afterwards.
            this.ClearDataBindings();
        }

        public override void ClearDataBindings()
        {
            // Removing a handler that was never added has no effect, so this can run before the
            // first Redraw.
            this.comboBoxEditComPort.SelectedValueChanged -= this.ComboBoxEditComPort_SelectedValueChanged;
            this.comboBoxEditMode.SelectedIndexChanged -= this.ComboBoxEditMode_SelectedIndexChanged;
            this.comboBoxEditParity.SelectedValueChanged -= this.ComboBoxEditParity_SelectedValueChanged;
            this.comboBoxEditStopBits.SelectedIndexChanged -= this.ComboBoxEditStopBits_SelectedIndexChanged;

            foreach (var control in this.GetInteractiveControls())
            {
                control.DataBindings.Clear();
            }

            this._bindingSource.DataSource = null;
        }

        /// <summary>
        /// These nine controls are the ones whose bindings are cleared and whose Enabled state
        /// DisableUi and EnableUi switch together.
        /// </summary>
        private Control[] GetInteractiveControls()
        {
            return new Control[]
            {
                this.comboBoxEditComPort,
                this.comboBoxEditStationAddress,
                this.comboBoxEditMode,
                this.comboBoxEditDataLength,
                this.comboBoxEditParity,
                this.comboBoxEditStopBits,
                this.comboBoxEditBaudRate,
                this.textEditTimeout,
                this.textEditRetryCount,
            };
        }

        private void RefreshComboBoxOptions()
        {
            // Combobox for valid station addresses from 0 to 255
            this.comboBoxEditStationAddress.Properties.Items.Clear();
            // A ushort loop variable reaches 256 and stops, giving 256 entries from 0 to 255.
            for (ushort i = 0; i <= 255; ++i)
            {
                this.comboBoxEditStationAddress.Properties.Items.Add(i);
            }

            // Combobox for com ports
            this.comboBoxEditComPort.Properties.Items.Clear();
            // Item1 of each pair is used as the device name and Item2 as the port name. Only the
            // device name is kept as the option's PortName, and Redraw and the refresh button
            // compare against that value.
            foreach (var pair in UartConnectorSource.GetComPortNames())
            {
                var deviceName = pair.Item1;
                var portName = pair.Item2;
                this.comboBoxEditComPort.Properties.Items.Add(new OptionComPort(
                    text: $"{deviceName} ({portName})", // Prints "PCAN-USB (USB7)" on combobox
                    portName: deviceName)); // Passes "PCAN-USB" to UartConnectorSource
            }

            // Combobox for mode
            this.comboBoxEditMode.Properties.Items.Clear();
            this.comboBoxEditMode.Properties.Items.Add(new OptionMode("ASCII", Mode.ASCII));
            this.comboBoxEditMode.Properties.Items.Add(new OptionMode("RTU", Mode.RTU));

            // Combobox for data length
            this.comboBoxEditDataLength.Properties.Items.Clear();
            // Only 7 and 8 are offered. In RTU mode the mode handler forces 8 and locks the field.
            this.comboBoxEditDataLength.Properties.Items.Add(7);
            this.comboBoxEditDataLength.Properties.Items.Add(8);

            // Combobox for parity
            this.comboBoxEditParity.Properties.Items.Clear();
            // The short letters are the visible texts, and the enum value is what reaches the
            // source.
            this.comboBoxEditParity.Properties.Items.Add(new OptionParity("n", UartOption.Parity.None));
            this.comboBoxEditParity.Properties.Items.Add(new OptionParity("o", UartOption.Parity.Odd));
            this.comboBoxEditParity.Properties.Items.Add(new OptionParity("e", UartOption.Parity.Even));

            // Combobox for stop bits
            this.comboBoxEditStopBits.Properties.Items.Clear();
            this.comboBoxEditStopBits.Properties.Items.Add(new OptionStopBits("1", UartOption.StopBits.One));
            this.comboBoxEditStopBits.Properties.Items.Add(new OptionStopBits("2", UartOption.StopBits.Two));

            // Combobox for baud rates
            this.comboBoxEditBaudRate.Properties.Items.Clear();
            // Baud rates are added as integers, and the Text binding carries the chosen value into
            // BaudRate.
            this.comboBoxEditBaudRate.Properties.Items.Add(4800);
            this.comboBoxEditBaudRate.Properties.Items.Add(9600);
            this.comboBoxEditBaudRate.Properties.Items.Add(19200);
            this.comboBoxEditBaudRate.Properties.Items.Add(38400);
            this.comboBoxEditBaudRate.Properties.Items.Add(57600);
            this.comboBoxEditBaudRate.Properties.Items.Add(115200);
            this.comboBoxEditBaudRate.Properties.Items.Add(230400);
            this.comboBoxEditBaudRate.Properties.Items.Add(460800);
            this.comboBoxEditBaudRate.Properties.Items.Add(921600);
        }
        private void ComboBoxEditComPort_SelectedValueChanged(object sender, EventArgs e)
        {
            // Returns quietly when no node is set or the node's connector is not a UART one.
            if (!this.TryGetUartConnectorSource(out var source))
            {
                return;
            }

            // Expects an OptionComPort. Redraw and the refresh button attach this handler only
            // when real ports are listed, never for the "N/A" string.
            var item = this.comboBoxEditComPort.SelectedItem as OptionComPort;
            source.PortName = item.PortName;
        }
        private void ComboBoxEditMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.TryGetUartConnectorSource(out var source))
            {
                return;
            }

            var item = this.comboBoxEditMode.SelectedItem as OptionMode;
            source.Mode = item.Mode;

            if (item.Mode == Mode.RTU)
            {
                // RTU always uses 8 data bits here. Setting EditValue changes the Text that is
                // bound to DataBits, and the field is locked.
                this.comboBoxEditDataLength.EditValue = 8;
                this.comboBoxEditDataLength.Enabled = false;
            }
            else
            {
                // In ASCII mode the field is unlocked again, but not while the port list shows
                // only the "N/A" placeholder, so a disabled panel stays disabled.
                if (this.comboBoxEditComPort.Properties.Items.Count > 0 && this.comboBoxEditComPort.Properties.Items[0].ToString() != "N/A")
                {
                    this.comboBoxEditDataLength.Enabled = true;
                }
            }
        }
        private void ComboBoxEditParity_SelectedValueChanged(object sender, EventArgs e)
        {
            if (!this.TryGetUartConnectorSource(out var source))
            {
                return;
            }

            var item = this.comboBoxEditParity.SelectedItem as OptionParity;
            source.Parity = item.Parity;
        }
        private void ComboBoxEditStopBits_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.TryGetUartConnectorSource(out var source))
            {
                return;
            }

            var item = this.comboBoxEditStopBits.SelectedItem as OptionStopBits;
            source.StopBits = item.StopBits;
        }
        private void SimpleButtonRefreshComPort_Click(object sender, EventArgs e)
        {
            // The port handler is detached first, so clearing and refilling the list writes
            // nothing into the source.
            this.comboBoxEditComPort.DataBindings.Clear();
            this.comboBoxEditComPort.SelectedValueChanged -= this.ComboBoxEditComPort_SelectedValueChanged;

            this.RefreshComboBoxOptions();

            if (this.InvokeGetConnectorSetting(this.NodeId).DataSource is not UartConnectorSource uartSource)
            {
                return;
            }

            // The current port is looked up before the list is checked for emptiness. If it is
            // missing, the first port is chosen further down.
            var item = this.comboBoxEditComPort.Properties.Items.Cast<OptionComPort>()
                .FirstOrDefault(x=>x.PortName == uartSource.PortName);

            // If no port is available, disable UI
            if (this.comboBoxEditComPort.Properties.Items.Count < 1)
            {
                this.DisableUi();
            }
            else
            {
                // Reverses an earlier DisableUi by enabling all nine interactive controls.
                this.EnableUi();

                if (item is null)
                {
                    // The handler is attached before the fallback selection, so the first port's
                    // name is written into the source and replaces the port that is now missing.
                    this.comboBoxEditComPort.SelectedValueChanged += this.ComboBoxEditComPort_SelectedValueChanged;
                    this.comboBoxEditComPort.SelectedItem = this.comboBoxEditComPort.Properties.Items[0];
                }
                else
                {
                    // Here the port already matches the source, so it is selected before the
                    // handler is attached and nothing is written back.
                    this.comboBoxEditComPort.SelectedItem = item;
                    this.comboBoxEditComPort.SelectedValueChanged += this.ComboBoxEditComPort_SelectedValueChanged;
                }
            }
        }
        private void DisableUi()
        {
            foreach (var control in this.GetInteractiveControls())
            {
                control.Enabled = false;
            }

            // Meant for an empty port list, so the placeholder becomes item 0 and is selected. It
            // is a plain string and has no port value.
            this.comboBoxEditComPort.Properties.Items.Add("N/A");
            this.comboBoxEditComPort.SelectedItem = this.comboBoxEditComPort.Properties.Items[0];
        }
        private void EnableUi()
        {
            foreach (var control in this.GetInteractiveControls())
            {
                control.Enabled = true;
            }
        }

        private bool TryGetUartConnectorSource(out UartConnectorSource s)
        {
            // An empty NodeId means no node is selected, so there is no connector to look up.
            if (this._nodeId == Guid.Empty)
            {
                s = null;
                return false;
            }

            if (this.InvokeGetConnectorSetting(this.NodeId).DataSource is UartConnectorSource source)
            {
                s = source;
                return true;
            }

            s = null;
            return false;
        }

        /// <summary>
        /// Represents a combobox option whose visible text doesn't match the internal value to which it holds a reference
        /// </summary>
        private class ComboBoxOption
        {
            /// <summary>
            /// Returned by ToString, so the combobox shows this text while the subclass carries the
            /// value that goes to the source.
            /// </summary>
            public readonly string Text;
            public ComboBoxOption(string text)
            {
                Text = text;
            }

            public override string ToString()
            {
                return Text;
            }
        }


        /// <summary>
        /// Redraw and the refresh button match its PortName against the source's PortName to
        /// restore the selection.
        /// </summary>
        private class OptionComPort : ComboBoxOption
        {
            public readonly string PortName;
            public OptionComPort(string text, string portName) : base(text)
            {
                PortName = portName;
            }
        }

        /// <summary>
        /// The fully qualified enum type keeps the field type apart from the field named Mode.
        /// </summary>
        private class OptionMode : ComboBoxOption
        {
            public readonly global::SolsaVel.Define.Enum.Mode Mode;
            public OptionMode(string text, global::SolsaVel.Define.Enum.Mode mode) : base(text)
            {
                Mode = mode;
            }
        }

        private class OptionParity : ComboBoxOption
        {
            public readonly UartOption.Parity Parity;
            public OptionParity(string text, UartOption.Parity parity) : base(text)
            {
                Parity = parity;
            }
        }

        /// <summary>
        /// The handler copies StopBits into the source, and Redraw selects the option whose
        /// StopBits equals the stored value.
        /// </summary>
        private class OptionStopBits : ComboBoxOption
        {
            public readonly UartOption.StopBits StopBits;
            public OptionStopBits(string text, UartOption.StopBits stopBits) : base(text)
            {
                StopBits = stopBits;
            }
        }
    }
}
