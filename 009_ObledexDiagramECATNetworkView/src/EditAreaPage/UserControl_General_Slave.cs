/*
 * Shows and edits the general settings of one EtherCAT slave node picked from the network.
 * UpdateFocus finds the node whose Id matches the building block's NodeId, and InitDataBindings
 * then binds the device name, station address and comment to it two-way and fills the read-only
 * labels. Ports B to D show the name of the node they connect to. Port A gets a dropdown of the
 * peer's eligible ports, or a "not connected" label in its place. Each port change reaches the
 * view through the PropertyChanged handlers, which ClearDataBindings removes before every rebind.
 * Address and Port A edits are passed to the network, which checks them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Network;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using Language = SolsaVel.Language;

namespace Obledex.Diagram.ECAT.NetworkView.EditAreaPage
{
    internal sealed partial class UserControl_General_Slave : DevExpress.XtraEditors.XtraUserControl, ICaption, ISkinChangeable
    {
        #region Private Properties

        /// <summary>
        /// All node lookups, station address changes and reconnections go through this network.
        /// </summary>
        private SolsaVel.Network.EtherCAT.Network _network;
        /// <summary>
        /// The node whose bindings and port handlers are attached now. ClearDataBindings uses it to
        /// unsubscribe from the old node's ports before a new node is bound.
        /// </summary>
        private NodeInfo_ECAT_DeviceBase _lastestUpdateFocusNode;
        /// <summary>
        /// The last requested focus. It is kept even before the handle exists so that the Load
        /// handler can apply it later.
        /// </summary>
        private BuildingBlock _currentFocus;

        #endregion Private Properties

        #region Constructor

        public UserControl_General_Slave(SolsaVel.Network.EtherCAT.Network network)
        {
            _network = network;
            InitializeComponent();
        }

        #endregion Constructor

        #region Public Methods

        public string Caption
        {
            get
            {
                return Language.UserInterface.General;
            }
        }

        public void ChangeSkin()
        {
        }

        /// <summary>
        /// The focus is stored before the handle check, so a call made before the control is shown
        /// is replayed from Load. A null focus keeps the current bindings. If the node is not a
        /// NodeInfo_ECAT_DeviceBase, the controls are left unbound and the previous node stays in
        /// _lastestUpdateFocusNode.
        /// </summary>
        public void UpdateFocus(BuildingBlock buildingBlock)
        {
            _currentFocus = buildingBlock;

            if (!IsHandleCreated)
            {
                return;
            }

            if (_currentFocus is null)
            {
                return;
            }

            // Runs before new bindings are added. WinForms throws when two bindings in one
            // DataBindings collection target the same property, and the port handlers would
            // otherwise be added again on every refocus.
            ClearDataBindings();

            var node = _network.Nodes.FirstOrDefault(x => x.Id == buildingBlock.NodeId);
            if (!(node is null))
            {
                switch (node)
                {
                    case NodeInfo_ECAT_DeviceBase ecatNode:
                        _lastestUpdateFocusNode = ecatNode;
                        InitDataBindings();
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// The three Bindings use OnPropertyChanged, so each keystroke or spin is written straight
        /// to the node. The description, vendor, product code, physics and revision labels are
        /// copied once here and are not refreshed later.
        /// </summary>
        private void InitDataBindings()
        {
            labelControlDeviceName.DataBindings.Add(new Binding("Text", _lastestUpdateFocusNode.Information, nameof(SolsaVel.Network.EtherCAT.Information.Name), false, DataSourceUpdateMode.OnPropertyChanged));
            spinEditSlaveAddress.DataBindings.Add(new Binding("EditValue", _lastestUpdateFocusNode.Information, nameof(SolsaVel.Network.EtherCAT.Information.StationAddress), false, DataSourceUpdateMode.OnPropertyChanged));
            memoEditComment.DataBindings.Add(new Binding("Text", _lastestUpdateFocusNode, nameof(NodeInfo_ECAT_DeviceBase.Comment), false, DataSourceUpdateMode.OnPropertyChanged));
            labelControlDescription.Text = _lastestUpdateFocusNode.Information.Description;
            labelControlVendor.Text = _lastestUpdateFocusNode.Information.VendorName;
            // Prints the value as eight hex digits followed by the decimal value, so a product
            // code of 4660 shows as "0x00001234 (4660)".
            labelControlProductCode.Text = string.Format("0x{0:X8} ({0})", _lastestUpdateFocusNode.Information.ProductCode);
            labelControlPhysics.Text = _lastestUpdateFocusNode.Physics.ToString();
            labelControlRevisionNumber.Text = string.Format("0x{0:X8} ({0})", _lastestUpdateFocusNode.Information.RevisionNo);
            // Port A is subscribed without the physics check used for B to D.
            // InitLookUpEditPortADataBinding rebuilds its display.
            _lastestUpdateFocusNode.PortA.PropertyChanged += Port_PropertyChanged;
            InitLookUpEditPortADataBinding();

            BindingPorts(_lastestUpdateFocusNode.PortB, labelControlPortB, labelControlPortTitleB);
            BindingPorts(_lastestUpdateFocusNode.PortC, labelControlPortC, labelControlPortTitleC);
            BindingPorts(_lastestUpdateFocusNode.PortD, labelControlPortD, labelControlPortTitleD);

            // A port is shown only when it exists and its PhysicsType is not None. In that case
            // the labels are enabled, a handler is attached and the peer's name or NotConnected is
            // shown. Otherwise both labels are disabled, show NotAvailable and get no handler.
            void BindingPorts(PortEtherCAT portEcat, LabelControl labelControlPort, LabelControl labelControlPortTitle)
            {
                if (!(portEcat is null) && portEcat.PhysicsType != PhysicsType.None)
                {
                    labelControlPort.Enabled = true;
                    labelControlPortTitle.Enabled = true;
                    portEcat.PropertyChanged += Port_PropertyChanged;
                    if (!(portEcat.ConnectTo is null))
                    {
                        labelControlPort.Text = (portEcat.ConnectTo.Node as NodeInfo_ECAT_DeviceBase).Information.Name;
                    }
                    else
                    {
                        labelControlPort.Text = Language.UserInterface.NotConnected;
                    }
                }
                else
                {
                    labelControlPortTitle.Enabled = false;
                    labelControlPort.Enabled = false;
                    labelControlPort.Text = Language.UserInterface.NotAvailable;
                }
            }
        }

        /// <summary>
        /// Swaps the single cell of tableLayoutPanelPortA between lookUpEditPortA and a plain
        /// label, based on whether Port A has a connection.
        /// </summary>
        private void InitLookUpEditPortADataBinding()
        {
            // 若此行之Port有連線
            if (!(_lastestUpdateFocusNode.PortA.ConnectTo is null))
            {
                // 判斷LabelControl是否存在，若有則加入換到LookUpEdit，否則直接跳至換到目標
                if (tableLayoutPanelPortA.Controls[0] is LabelControl labelControl)
                {
                    // The label is removed first so that cell 0,0 is free for the dropdown.
                    tableLayoutPanelPortA.Controls.Remove(labelControl);
                    tableLayoutPanelPortA.Controls.Add(lookUpEditPortA, 0, 0);
                }

                // 取得連線目標NodeInfo
                var connectToNode = _lastestUpdateFocusNode.PortA.ConnectTo.Node;

                // 找到與我相連的port
                var linkPort = connectToNode.Ports.Where(x => x.ConnectTo?.Node.Id == _lastestUpdateFocusNode.Id).FirstOrDefault();

                // 找該Node可選的Port
                var availablePorts = connectToNode.Ports.Where(x =>
                                                                x.IsAvailable && x.IsMII == linkPort.IsMII && x.Port != Port.A &&
                                                                (x.ConnectTo is null || x.ConnectTo.Node.Id == _lastestUpdateFocusNode.Id)).ToList();

                // 確認LookUpEdit目前選到哪個Port，Index是
                var indexOflinkPort = availablePorts.IndexOf(linkPort);

                // 若為Slave
                if (connectToNode is NodeInfo_ECAT_DeviceBase nodeInfoDeviceBase)
                {
                    // The list holds the peer's ports that are available, share the MII kind of
                    // the port linked back to this node, are not Port A, and are free or already
                    // linked here. The linked port is therefore in the list. For example, if the
                    // peer's B links here, C is free and D links elsewhere, the list is [B, C] and
                    // the index is 0.
                    var portEditValueList = GetPortAComboBoxSelection(nodeInfoDeviceBase.Information.Name, availablePorts);

                    // 選擇Port時做變更，並選到該Port
                    lookUpEditPortA.SetLookUpEditAsComboBox(portEditValueList);
                    // Selects the current link. If this raises EditValueChanged, the handler
                    // returns early because that port already connects to this node.
                    lookUpEditPortA.ItemIndex = indexOflinkPort;
                }
                // 若為Master
                else if (connectToNode is NodeInfo_ECAT_Master nodeInfoMaster)
                {
                    // A master peer is labelled with its DeviceName, where a slave uses
                    // Information.Name.
                    var portEditValueList = GetPortAComboBoxSelection(nodeInfoMaster.DeviceName, availablePorts);

                    // 選擇Port時做變更，並選到該Port
                    lookUpEditPortA.SetLookUpEditAsComboBox(portEditValueList);
                    lookUpEditPortA.ItemIndex = indexOflinkPort;
                }
            }
            // PortA無連線
            else
            {
                // PortA原來是LookUpEdit
                if (tableLayoutPanelPortA.Controls[0] is LookUpEdit)
                {
                    // A fresh label replaces the dropdown. If the cell already holds a label,
                    // nothing is changed.
                    tableLayoutPanelPortA.Controls.Remove(lookUpEditPortA);
                    var labelControlNotConnected = new LabelControl()
                    {
                        Text = Language.UserInterface.NotConnected,
                        Dock = DockStyle.Fill
                    };
                    tableLayoutPanelPortA.Controls.Add(labelControlNotConnected, 0, 0);
                }
                // 原來有一個LookUp和LabelControl，無需在加入
            }
        }

        /// <summary>
        /// Each entry's key is the Port enum value. Its text joins the node name and port, so port
        /// B of a node named "Drive1" reads "Drive1[Port:B]".
        /// </summary>
        private IList<KeyValuePair<Enum, string>> GetPortAComboBoxSelection(string nodeName, IEnumerable<PortEtherCAT> availablePortList)
        {
            List<KeyValuePair<Enum, string>> values = new List<KeyValuePair<Enum, string>>();

            // 將所有可使用的Port加入ComboBox
            foreach (var port in availablePortList)
            {
                var portEditValue = new KeyValuePair<Enum, string>(port.Port, $"{nodeName}[Port:{port.Port.ToString()}]");
                values.Add(portEditValue);
            }
            return values;
        }

        /// <summary>
        /// Runs on any property change of a subscribed port. The sender is treated as a
        /// PortEtherCAT, and its Port value decides which part of the view is refreshed.
        /// </summary>
        private void Port_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            void UpdateConnectToPortText(LabelControl label, NodeInfo_ECAT_DeviceBase node)
            {
                label.Text = node is null ? Language.UserInterface.NotConnected : node.Information.Name;
            }

            var nodeInfo_DeviceBase = (sender as PortEtherCAT).ConnectTo?.Node as NodeInfo_ECAT_DeviceBase;
            switch ((sender as PortEtherCAT).Port)
            {
                case Port.A:
                    // 下拉是唯一以Node角度去提供Port建聯
                    InitLookUpEditPortADataBinding();
                    break;

                case Port.B:
                    UpdateConnectToPortText(labelControlPortB, nodeInfo_DeviceBase);
                    break;

                case Port.C:
                    UpdateConnectToPortText(labelControlPortC, nodeInfo_DeviceBase);
                    break;

                case Port.D:
                    UpdateConnectToPortText(labelControlPortD, nodeInfo_DeviceBase);
                    break;
            }
        }

        #region ClearDataBindings

        /// <summary>
        /// Removes the three two-way bindings and detaches the handler from every port of the last
        /// node. Removing a handler from a port that never had it does nothing.
        /// </summary>
        private void ClearDataBindings()
        {
            // Clear上層DataBindings
            labelControlDeviceName.DataBindings.Clear();
            spinEditSlaveAddress.DataBindings.Clear();
            memoEditComment.DataBindings.Clear();

            // Clear Port PropertyChanged
            if (!(_lastestUpdateFocusNode is null))
            {
                foreach (var port in _lastestUpdateFocusNode.Ports)
                {
                    port.PropertyChanged -= Port_PropertyChanged;
                }
            }
        }

        #endregion ClearDataBindings

        #endregion Private Methods

        #region UI

        #region SpinEditSlaveAddress

        /// <summary>
        /// The typed value is passed to the network, which checks the range and rejects a duplicate
        /// address. On failure a warning is shown, the old value is put back, and e.Cancel keeps
        /// focus in the editor.
        /// </summary>
        private void SpinEditSlaveAddress_Validating(object sender, CancelEventArgs e)
        {
            // 限制條件為1~65535，且不與目前STA重複
            var result = _network.SetDeviceStationAddress(_lastestUpdateFocusNode.Id, uint.Parse(spinEditSlaveAddress.EditValue.ToString()));
            if (!result.Result)
            {
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                spinEditSlaveAddress.EditValue = spinEditSlaveAddress.OldEditValue;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Raised when the editor rejects the input, for example a value outside 1 to 65535. The
        /// same network call is made only to get its error message, which is shown as ErrorText.
        /// </summary>
        private void SpinEditSlaveAddress_InvalidValue(object sender, DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs e)
        {
            // 主要處理非限定範圍內之Value
            var result = _network.SetDeviceStationAddress(_lastestUpdateFocusNode.Id, uint.Parse(spinEditSlaveAddress.EditValue.ToString()));
            e.ErrorText = result.ErrorMessage;
        }

        #endregion SpinEditSlaveAddress

        #region LookUpEditPortA

        /// <summary>
        /// The new value comes from ChangingEventArgs when e is one, and from the editor otherwise.
        /// It is matched to a peer port by comparing enum names as strings. Nothing happens when
        /// Port A has no connection, when no port matches, or when the chosen port already links
        /// here. A dry run with forReal false comes before the real reconnect. If the dry run
        /// fails, nothing changes and no message is shown.
        /// </summary>
        private void LookUpEditPortA_EditValueChanged(object sender, EventArgs e)
        {
            var editValueChangedArgs = e as DevExpress.XtraEditors.Controls.ChangingEventArgs;
            var newValue = editValueChangedArgs?.NewValue ?? lookUpEditPortA.EditValue;
            var currentConnectTo = _lastestUpdateFocusNode.PortA.ConnectTo;
            if (!(currentConnectTo is null))
            {
                // 此處為需要改變的目的地
                var targetNodeToConnectTo = currentConnectTo.Node.Ports.FirstOrDefault(x => x.Port.ToString().Equals(newValue?.ToString()));

                // 確認連線目的地是否替換成功
                if (!(targetNodeToConnectTo is null))
                {
                    // 設定前檢查是否為相同Node
                    if (targetNodeToConnectTo.ConnectTo?.Node == _lastestUpdateFocusNode)
                    {
                        return;
                    }

                    // 檢查是否能設成功
                    var checkResult = _network.ReconnectNodeToAvailablePort(_lastestUpdateFocusNode.Id, currentConnectTo.Node.Id, targetNodeToConnectTo.Port, forReal: false);
                    if (checkResult.Result)
                    {
                        _ = _network.ReconnectNodeToAvailablePort(_lastestUpdateFocusNode.Id, currentConnectTo.Node.Id, targetNodeToConnectTo.Port, forReal: true);
                    }

                    return;
                }
            }
        }

        #endregion LookUpEditPortA

        /// <summary>
        /// The handle exists by now, so the focus stored by an earlier UpdateFocus call is applied
        /// here.
        /// </summary>
        private void UserControl_General_Slave_Load(object sender, EventArgs e)
        {
            UpdateFocus(_currentFocus);
        }

        /// <summary>
        /// Detaching the port handlers stops the node model from keeping references to this control
        /// and calling into it after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                ClearDataBindings();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion UI
    }
}
