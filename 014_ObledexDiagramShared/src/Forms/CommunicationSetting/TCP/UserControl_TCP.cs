/*
 * Edits the TCP settings of the current node: the IP address, station address, timeout, retry
 * count and network adapter editors are bound through one BindingSource to the TcpConnectorSource
 * that InvokeGetConnectorSetting returns for NodeId. Redraw rebuilds those bindings in a fixed
 * order: clear the old ones, refill the adapter list, then bind. A broadcast search runs through
 * the scan view controller, fills the tree list with the devices it finds, and copies the focused
 * device's IP into the source. The scan adapter combo stays bound to the scan settings for the
 * control's whole life. Hosts show and close the wait form through the events.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraTreeList;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;

using Obledex.Diagram.Shared.Forms.ScanDevice;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Communication.ConnectorSource;

namespace Obledex.Diagram.Shared.Forms.CommunicationSetting.TCP
{
    internal sealed partial class UserControl_TCP : UserControlRightSide
    {
        /// <summary>
        /// Every editor binding goes through this one source, so changing its DataSource moves all
        /// of them to another connector at once; ClearDataBindings sets it to null.
        /// </summary>
        private readonly BindingSource _bindingSource = new BindingSource();

        private Guid _nodeId;
        /// <summary>
        /// Together with _previouslyInputIp, this lets Redraw put back a validated IP the user
        /// typed when the view returns to the same node.
        /// </summary>
        private Guid _previousNonNullNodeId;
        private string _previouslyInputIp = string.Empty;

        /// <summary>
        /// The getter is read only in the constructor; the setter is called only after a search
        /// finds at least one device.
        /// </summary>
        private readonly Func<string> _getDefaultEthernetNetworkAdapter;
        private readonly Action<string> _setDefaultEthernetNetworkAdapter;

        /// <summary>
        /// Holds the adapter list, the chosen scan adapter and the device list that searches
        /// produce.
        /// </summary>
        private Form_Scan_Device_ViewController _scanDeviceVc;

        public UserControl_TCP(IList<Form_CommunicationSetting.ConnectivityOption> connectivityOptionList, Func<string> getDefaultEthernetNetworkAdapter, Action<string> setDefaultEthernetNetworkAdapter)
        {
            InitializeComponent();

            layoutControlGroupSetting.AllowCustomizeChildren = false;
            layoutControlGroupBroadcastSearch.AllowCustomizeChildren = false;

            InitializeComboBoxStationAddress();
            PutConnectivityOption(connectivityOptionList);
            _getDefaultEthernetNetworkAdapter = getDefaultEthernetNetworkAdapter;
            _setDefaultEthernetNetworkAdapter = setDefaultEthernetNetworkAdapter;

            _scanDeviceVc = new Form_Scan_Device_ViewController();

            // The stored default is applied only if it is still in the adapter list; otherwise the
            // controller's own Adapter value is kept.
            var defaultNic = getDefaultEthernetNetworkAdapter();
            if (_scanDeviceVc.VM_Setting.AdapaterList.Contains(defaultNic))
            {
                _scanDeviceVc.VM_Setting.Adapter = defaultNic;
            }
            // EditValue is set before the binding so the combo shows the adapter at once;
            // OnPropertyChanged then writes each selection back to VM_Setting.Adapter.
            comboBoxScanNic.EditValue = _scanDeviceVc.VM_Setting.Adapter;
            comboBoxScanNic.DataBindings.Add("EditValue", _scanDeviceVc.VM_Setting, "Adapter", false, DataSourceUpdateMode.OnPropertyChanged);

            comboBoxScanNic.Properties.Items.Clear();
            comboBoxScanNic.Properties.Items.AddRange(_scanDeviceVc.VM_Setting.AdapaterList.ToList());

            // Timeout and retry count are shown only; their bindings use
            // DataSourceUpdateMode.Never, so nothing typed there reaches the source.
            textEditTimeout.Enabled = false;
            textEditRetryCount.Enabled = false;
        }

        /// <summary>
        /// Raised only by ButtonBroadcastSearch_Click, around the search.
        /// </summary>
        internal event Action OnRequireShowingWaitForm;
        internal event Action OnRequireCloseWaitForm;
        internal event Action<string> OnRequireSetWaitFormDescription;

        internal override Form_CommunicationSetting.ConnectivityOption WhoAmI => Form_CommunicationSetting.ConnectivityOption.TCP;

        internal override Guid NodeId
        {
            get => _nodeId;
            set
            {
                // Setting the same id again returns here, so the recorded previous id is not
                // replaced by the current one.
                if (_nodeId == value)
                {
                    return;
                }

                // Records the old id whenever it is non-empty. A switch from Guid.Empty leaves the
                // previous id untouched, which is what lets Redraw recognise a return to the same
                // node.
                if (_nodeId != Guid.Empty)
                {
                    _previousNonNullNodeId = _nodeId;
                }

                _nodeId = value;
            }
        }
        protected override LookUpEdit LookUpEditConnectivityOption => lookUpEditConnectivityOption;

        public override void Redraw()
        {
            // With no node selected, the editors keep whatever bindings they already have.
            if (NodeId == Guid.Empty)
            {
                return;
            }

            // The old bindings must be removed first because Windows Forms throws when a second
            // binding is added to an already bound property.
            ClearDataBindings();

            // The adapter list must be refreshed before BindingNetworkAdapterProperty checks
            // whether the source's adapter is in it.
            InitializeComboBoxNetworkAdapterName();

            if (InvokeGetConnectorSetting(NodeId).DataSource is TcpConnectorSource connectorSource)
            {
                // Restores the IP the user typed when coming back to the same node via an empty
                // selection. Example: with B→Empty, Empty→B the setter leaves
                // _previousNonNullNodeId at B, so the typed IP is written back. Otherwise the
                // source's stored IP becomes the new baseline.
                if (_nodeId == _previousNonNullNodeId && !string.IsNullOrWhiteSpace(_previouslyInputIp) && IPAddress.TryParse(_previouslyInputIp, out _))
                {
                    connectorSource.IpAddressString = _previouslyInputIp;
                }
                else
                {
                    _previouslyInputIp = connectorSource.IpAddressString;
                }

                BindingNetworkAdapterProperty(connectorSource, true);
                _bindingSource.DataSource = connectorSource;

                // The IP reaches the source only after validation, so TextEditIpAddress_Validating
                // can reject it first; the station address is written on every change.
                textEditIpAddress.DataBindings.Add("Text", _bindingSource, nameof(connectorSource.IpAddressString), false, DataSourceUpdateMode.OnValidation);
                comboBoxStationAddress.DataBindings.Add("Text", _bindingSource, nameof(connectorSource.SlaveID), false, DataSourceUpdateMode.OnPropertyChanged);
                textEditTimeout.DataBindings.Add("Text", _bindingSource, nameof(connectorSource.TimeoutMs), false, DataSourceUpdateMode.Never);
                textEditRetryCount.DataBindings.Add("Text", _bindingSource, nameof(connectorSource.RetryCount), false, DataSourceUpdateMode.Never);
            }
        }
        public override void RemoveConnectivityOptionUi()
        {
            layoutControlItemConnectivityOption.Visibility = LayoutVisibility.Never;
            // The item is hidden, then taken out of its group, and its editor is removed from the
            // layout control.
            layoutControlItemConnectivityOption.Parent.Remove(layoutControlItemConnectivityOption);
            layoutControl3.Controls.Remove(lookUpEditConnectivityOption);
        }

        public override void Destroy()
        {
            ClearDataBindings();
        }

        public override void ClearDataBindings()
        {
            // These are the editors that Redraw binds; comboBoxScanNic is left out, so its binding
            // to the scan settings survives.
            var controls = new Control[]
            {
                textEditIpAddress,
                comboBoxStationAddress,
                comboBoxEditNic,
                textEditTimeout,
                textEditRetryCount,
            };
            foreach (var c in controls)
            {
                c.DataBindings.Clear();
            }
            _bindingSource.DataSource = null;
        }


        private void InitializeComboBoxStationAddress()
        {
            comboBoxStationAddress.Properties.Items.Clear();
            // The loop counter is a ushort so that i <= 255 can become false; with a byte, i would
            // wrap from 255 to 0 and the loop would never end.
            for (ushort i = 0; i <= 255; i++)
            {
                comboBoxStationAddress.Properties.Items.Add(i);
            }
        }

        private void InitializeComboBoxNetworkAdapterName()
        {
            comboBoxEditNic.Properties.Items.Clear();
            // Only adapters that are up and are not loopback are listed, by Description;
            // NetworkAdapterName is matched against this text.
            foreach (var key in NetworkInterface.GetAllNetworkInterfaces().Where((x) => x.OperationalStatus == OperationalStatus.Up && x.NetworkInterfaceType != NetworkInterfaceType.Loopback).Select((x) => x.Description))
            {
                comboBoxEditNic.Properties.Items.Add(key);
            }
        }

        // Tree List ========================================================== //

        private void TreeList1_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (e.Node.Focused == true)
            {
                e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
            }
        }

        /// <summary>
        /// Both key release and click copy the focused device's IP, so moving with the arrow keys
        /// updates the source as well.
        /// </summary>
        private void TreeList1_KeyUp(object sender, KeyEventArgs e)
        {
            SetEndPointToSelectedTreeListNode();
        }
        
        private void TreeList1_MouseClick(object sender, MouseEventArgs e)
        {
            SetEndPointToSelectedTreeListNode();
        }

        private void TreeList1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only a double-click on a cell asks the host to close; headers and empty space are
            // ignored.
            var hitInfo = treeList1.CalcHitInfo(e.Location);
            if (hitInfo.HitInfoType == HitInfoType.Cell)
            {
                RaiseNotify_OnRequireClose();
            }
        }

        private void TreeList1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                RaiseNotify_OnRequireClose();
            }
        }

        private void TreeList1_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            if (sender is TreeList sender1)
            {
                // No context menu appears over the empty area of the list.
                if (sender1.CalcHitInfo(e.Point).HitInfoType == HitInfoType.Empty)
                {
                    e.Allow = false;
                }
            }
        }

        private async void ButtonBroadcastSearch_Click(object sender, EventArgs e)
        {
            try
            {
                OnRequireShowingWaitForm?.Invoke();

                OnRequireSetWaitFormDescription?.Invoke(SolsaVel.Language.Message.SearchingDevices);
                // The list is emptied before the search so old results don't stay on screen, and
                // it is set again afterwards whether or not devices were found.
                treeList1.DataSource = null;
                await _scanDeviceVc.BroadcastSearch(null, "");
                if (!_scanDeviceVc.VM_Setting.DeviceInfoList.Any())
                {
                    MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.UnableToFindAnyModule, SolsaVel.Language.Common.Warning,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    // The adapter is saved as the default only when it found something.
                    _setDefaultEthernetNetworkAdapter(_scanDeviceVc.VM_Setting.Adapter);
                }
                treeList1.DataSource = _scanDeviceVc.VM_Setting.DeviceInfoList;
            }
            finally
            {
                // The wait form is closed even when BroadcastSearch throws; the exception itself
                // still escapes this async void handler.
                OnRequireCloseWaitForm?.Invoke();
            }
        }

        private void SetEndPointToSelectedTreeListNode()
        {
            Form_Scan_Device_ViewModel.DeviceInfoBase selectedObject;
            // Nothing happens unless a node is focused, a device list exists and the focused
            // record is a DeviceInfoBase.
            if (treeList1.FocusedNode != null && _scanDeviceVc.VM_Setting.DeviceInfoList != null)
            {
                if ((selectedObject = treeList1.GetDataRecordByNode(treeList1.FocusedNode) as Form_Scan_Device_ViewModel.DeviceInfoBase) == null)
                {
                    return;
                }
            }
            else return;

            if (InvokeGetConnectorSetting(NodeId).DataSource is TcpConnectorSource connectorSource == false)
            {
                // If the node's source is no longer TCP, the host is asked to close.
                RaiseNotify_OnRequireClose();
                return;
            }

            if (connectorSource.IpAddressString != selectedObject.IPAddress)
            {
                connectorSource.IpAddressString = selectedObject.IPAddress;
            }
        }

        private void ComboBoxNic_EditValueChanged(object sender, EventArgs e)
        {
            // Copies the scan combo's choice into the scan settings.
            _scanDeviceVc.VM_Setting.Adapter = comboBoxScanNic.EditValue.ToString();
        }

        private void TextEditIpAddress_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter forces validation, which commits a typed IP at once, because that binding
            // updates only on validation.
            if (e.KeyData == Keys.Return)
            {
                textEditIpAddress.DoValidate();
            }
        }

        private void TextEditIpAddress_Validating(object sender, CancelEventArgs e)
        {
            var sender1 = sender as TextEdit;
            // Unchanged text is not checked again.
            if (sender1.IsModified == false)
            {
                return;
            }

            if (IPAddress.TryParse(sender1.EditValue.ToString(), out var ipAddress) == false || ipAddress.AddressFamily != AddressFamily.InterNetwork)
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.IpAddressInvalid, SolsaVel.Language.Common.Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _bindingSource.CancelEdit();
                e.Cancel = true;
                return;
            }

            // This is the value Redraw writes back when the same node is shown again.
            _previouslyInputIp = sender1.EditValue.ToString();
        }

        private void SimpleButtonRefreshNic_Click(object sender, EventArgs e)
        {
            if (InvokeGetConnectorSetting(NodeId).DataSource is TcpConnectorSource connectorSource == false)
            {
                return;
            }

            // The adapter list and its binding are rebuilt with this handler detached.
            comboBoxEditNic.EditValueChanged -= ComboBoxNic_EditValueChanged;

            comboBoxEditNic.DataBindings.Clear();

            InitializeComboBoxNetworkAdapterName();

            BindingNetworkAdapterProperty(connectorSource, false);

            comboBoxEditNic.EditValueChanged += ComboBoxNic_EditValueChanged;
        }

        /// <summary>
        /// If the source's adapter is not among the listed names, the first listed adapter is
        /// written into the source and selected. Example: the stored adapter is down and two others
        /// are up, so NetworkAdapterName becomes the first of them. With an empty list nothing is
        /// bound and the combo is disabled. Only Redraw passes true; a refresh keeps the current
        /// binding source.
        /// </summary>
        private void BindingNetworkAdapterProperty(TcpConnectorSource tcpSource, bool resetBindingDataSource)
        {
            var flag = true;
            if (!comboBoxEditNic.Properties.Items.Cast<string>().Any(x => x == tcpSource.NetworkAdapterName))
            {
                if (comboBoxEditNic.Properties.Items.Count > 0)
                {
                    tcpSource.NetworkAdapterName = comboBoxEditNic.Properties.Items[0].ToString();
                    comboBoxEditNic.SelectedItem = comboBoxEditNic.Properties.Items[0];
                }
                else
                {
                    flag = false;
                }
            }

            if (resetBindingDataSource)
            {
                _bindingSource.DataSource = tcpSource;
            }

            if (flag)
            {
                comboBoxEditNic.DataBindings.Add("Text", _bindingSource, nameof(tcpSource.NetworkAdapterName), false, DataSourceUpdateMode.OnPropertyChanged);
                comboBoxEditNic.Enabled = true;
            }
            else
            {
                comboBoxEditNic.Enabled = false;
            }
        }
    }
}
