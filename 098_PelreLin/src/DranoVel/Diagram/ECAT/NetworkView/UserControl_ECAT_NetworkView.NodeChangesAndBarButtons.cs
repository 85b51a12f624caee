/*
 * Keeps the EtherCAT network diagram in step with changes to the network model, and drives the
 * toolbar's scan and auto-test tools. Changes to the slave collection, node reconnects and
 * hot-connect changes each prune RE containers whose matching port has lost its connection. Each
 * pruned RE is taken off its owning slave container, out of the scope's items and out of the node
 * cache list, and the diagram is then partially redrawn. Master-node property changes add or
 * remove warnings in the warning scope container. Both scope lookups search the diagram's items
 * afresh on every call and take the first match.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows.Forms;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent;
using PelreLin.DranoVel.Network.EtherCAT;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Project;
using SolsaVel.ProjectFile.V0008;
using DevExpress.Diagram.Core;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using SolsaVel.Network.DeviceBase;
using PortEtherCAT = PelreLin.DranoVel.Network.EtherCAT.PortEtherCAT;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase , ICaption
    {
        /// <summary>
        /// Add focuses the newest node, Replace drops RE containers left without a link upstream of
        /// the replaced items, and Remove disposes the removed nodes' containers, prunes stale REs
        /// and then moves the selection to a neighbouring node.
        /// </summary>
        private void EcatSlavesNode_CollectionChanged_Read(NotifyCollectionChangedEventArgs e)
        {
            DiagramContainer_Scope scopeContainer = GetScopeContainer();
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    // The redraw runs before the lookup. Only the last of the new items is
                    // focused: adding three slaves in one change selects the container of the
                    // third. If no container matches, the selection is left as it was.
                    PartialRedraw();
                    NodeInfo_ECAT_Base nextFocusNodeInfo = e.NewItems[e.NewItems.Count - 1] as NodeInfo_ECAT_Base;
                    DiagramContainer_Node nextFocusedNode = scopeContainer.Items.OfType<DiagramContainer_Node>().FirstOrDefault(x => x.NodeInfo == nextFocusNodeInfo);
                    if (nextFocusedNode != null)
                    {
                        diagramControl.SelectItem(nextFocusedNode);
                    }
                    break;
                }
                case NotifyCollectionChangedAction.Replace:
                    foreach (NodeInfo_ECAT_DeviceBase newItem in e.OldItems)
                    {
                        // The replaced item's PortA link names the upstream node and port. The RE
                        // containers collected are those whose port 0 links to that same node and
                        // port number.
                        ConnectTo previousNode = newItem.PortA.ConnectTo;
                        List<DiagramContainer_Node_RE> reContainers = scopeContainer.Items.OfType<DiagramContainer_Node_RE>()
                            .Where(x => x.NodeInfo.Ports.FirstOrDefault(y => y.Port == 0)?.ConnectTo is ConnectTo c && c.Node == previousNode?.Node && c.Port == previousNode.Port)
                            .ToList();

                        foreach (DiagramContainer_Node_RE reNodeContainer in reContainers)
                        {
                            // An RE is removed only if its own port now has no connection. It goes
                            // from its slave container, the scope items and the cache list, so
                            // none of them keeps a stale entry.
                            if (reNodeContainer.Port.ConnectTo == null)
                            {
                                scopeContainer.Items.OfType<DiagramContainer_Node_Slave>().FirstOrDefault(x => x.NodeId == reNodeContainer.NodeId).RemoveRe(reNodeContainer.Port.Port);
                                scopeContainer.Items.Remove(reNodeContainer);
                                _diagramContainerNodeCacheList.Remove(reNodeContainer);
                            }
                        }

                        // This redraw runs once for each replaced item, not once per change.
                        PartialRedraw();
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        // Every removed item's containers are taken out of both the scope and the
                        // cache, and only after that are the RE containers rechecked.
                        foreach (NodeInfo_ECAT_DeviceBase remoteElement in e.OldItems)
                        {
                            // 刪除Node
                            List<DiagramContainer_Node> containers = _diagramContainerNodeCacheList.Where(x => x.NodeInfo == remoteElement).ToList();
                            foreach (DiagramContainer_Node container in containers)
                            {
                                // The slot-module handler is unhooked before disposal, so a
                                // removed device's module list no longer calls back into this
                                // view.
                                if (((NodeInfo_ECAT_DeviceBase)container.NodeInfo).HasSlotsInfo)
                                {
                                    ((NodeInfo_ECAT_DeviceBase)container.NodeInfo).Slots.SlotHasModuleList.CollectionChanged -= RtuSlotHasModuleList_CollectionChanged;
                                }

                                scopeContainer.Items.Remove(container);
                                _diagramContainerNodeCacheList.Remove(container);
                                container.Dispose();
                            }

                            // 刪除對應的RE
                            List<DiagramContainer_Node_RE> reContainers = scopeContainer.Items.OfType<DiagramContainer_Node_RE>().ToList();
                            // Every RE in the scope is rechecked, not only those of the removed
                            // device, because any RE whose port has lost its connection is
                            // dropped.
                            foreach (DiagramContainer_Node_RE reNodeContainer in reContainers)
                            {
                                if (reNodeContainer.NodeInfo.Ports.FirstOrDefault(x => x.Port == reNodeContainer.Port.Port)?.ConnectTo == null)
                                {
                                    scopeContainer.Items.OfType<DiagramContainer_Node_Slave>().FirstOrDefault(x => x.NodeId == reNodeContainer.NodeId).RemoveRe(reNodeContainer.Port.Port);
                                    scopeContainer.Items.Remove(reNodeContainer);
                                    _diagramContainerNodeCacheList.Remove(reNodeContainer);
                                }
                            }
                        }

                        // A single redraw covers all the removed items.
                        PartialRedraw();

                        // 重新選取Node  優先選擇被刪除的Node的先前連接的Node

                        NodeInfo_ECAT_Base removeNodeInfo = e.OldItems[0] as NodeInfo_ECAT_Base;
                        // Only the first removed item decides the new focus. If its PortA had no
                        // upstream link, the selection is not changed.
                        if (removeNodeInfo.PortA.ConnectTo != null)
                        {
                            NodeInfo_ECAT_Base previousNode = removeNodeInfo.PortA.ConnectTo.Node;
                            PortEtherCAT previousPort = previousNode.Ports.FirstOrDefault(x => x.Port == removeNodeInfo.PortA.ConnectTo.Port);

                            // If the upstream port is now free, the upstream node itself is
                            // selected. Otherwise the node now linked to that port is selected
                            // instead. In both cases the master container is the fallback when no
                            // container matches.
                            if (previousPort.ConnectTo == null)
                            {
                                // 選中先前連接的Node
                                DiagramContainer_Node nextFocusedNode = scopeContainer.Items.OfType<DiagramContainer_Node>().FirstOrDefault(x => x.NodeInfo == previousNode);
                                if (nextFocusedNode != null)
                                {
                                    diagramControl.SelectItem(nextFocusedNode);
                                }
                                else
                                {
                                    diagramControl.SelectItem(scopeContainer.Items.OfType<DiagramContainer_Node_Master>().FirstOrDefault());
                                }
                            }
                            else
                            {
                                // 選中下一個連接的Node
                                DiagramContainer_Node nextFocusedNode = scopeContainer.Items.OfType<DiagramContainer_Node>().FirstOrDefault(x => x.NodeInfo == previousPort.ConnectTo.Node);
                                if (nextFocusedNode != null)
                                {
                                    diagramControl.SelectItem(nextFocusedNode);
                                }
                                else
                                {
                                    diagramControl.SelectItem(scopeContainer.Items.OfType<DiagramContainer_Node_Master>().FirstOrDefault());
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        private void NodeReconnectedEvent(Guid moveNodeId, Guid attachToNodeId) 
        {
            DiagramContainer_Scope scopeContainer = GetScopeContainer();
            // ToList takes a snapshot, so items can be removed from the scope inside the loop
            // without changing the sequence being enumerated.
            List<DiagramContainer_Node_RE> reContainers = scopeContainer.Items.OfType<DiagramContainer_Node_RE>().ToList();
            foreach (DiagramContainer_Node_RE reNodeContainer in reContainers)
            {
                if (reNodeContainer.NodeInfo.Ports.FirstOrDefault(x => x.Port == reNodeContainer.Port.Port)?.ConnectTo == null)
                {
                    scopeContainer.Items.OfType<DiagramContainer_Node_Slave>().FirstOrDefault(x => x.NodeId == reNodeContainer.NodeId).RemoveRe(reNodeContainer.Port.Port);
                    scopeContainer.Items.Remove(reNodeContainer);
                    _diagramContainerNodeCacheList.Remove(reNodeContainer);
                }
            }

            // Remove Non-Fixed height column header if available
            foreach (DiagramContainer_Node_NonFixedHcHeader node in scopeContainer.Items.OfType<DiagramContainer_Node_NonFixedHcHeader>().ToList())
            {
                // Only the non-fixed-height column header belonging to the moved node is removed.
                // Headers of other nodes stay.
                if (moveNodeId == node.NodeId)
                {
                    scopeContainer.Items.Remove(node);
                    _diagramContainerNodeCacheList.Remove(node);
                }
            }

            PartialRedraw();
        }

        /// <summary>
        /// Prunes RE containers the same way a reconnect does, then redraws once.
        /// </summary>
        private void HotConnectStatusChanged(Guid changedNodeId)
        {
            DiagramContainer_Scope scopeContainer = GetScopeContainer();
            List<DiagramContainer_Node_RE> reContainers = scopeContainer.Items.OfType<DiagramContainer_Node_RE>().ToList();
            foreach (DiagramContainer_Node_RE reNodeContainer in reContainers)
            {
                if (reNodeContainer.NodeInfo.Ports.FirstOrDefault(x => x.Port == reNodeContainer.Port.Port)?.ConnectTo == null)
                {
                    scopeContainer.Items.OfType<DiagramContainer_Node_Slave>().FirstOrDefault(x => x.NodeId == reNodeContainer.NodeId).RemoveRe(reNodeContainer.Port.Port);
                    scopeContainer.Items.Remove(reNodeContainer);
                    _diagramContainerNodeCacheList.Remove(reNodeContainer);
                }
            }

            PartialRedraw();
        }

        private void MasterNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // These case labels must match the property names the master node raises exactly. Any
            // other name is ignored and triggers no redraw.
            switch (e.PropertyName)
            {
                case "IsMasterModuleExists":
                    // The warning follows the flag: with no master module the unknown-device
                    // warning is added, and once a module exists it is removed. The redraw makes
                    // the change visible.
                    if (!Network.MasterNode.IsMasterModuleExists)
                    {
                        GetWarningMessageScopeContainer().AddWarningMessage(SolsaVel.Language.Message.EcatUnknownMasterDevice);
                    }
                    else
                    {
                        GetWarningMessageScopeContainer().RemoveWarningMessage(SolsaVel.Language.Message.EcatUnknownMasterDevice);
                    }

                    PartialRedraw();
                    break;
                case "IsDisableAllSlaves":
                    // When all slaves are disabled, the disable warning is shown. Clearing the
                    // flag removes it.
                    if (Network.MasterNode.IsDisableAllSlaves)
                    {
                        GetWarningMessageScopeContainer().AddWarningMessage(SolsaVel.Language.Message.EcatDisableSlave);
                    }
                    else
                    {
                        GetWarningMessageScopeContainer().RemoveWarningMessage(SolsaVel.Language.Message.EcatDisableSlave);
                    }

                    PartialRedraw();
                    break;
            }
        }
        

        private DiagramContainer_Scope GetScopeContainer()
        {
            // Returns null when the diagram holds no scope container.
            return diagramControl.Items.OfType<DiagramContainer_Scope>().FirstOrDefault();
        }

        /// <summary>
        /// Shows the warning that the network on the controller differs from the configuration
        /// while the online compare fails, and takes it away when it passes.
        /// </summary>
        private void SetCompareErrorMessage(bool compareResult)
        {
            if (compareResult)
            {
                // The null-conditional call means nothing happens when the diagram has no warning
                // scope container.
                GetWarningMessageScopeContainer()?.RemoveWarningMessage(SolsaVel.Language.Message_EtherCAT.EcatOnlineCompareFail);
            }
            else
            {
                GetWarningMessageScopeContainer()?.AddWarningMessage(SolsaVel.Language.Message_EtherCAT.EcatOnlineCompareFail);
            }
        }

        private DiagramContainer_WarningMessageScope GetWarningMessageScopeContainer()
        {
            return diagramControl.Items.OfType<DiagramContainer_WarningMessageScope>().FirstOrDefault();
        }

        #region CustomShapes


        /// <summary>
        /// Encodes the resource text as UTF-8 into a memory stream and builds a stencil from it,
        /// with each shape name used unchanged as its display name. The stencil is registered with
        /// the toolbox while the stream is still open, and the stream is disposed afterwards.
        /// </summary>
        private void RegisterCustomShapes()
        {
            // https://supportcenter.devexpress.com/ticket/details/t275687/module-property-grid-stencil
            byte[] bytes = Encoding.UTF8.GetBytes(Properties.Resources.CustomShapes);
            using (var stream = new MemoryStream(bytes))
            {
                var testStenci = DiagramStencil.Create("CustomShapes", "Custom Shapes", stream, (shapeName) => shapeName, true);
                DiagramToolboxRegistrator.RegisterStencil(testStenci);
            }
        }
        #endregion


        #region Toolbar
        private void BarCheckActiveTool_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Any change of the check item resets the active tool to whatever GetDefaultActiveTool
            // returns at that moment.
            diagramControl.OptionsBehavior.ActiveTool = GetDefaultActiveTool();
        }

        private void BarButtonItemScan_ItemClick(object sender, ItemClickEventArgs e)
        {
            // With no network loaded, the scan dialog is not opened.
            if (Network == null) return;

            UserControl_DiaScan userControl1 = new UserControl_DiaScan(Network);
            Form_Scan scanForm = new Form_Scan(userControl1);
            // The control's close notification is wired to the form before ShowDialog, which
            // blocks until the form closes.
            userControl1.Notify_CloseForm += scanForm.FormClose;
            scanForm.ShowDialog();
        }

        #endregion

        private MyResult AttachGroup((Guid moveNodeId, Port port, Guid reconnectNodeId) data)
        {
            // Passes the tuple's fields in this order: reconnect node, moved node, port, then
            // true.
            return Network.ReconnectNodeToAvailablePort(data.reconnectNodeId, data.moveNodeId, data.port, true);
        }

        private void BarButtonItemGoToDevice_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Nothing happens unless a station is selected and a container with its Id exists in
            // the diagram.
            if (_viewModel.SelectedStation == null) return;
            var node = GetNodeContainerById(_viewModel.SelectedStation.Id);
            if (node == null) return;
            diagramControl.SelectItem(node);
        }

        private void BarButtonItemAddDevice_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (_viewModel.SelectedStation == null) return;
            
            // The focus is set to the selected station and port before InsertDevice runs. The port
            // number comes from the selected port's Value cast to int.
            UpdateFocus(new BuildingBlock()
            {
                NodeId = _viewModel.SelectedStation.Id,
                Protocol = SolsaVel.Define.Enum.ProtocolType.EtherCAT,
                PortId = (int)_viewModel.SelectedPort.Value,
            }, true);
            
            InsertDevice();
        }

        private void EtherCATProjectInfo_AutoTestModeChanged(object sender, EventArgs e)
        {
            UpdateAutoTestTool();
        }

        private void UpdateAutoTestTool()
        {
            // The station list, port list, go-to and add buttons are shown only in auto-test mode.
            // Otherwise all four are hidden and unbound.
            if (ProjectInfo.IsAutoTestMode)
            {
                barEditItemStationList.Visibility = BarItemVisibility.Always;
                barButtonItemGoToDevice.Visibility = BarItemVisibility.Always;
                barEditItemPorts.Visibility = BarItemVisibility.Always;
                barButtonItemAddDevice.Visibility = BarItemVisibility.Always;
                // Existing bindings are cleared first, because WinForms rejects a second binding
                // on the same EditValue property when this runs again.
                barEditItemStationList.DataBindings.Clear();
                barEditItemPorts.DataBindings.Clear();
                // OnPropertyChanged writes each edit straight back to the view model's selected
                // station and port, which the go-to and add handlers then read.
                barEditItemStationList.DataBindings.Add(new Binding(nameof(barEditItemStationList.EditValue), _viewModel, nameof(_viewModel.SelectedStation), false, DataSourceUpdateMode.OnPropertyChanged));
                barEditItemPorts.DataBindings.Add(new Binding(nameof(barEditItemPorts.EditValue), _viewModel, nameof(_viewModel.SelectedPort), false, DataSourceUpdateMode.OnPropertyChanged));
            }
            else
            {
                barEditItemStationList.Visibility = BarItemVisibility.Never;
                barButtonItemGoToDevice.Visibility = BarItemVisibility.Never;
                barEditItemPorts.Visibility = BarItemVisibility.Never;
                barButtonItemAddDevice.Visibility = BarItemVisibility.Never;
                barEditItemStationList.DataBindings.Clear();
                barEditItemPorts.DataBindings.Clear();
            }
        }
    }
}
