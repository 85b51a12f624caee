/*
 * Handles clicks, double-clicks and context-menu commands on the EtherNet/IP network diagram and
 * turns them into edits, dialogs or edit-area navigation. The public Open methods point the focus
 * at one node and then switch the edit area to a tab. The double-click handler hit-tests the
 * cursor and picks the first matching branch: rename dialogs for module and bus labels, IP address
 * dialogs for IP labels and logic ports, the floating edit area for other node parts, or a redraw
 * on empty space. The single-click handler rebuilds the popup menu on each right-click by hiding
 * every item and then showing only those that fit the clicked item. Most edits require UiState to
 * be Editable and the pan tool to be off, and they are applied to _network from inside dialog
 * validation callbacks, so the result of each Try call decides whether the dialog accepts the
 * input.
 */
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.EIP.NetworkView.Forms;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.EIP.NetworkView
{
    public sealed partial class UserControl_EIP_NetworkView : NetworkViewBase, ICaption
    {
        #region Methods

        /// <summary>
        /// Looks the node up by id and casts it to NodeInfo_EIP_Base; if no node matches or the
        /// cast fails, the backup form receives null for the node.
        /// </summary>
        public void OpenParameterBackup(Guid nodeId)
        {
            var form = new Form_ParameterBackupRestore(
                _network.Nodes.FirstOrDefault(x => x.Id == nodeId) as NodeInfo_EIP_Base,
                CurrentFocus, _network);

            // The dialog is modal, so this method returns only after the form is closed.
            form.ShowDialog();
        }

        public void OpenDataExchange(Guid nodeId)
        {
            // The focus block carries only the node id; its other members keep their defaults.
            var focus = new BuildingBlock()
            {
                NodeId = nodeId,
            };
            // The focus is set before the tab is chosen, and each Open method below follows the
            // same order.
            UpdateFocus(focus);
            ShowEditAreaFocusPage(EditAreaInnerTab.I_EIP_DataExchange);
        }

        public void OpenInformation(Guid nodeId)
        {
            var focus = new BuildingBlock()
            {
                NodeId = nodeId,
            };
            UpdateFocus(focus);

            // The master node opens the scanner information tab; every other node opens the
            // adapter information tab.
            if (nodeId == _network.MasterNode.Id)
            {
                ShowEditAreaFocusPage(EditAreaInnerTab.I_EIP_ScannerInfo);
                return;
            }

            ShowEditAreaFocusPage(EditAreaInnerTab.I_EIP_AdapterInfo);
        }

        public void OpenEipParameter(Guid nodeId)
        {
            var focus = new BuildingBlock()
            {
                NodeId = nodeId,
            };
            UpdateFocus(focus);
            ShowEditAreaFocusPage(EditAreaInnerTab.I_EIP_Parameter);
        }

        public void OpenDeviceParameter(Guid nodeId)
        {
            var focus = new BuildingBlock()
            {
                NodeId = nodeId,
            };
            UpdateFocus(focus);
            // Opens the device parameter tab, which is a different tab from the EtherNet/IP
            // parameter tab that OpenEipParameter uses.
            ShowEditAreaFocusPage(EditAreaInnerTab.L_Parameter);
        }

        #region Event

        /// <summary>
        /// Only one branch runs for each double-click, chosen by the type of the item under the
        /// cursor and checked in the order written.
        /// </summary>
        private void DiagramControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var diagramItem = diagramControl.CalcHitItem(e.Location);

            //----------------------- 雙擊更改模組名稱-----------------------//

            if (diagramItem is DiagramShape_Label diagramShapeLabel)
            {
                // The label's parent may not be a module; then the cast yields null and the check
                // below rejects it.
                var diagramContainerModule = diagramShapeLabel.ParentItem as DiagramContainer_Module;

                if (diagramContainerModule is DiagramContainer_Module && diagramContainerModule.ParentItem is DiagramContainer_NodeArea diagramContainerNodeArea)
                {
                    // Renaming is blocked outside the editable state and while the pan tool is on;
                    // each rename branch below repeats these two checks.
                    if (UiState != UiState.Editable)
                    {
                        return;
                    }

                    if (IsEnablePanTool)
                    {
                        return;
                    }

                    // On the master side, the node's main communication module, which is the
                    // scanner, cannot be renamed; the attempt is only logged and nothing changes.
                    if (diagramContainerNodeArea.GroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Master && diagramContainerNodeArea.NodeInfo.CommunicationModuleBaseList.Any(x => x.Id == diagramContainerModule.ModuleId && x.IsMainModule))
                    {
                        Log.Write(Level.Information, Message.DonotChangeScannerName);
                        return;
                    }

                    // The dialog opens with the module's current user-defined name, and its length
                    // limit comes from the network.
                    var form = new Form_EnterText(UserInterface.Rename, Message.EnterNewName, diagramContainerModule.ModuleBase.FieldBus.EtherNetIp.UserDefineName, Form_EnterText.TextMaskType.Normal)
                    {
                        MaxLength = _network.MaxModuleUserDefinedNameByteLen
                    };

                    // Blank input returns OK without touching the network, so clearing the box
                    // leaves the name unchanged; otherwise the TrySetUserDefinedName result goes
                    // back to the dialog, and a failure keeps the dialog from accepting. The
                    // dialog's Input property is what gets stored.
                    form.ValidateInput += (input) =>
                    {
                        return !string.IsNullOrWhiteSpace(input) ? _network.TrySetUserDefinedName(diagramContainerModule.ModuleBase.Id, form.Input) : MyResult.OK();
                    };

                    form.ShowDialog();

                    return;
                }
                else if (diagramShapeLabel.ParentItem is DiagramContainer_NodeArea nodeArea && nodeArea.IsHitModuleDefineName(diagramShapeLabel))
                {
                    if (UiState != UiState.Editable)
                    {
                        return;
                    }

                    if (IsEnablePanTool)
                    {
                        return;
                    }

                    // For a node area whose label shows the module-defined name, the node's first
                    // communication module is the one that gets renamed.
                    var moduleInfo = nodeArea.NodeInfo.CommunicationModuleBaseList.FirstOrDefault();

                    var form = new Form_EnterText(UserInterface.Rename, Message.EnterNewName, moduleInfo.FieldBus.EtherNetIp.UserDefineName, Form_EnterText.TextMaskType.Normal)
                    {
                        MaxLength = _network.MaxModuleUserDefinedNameByteLen
                    };

                    form.ValidateInput += (input) =>
                    {
                        return !string.IsNullOrWhiteSpace(input) ? _network.TrySetUserDefinedName(moduleInfo.Id, form.Input) : MyResult.OK();
                    };

                    form.ShowDialog();

                    return;
                }
                else if (diagramShapeLabel.ParentItem is DiagramContainer_NodeArea)
                {
                    //----------------------- 4. show editing box-----------------------//

                    RaiseNotify_ShowFloatingEditArea();
                }
                else if (diagramShapeLabel.ParentItem is DiagramContainer_NetworkBus diagramContainerNetworkBus && diagramContainerNetworkBus.State == DiagramShape_NetworkBus.BusState.Connected)
                {
                    if (UiState != UiState.Editable)
                    {
                        return;
                    }

                    if (IsEnablePanTool)
                    {
                        return;
                    }

                    // Bus renaming is offered only for a connected bus, and it uses the bus name
                    // limit rather than the module name limit.
                    var form = new Form_EnterText(UserInterface.Rename, Message.EnterNewName, _network.GetNetworkBusUserDefineNameByNetworkBusId(diagramContainerNetworkBus.Id), Form_EnterText.TextMaskType.Normal)
                    {
                        MaxLength = _network.MaxBusUserDefineNameLen
                    };

                    form.ValidateInput += (input) =>
                    {
                        return !string.IsNullOrWhiteSpace(input) ? _network.TrySetBusName(diagramContainerNetworkBus.Id, form.Input) : MyResult.OK();
                    };

                    form.ShowDialog();

                    // Unlike the module branches, this branch writes the new name straight onto
                    // the bus container, and only when the dialog ends with OK and non-blank text.
                    if (form.DialogResult == DialogResult.OK && !string.IsNullOrWhiteSpace(form.Input))
                    {
                        diagramContainerNetworkBus.Name = form.Input;
                    }
                }
            }
            //----------------------- port更改 IP Address-----------------------//
            else if (diagramItem is DiagramShape_IpLabel diagramShapeCommIpAddress)
            {
                // Outside the editable state, double-clicking an IP label does nothing.
                if (UiState == UiState.Editable)
                {
                    if (IsEnablePanTool)
                    {
                        return;
                    }

                    // Labels flagged as not editable ignore the double-click.
                    if (!diagramShapeCommIpAddress.CanEditLabel)
                    {
                        return;
                    }

                    // The master node's IP address cannot be changed here; the attempt is only
                    // logged.
                    if (diagramShapeCommIpAddress.NodeId == _network.MasterNode.Id)
                    {
                        Log.Write(Level.Information, Message.DonotChangeMasterNodeIpAddr);
                        return;
                    }

                    // If the parent IP area has its tooltip enabled, the multi-address form for
                    // the whole node opens; otherwise a single-port form opens for this label's
                    // address.
                    if ((diagramShapeCommIpAddress.ParentItem as DiagramContainer_IpArea).IsEnableToolTip)
                    {
                        OpenMultiChangeIpAddressForm(diagramShapeCommIpAddress.ParentItem as DiagramContainer_IpArea);
                    }
                    else
                    {
                        OpenChangeIpAddressForm(diagramShapeCommIpAddress.IpAddress, diagramShapeCommIpAddress.NodeId, diagramShapeCommIpAddress.ModuleId, diagramShapeCommIpAddress.PortId);
                    }
                }
            }
            else if (diagramItem is DiagramShape_LogicPort diagramShapeLogicPort)
            {
                if (UiState == UiState.Editable)
                {
                    if (IsEnablePanTool)
                    {
                        return;
                    }

                    // A logic port follows the same master-node rule as an IP label and then opens
                    // the single-port form.
                    if (diagramShapeLogicPort.NodeId == _network.MasterNode.Id)
                    {
                        Log.Write(Level.Information, Message.DonotChangeMasterNodeIpAddr);
                        return;
                    }

                    OpenChangeIpAddressForm(diagramShapeLogicPort.IpAddress, diagramShapeLogicPort.NodeId, diagramShapeLogicPort.ModuleId, diagramShapeLogicPort.PortId);
                }
            }
            //----------------------- 5. show editing box-----------------------//
            else if (diagramItem is DiagramShape_NetworkBus diagramContainerNetworkBus1)
            {
                // A bus that is not connected ignores the double-click.
                if (diagramContainerNetworkBus1.State == DiagramShape_NetworkBus.BusState.Connected)
                {
                    RaiseNotify_ShowFloatingEditArea();
                }
            }
            else if (diagramItem is DiagramImage_Module
                || diagramItem is Obledex.Diagram.Base.DeviceView.DiagramImage_Module

                || diagramItem is Obledex.Diagram.AS.DeviceView.DiagramImage_FunctionCardBox
                || diagramItem is Obledex.Diagram.AS.DeviceView.DiagramContainer_FunctionCardBox

                || diagramItem is DiagramContainer_NodeArea
                || diagramItem is DiagramContainer_IpArea
                || diagramItem is DiagramShape_Light
                || diagramItem is DiagramContainer_Module
                || diagramItem is DiagramContainer_LogicPortArea
                || diagramItem is Obledex.Diagram.Base.DeviceView.DiagramImage_Light)
            {
                // An IP area with its tooltip enabled opens the multi-address form; every other
                // item in this list opens the floating edit area.
                if (diagramItem is DiagramContainer_IpArea ipArea && ipArea.IsEnableToolTip)
                {
                    OpenMultiChangeIpAddressForm(ipArea);
                }
                else
                {
                    RaiseNotify_ShowFloatingEditArea();
                }
            }
            else if (DoubleClickOnEmptyAreaToRedraw && UiState == UiState.Editable &&
                diagramControl.CalcHitItem(e.Location) == default)
            {
                // Reached only when the redraw option is enabled, the view is editable and the
                // second hit test finds nothing under the cursor.
                Redraw();
            }

            void OpenMultiChangeIpAddressForm(DiagramContainer_IpArea targetIpArea)
            {
                // The form starts with every IP entry of the node that owns the clicked area.
                var form = new Form_IpMultuple(targetIpArea.GetNodeAllIpList());

                // Validation first gathers each entered address that IsIpAlreadyExists reports. If
                // there is any, nothing is written and the dialog gets a single failure message;
                // otherwise every entry is written.
                form.ValidateIpListInput += (inputStructList) =>
                {
                    List<string> repeatIpAddrList = new List<string>();

                    foreach (var inputStruct in inputStructList)
                    {
                        if (_network.IsIpAlreadyExists(inputStruct.IpAddress))
                        {
                            repeatIpAddrList.Add(inputStruct.IpAddress);
                        }
                    }

                    if (repeatIpAddrList.Any())
                    {
                        string messageText = string.Empty;
                        // Messages are joined with a newline between them and none after the last.
                        // For three duplicates the text is three formatted lines with two
                        // newlines.
                        for (int i = 0; i < repeatIpAddrList.Count; i++)
                        {
                            messageText += string.Format(Message.EipSameSpeIpAddr, repeatIpAddrList[i]);

                            if (i != repeatIpAddrList.Count - 1)
                            {
                                messageText += "\n";
                            }
                        }

                        return MyResult.Failure(messageText);
                    }

                    foreach (var inputStruct in inputStructList)
                    {
                        // Each write's result is discarded, so once the duplicate check passes the
                        // validation reports OK even if a single write fails.
                        _ = _network.TrySetModulePortIpAddress(inputStruct.NodeId, inputStruct.ModuleId, inputStruct.ID, inputStruct.IpAddress.IpAddressStringToUint());
                    }

                    return MyResult.OK();
                };

                form.ShowDialog();
            }

            // Edits one port address, identified by node, module and port id.
            void OpenChangeIpAddressForm(string ipAddress, Guid nodeId, Guid moduleId, int portId)
            {
                // A length of 15 fits the longest dotted IPv4 address, 255.255.255.255.
                var form = new Form_EnterText(UserInterface.ChangeIpAddr, Message.EnterNewIPAddr, ipAddress, Form_EnterText.TextMaskType.IpAddress)
                {
                    MaxLength = 15,
                };

                form.ValidateInput += (input) =>
                {
                    // Blank input is accepted without any change.
                    if (string.IsNullOrWhiteSpace(input))
                    {
                        return MyResult.OK();
                    }

                    try
                    {
                        // If the text still equals the starting address, it is accepted without
                        // calling the network.
                        if (ipAddress == form.Input)
                        {
                            return MyResult.OK();
                        }

                        // A FormatException raised by the conversion or the set call is caught
                        // below and reported as an invalid address.
                        var newIp = form.Input.IpAddressStringToUint();

                        // The result of the set call is returned, so a refusal from the network
                        // keeps the dialog from accepting.
                        return _network.TrySetModulePortIpAddress(nodeId, moduleId, portId, newIp, true);
                    }
                    catch (FormatException)
                    {
                        return MyResult.Failure(Message.IpAddressInvalid);
                    }
                };

                form.ShowDialog();
            }
        }

        private void DiagramControl_MouseClick(object sender, MouseEventArgs e)
        {
            // The hit item is lifted to its first selectable parent, and rootItem applies the same
            // lookup again to that result; if either is null, the click counts as being on empty
            // space.
            var diagramItem = GetFirstSelectableParentItem(diagramControl.CalcHitItem(e.Location));
            var rootItem = GetFirstSelectableParentItem(diagramItem);

            if (diagramItem == null || rootItem == null)
            {
                if (IsEnablePanTool)
                {
                    // With the pan tool on, clicking empty space replaces the selection with the
                    // diagram's root item.
                    diagramControl.SelectItem(diagramControl.RootItem(), ModifySelectionMode.ReplaceSelection);
                    return;

                }

                if (e.Button == MouseButtons.Right && UiState == UiState.Editable)
                {
                    // Every menu entry is hidden first, so only the entries switched on below
                    // appear.
                    foreach (BarItemLink item in popupMenu.ItemLinks)
                    {
                        item.Item.Visibility = BarItemVisibility.Never;
                    }

                    // Guid.Empty is passed as the target, so paste is checked with no node
                    // selected; the entry shows only when the check's Result is true.
                    barButtonItemPaste.Visibility = _network.CanPasteNode(Guid.Empty).Result
                        ? BarItemVisibility.Always
                        : BarItemVisibility.Never;

                    barButtonItemFastConnect.Visibility = BarItemVisibility.Always;

                    popupMenu.ShowPopup(Cursor.Position);
                }
                return;
            }

            if (IsEnablePanTool)
            {
                // With the pan tool on, clicking an item only selects it, whichever button was
                // used.
                diagramControl.SelectItem(diagramItem);
                return;
            }

            if (e.Button == MouseButtons.Right)
            {
                if (UiState == UiState.Editable)
                {

                    // In editable mode all entries are hidden first and each branch turns on what
                    // applies; an item that matches no branch still gets the popup, with only the
                    // entries left visible.
                    foreach (BarItemLink item in popupMenu.ItemLinks)
                    {
                        item.Item.Visibility = BarItemVisibility.Never;
                    }

                    // A network connector offers only Delete.
                    if (diagramItem is DiagramConnector_NetworkConnector)
                    {
                        barButtonItemDelete.Visibility = BarItemVisibility.Always;
                    }
                    else if (diagramItem is DiagramShape_NetworkBus diagramContainerNetworkBus)
                    {
                        // A bus offers Delete only while it is connected.
                        if (diagramContainerNetworkBus.State == DiagramShape_NetworkBus.BusState.Connected)
                        {
                            barButtonItemDelete.Visibility = BarItemVisibility.Always;
                        }
                    }
                    else if (diagramItem is DiagramContainer_NodeArea || diagramItem is DiagramShape_LogicPort)
                    {
                        bool logicPort = diagramItem is DiagramShape_LogicPort;

                        // The enclosing node container drives the menu; if it is missing, no node
                        // entries are shown.
                        var nodeContainer = GetContainer<DiagramContainer_Node>(diagramItem);
                        if (nodeContainer != null)
                        {
                            // The first argument is false here and true in the non-editable branch
                            // below; the second depends on whether the node supports data exchange
                            // table configuration.
                            ShowEditAreaInPopmenu(false, nodeContainer.IsSupportDataExchangeTableConfiguration());

                            // A master-group node gets only hardware configuration, and only when
                            // it is supported, so it never offers delete, copy, cut or paste.
                            if (nodeContainer.ParentItem is DiagramContainer_NodeGroup_Master)
                            {
                                barButtonItem_HardwareConfiguration.Visibility = nodeContainer.IsSupportHardwareConfiguration() ? BarItemVisibility.Always : BarItemVisibility.Never;
                                barButtonItem_HardwareConfiguration.Enabled = true;
                            }
                            else
                            {
                                // Delete, copy, cut and paste apply to a whole node area and are
                                // not offered on a logic port.
                                if (!logicPort)
                                {
                                    barButtonItemDelete.Visibility = BarItemVisibility.Always;
                                    barButtonItemCopy.Visibility = BarItemVisibility.Always;
                                    barButtonItemCut.Visibility = BarItemVisibility.Always;
                                    barButtonItemPaste.Visibility = _network.CanPasteNode(nodeContainer.NodeId).Result
    ? BarItemVisibility.Always
    : BarItemVisibility.Never;
                                }

                                barButtonItem_ParameterBackup.Visibility = nodeContainer.IsSupportParameterBackup() ? BarItemVisibility.Always : BarItemVisibility.Never;
                                barButtonItem_RtuConfiguration.Visibility = nodeContainer.IsSupportHardwareConfiguration() ? BarItemVisibility.Always : BarItemVisibility.Never;
                                // RTU configuration is shown when the node supports hardware
                                // configuration, but it is enabled only while the node is
                                // connected to the master as an RTU slave.
                                barButtonItem_RtuConfiguration.Enabled = _network.GetConnectedToMasterNodeAsRtuSlaves().Any(x => x.Id == nodeContainer.NodeId);
                            }
                        }

                        // A right-clicked logic port also becomes the selected item.
                        if (logicPort)
                        {
                            diagramControl.SelectItem(diagramItem);
                        }
                    }

                    // BeginInvoke posts the popup to the message queue, so it appears after this
                    // mouse event has finished.
                    BeginInvoke(new Action(() => popupMenu.ShowPopup(Cursor.Position)));
                }
                else
                {
                    // Outside the editable state only node areas and logic ports get a menu, built
                    // with the same read-only flag; other items show nothing.
                    foreach (BarItemLink item in popupMenu.ItemLinks)
                    {
                        item.Item.Visibility = BarItemVisibility.Never;
                    }

                    if (diagramItem is DiagramContainer_NodeArea || diagramItem is DiagramShape_LogicPort)
                    {

                        var nodeContainer = GetContainer<DiagramContainer_Node>(diagramItem);
                        if (nodeContainer != null)
                        {
                            ShowEditAreaInPopmenu(true, nodeContainer.IsSupportDataExchangeTableConfiguration());
                        }
                        BeginInvoke(new Action(() => popupMenu.ShowPopup(Cursor.Position)));
                    }
                }
            }
            else
            {
                // For left and other buttons, a logic port is selected directly.
                if (diagramItem is DiagramShape_LogicPort logicPort)
                {
                    diagramControl.SelectItem(logicPort);
                }
                else if (diagramItem is DiagramContainer_RtuArea rtuArea)
                {
                    // The click point is converted from control coordinates to diagram document
                    // coordinates so it can be compared with the area's position.
                    var point = diagramControl.PointToDocument(new PointFloat(e.Location.X, e.Location.Y));

                    // The rectangle covers the area's header strip above its client bounds, minus
                    // 30 units on the right. For an area 200 wide and 150 high with a client
                    // height of 120, it is 170 by 30 at the area's position.
                    var rect = new Rect(rtuArea.DiagramPosition().X, rtuArea.DiagramPosition().Y, rtuArea.Width - 30f, rtuArea.Height - rtuArea.ClientBounds().Height);

                    if (rect.Contains(point.X, point.Y) && _network.GetConnectedToMasterNodeAsRtuSlaves().Any(x => x.Id == rtuArea.NodeId))
                    {
                        // A header click on a connected RTU slave opens that node's device view on
                        // the RTU tab.
                        Notify_ShowDeviceView?.Invoke(new ShowDeviceViewEventArgs(rtuArea.NodeId, Guid.Empty, Guid.Empty, 0), false, EditAreaInnerTab.L_Rtu);
                    }
                }
            }
        }

        private void BarButtonItemRtuInformation_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The collapse handler is detached while the areas change state and reattached at the
            // end, so these changes don't trigger it.
            diagramControl.ContainerIsCollapsedChanged -= DiagramControl_ContainerIsCollapsedChanged;
            // Each click flips between expanding and collapsing.
            _isCheckedShowRtuInformation = !_isCheckedShowRtuInformation;

            var adapterContainer = GetContainerNodeGroupByGroupRole(DiagramContainer_NodeGroup.NodeGroupRole.Adapter);

            diagramControl.BeginUpdate();

            // Only adapter nodes whose RTU area is supported are considered.
            foreach (var nodeContainer in adapterContainer.Items.OfType<DiagramContainer_Node>().Where(x => x.GetRtuAreaState() != DiagramContainer_RtuArea.RtuAreaStateType.NotSupported))
            {
                // Among those, only nodes connected to the master as RTU slaves are expanded or
                // collapsed; the rest keep their state.
                if (_network.GetConnectedToMasterNodeAsRtuSlaves().Any(x => x.Id == nodeContainer.NodeId))
                {
                    nodeContainer.SetRtuAreaState(_isCheckedShowRtuInformation ? DiagramContainer_RtuArea.RtuAreaStateType.Expand : DiagramContainer_RtuArea.RtuAreaStateType.Collapse);
                    nodeContainer.RedrawPartialRtu();
                }
            }
            // Alignment runs inside the BeginUpdate and EndUpdate pair, so the layout is redone
            // once with the new sizes before the view refreshes.
            Alignment();
            diagramControl.EndUpdate();
            diagramControl.ContainerIsCollapsedChanged += DiagramControl_ContainerIsCollapsedChanged;
        }

        private void BarButtonItemClearNode_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The network is cleared only after the user answers Yes, and the view then scrolls
            // back to the top-left origin.
            if (MyRestrictMessageBox.ShowDialog(Message.ConfirmToRemoveSlaves, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                _network.Clear();
                diagramControl.ScrollToPoint(new PointFloat(0, 0), HorzAlignment.Near, VertAlignment.Top);
            }
        }

        private void BarButtonItemDataExchange_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Takes the node area of the first node in the master group and selects it before
            // opening the data exchange tab, instead of calling UpdateFocus the way
            // OpenDataExchange does.
            var masterArea = GetContainerNodeGroupByGroupRole(DiagramContainer_NodeGroup.NodeGroupRole.Master).Items.OfType<DiagramContainer_Node>().First().GetNodeArea();
            diagramControl.SelectItem(masterArea);
            ShowEditAreaFocusPage(EditAreaInnerTab.I_EIP_DataExchange);
        }

        #endregion Event
        #endregion
    }
}
