/*
 * Keeps the drawn EtherCAT network in step with the network model. Handlers react to changes in
 * the slave list, to node reconnects, to hot-connect status changes and to master property
 * changes. The slave, reconnect and hot-connect handlers remove stale containers from both the
 * scope container's items and _diagramContainerNodeCacheList, so the two stay matched, and then
 * call PartialRedraw. The Remove and Add paths also move the diagram selection to a nearby node.
 * The remaining members register custom shapes from a resource, reset the active tool, open the
 * scan dialog and reattach a group to a port.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.ECAT.NetworkView.Forms;
using Obledex.Diagram.ECAT.NetworkView.Properties;
using Obledex.Diagram.ECAT.NetworkView.UiComponent;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using DevExpress.Diagram.Core;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using MoreLinq;
using DateTime = System.DateTime;

namespace Obledex.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, ICaption
    {
        #region collection changed function

        /// <summary>
        /// Handles changes to the slave collection. The scope container is looked up once per
        /// event; the Reset branch re-enters this method with synthesized Remove and Add events.
        /// </summary>
        private void EcatSlavesNode_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var scope = GetScopeContainer();

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        // The foreach casts every old item, so Remove events are expected to carry
                        // only NodeInfo_ECAT_DeviceBase items.
                        foreach (NodeInfo_ECAT_DeviceBase node in e.OldItems)
                        {
                            // Several containers can share one NodeId. ToList takes a snapshot
                            // because the body removes from the same cache list, and changing a
                            // List while enumerating it throws.
                            foreach (var diagramNode in _diagramContainerNodeCacheList.Where(x => x.NodeId == node.Id).ToList())
                            {
                                // Unsubscribes from the slot module list before disposal, so a
                                // removed node's slot changes no longer reach this view.
                                if ((diagramNode.NodeInfo as NodeInfo_ECAT_DeviceBase).HasSlotsInfo)
                                {
                                    ((diagramNode.NodeInfo as NodeInfo_ECAT_DeviceBase).Slots).SlotHasModuleList.CollectionChanged -= RtuSlotHasModuleList_CollectionChanged;
                                }

                                scope.Items.Remove(diagramNode);
                                _diagramContainerNodeCacheList.Remove(diagramNode);
                                diagramNode.Dispose();
                            }

                            // Once a slave is gone, RE containers whose port lost its connection
                            // are dropped, and the owning slave container is told to remove its RE
                            // for that port. Ports are matched by PortLabel here, while the
                            // reconnect and hot-connect handlers match them by Port.
                            foreach (var reNodeContainer in scope.Items.OfType<DiagramContainer_Node_RE>().ToList())
                            {
                                if (reNodeContainer.NodeInfo.Ports.FirstOrDefault(x => x.PortLabel == reNodeContainer.Port.PortLabel).ConnectTo == null)
                                {
                                    scope.Items.OfType<DiagramContainer_Node_Slave>().FirstOrDefault(x => x.NodeId == reNodeContainer.NodeId).RemoveRe(reNodeContainer.Port.Port);
                                    scope.Items.Remove(reNodeContainer);
                                    _diagramContainerNodeCacheList.Remove(reNodeContainer);
                                }
                            }
                        }

                        // Redraws once, after all removals, before a new selection is chosen from
                        // the redrawn items.
                        PartialRedraw();

                        // Only the first old item decides the next selection. For example, when
                        // slaves B and C are removed together, the selection is chosen from B's
                        // PortA.
                        var removeNodeInfo = e.OldItems[0] as NodeInfo_ECAT_Base;

                        if (removeNodeInfo.PortA.ConnectTo != null)
                        {
                            var previousNode = removeNodeInfo.PortA.ConnectTo.Node;

                            // Takes the upstream port of the node that the removed slave's PortA
                            // was connected to. If that port is unconnected, the previous node
                            // itself is selected; otherwise the node behind its upstream port is
                            // selected.
                            var previousPort = previousNode.Ports.FirstOrDefault(x => ((PortEtherCAT)(object)x).IsUpstream);
                            DiagramContainer_Node diagramPreviousNode;
                            if (previousPort.ConnectTo == null)
                            {
                                diagramPreviousNode = scope.Items.OfType<DiagramContainer_Node>().FirstOrDefault(x => x.NodeId == previousNode.Id);
                            }
                            else
                            {
                                diagramPreviousNode = scope.Items.OfType<DiagramContainer_Node>().FirstOrDefault(x => x.NodeId == previousPort.ConnectTo.Node.Id);
                            }

                            if (diagramPreviousNode != null)
                            {
                                diagramControl.SelectItem(diagramPreviousNode);
                            }
                            else
                            {
                                // When no container matches, the first master container is
                                // selected instead.
                                diagramControl.SelectItem(scope.Items.OfType<DiagramContainer_Node_Master>().FirstOrDefault());
                            }
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Add:
                    // The redraw runs first, so containers for the new slaves exist before the
                    // lookup below.
                    PartialRedraw();

                    // The last added item gets focus. For example, adding three slaves selects the
                    // third one.
                    var nextFocusNodeInfo = e.NewItems[e.NewItems.Count - 1] as NodeInfo_ECAT_Base;
                    var diagramNode2 = scope.Items.OfType<DiagramContainer_Node>().FirstOrDefault(x => x.NodeId == nextFocusNodeInfo.Id);
                    if (diagramNode2 != null)
                    {
                        diagramControl.SelectItem(diagramNode2);
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    // For each replaced slave, finds the RE containers on the node that its PortA
                    // was connected to, and drops those whose port is now unconnected.
                    // PartialRedraw runs once per old item.
                    foreach (var node in e.OldItems)
                    {
                        var oldNodeInfo = (NodeInfo_ECAT_DeviceBase)node;
                        var oldNode = oldNodeInfo.PortA.ConnectTo;
                        // The null-conditional operator keeps a slave whose PortA has no
                        // connection from throwing here.
                        foreach (var reNodeContainer in scope.Items.OfType<DiagramContainer_Node_RE>().Where(x => x.NodeId == oldNode?.Node.Id).ToList())
                        {
                            if (reNodeContainer.Port.ConnectTo == null)
                            {
                                scope.Items.OfType<DiagramContainer_Node_Slave>().FirstOrDefault(x => x.NodeId == reNodeContainer.NodeId).RemoveRe(reNodeContainer.Port.Port);
                                scope.Items.Remove(reNodeContainer);
                                _diagramContainerNodeCacheList.Remove(reNodeContainer);
                            }
                        }

                        PartialRedraw();
                    }

                    break;
                // AddRange and RemoveRange give one reset: the drawn slaves gone and the slaves not drawn go through Remove and Add.
                case NotifyCollectionChangedAction.Reset:
                    // Diffs the cache against _network.Slaves. Distinct keeps a node info with
                    // several containers from being listed twice. For example, if the cache draws
                    // A and B and the slaves are now B and C, Remove runs with [A] and then Add
                    // runs with [C].
                    var gone = _diagramContainerNodeCacheList.Select(x => x.NodeInfo).OfType<NodeInfo_ECAT_DeviceBase>().Distinct().Where(x => !_network.Slaves.Contains(x)).ToList();
                    if (gone.Count > 0)
                        EcatSlavesNode_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, gone));
                    // Computed after the Remove pass, so the cache already reflects the removals
                    // when missing slaves are found.
                    var added = _network.Slaves.Where(x => !_diagramContainerNodeCacheList.Any(c => c.NodeId == x.Id)).ToList();
                    if (added.Count > 0)
                        EcatSlavesNode_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added));
                    break;
            }
        }

        /// <summary>
        /// After a node moves, drops RE containers whose port lost its connection. It also removes
        /// the non-fixed HC header container belonging to the moved node, and then redraws.
        /// </summary>
        private void NodeReconnectedEvent(Guid moveNodeId, Guid attachToNodeId)
        {
            var scope = GetScopeContainer();

            foreach (var reNodeContainer in scope.Items.OfType<DiagramContainer_Node_RE>().ToList())
            {
                // Each RE container's port is looked up by its Port value in the node's port list.
                if (reNodeContainer.NodeInfo.Ports.FirstOrDefault(x => x.Port == reNodeContainer.Port.Port).ConnectTo == null)
                {
                    scope.Items.OfType<DiagramContainer_Node_Slave>().FirstOrDefault(x => x.NodeId == reNodeContainer.NodeId).RemoveRe(reNodeContainer.Port.Port);
                    scope.Items.Remove(reNodeContainer);
                    _diagramContainerNodeCacheList.Remove(reNodeContainer);
                }
            }

            // ToList takes a snapshot because matching headers are removed from scope.Items inside
            // the loop.
            foreach (var nonFixedNode in scope.Items.OfType<DiagramContainer_Node_NonFixedHcHeader>().ToList())
            {
                if (moveNodeId == nonFixedNode.NodeId)
                {
                    scope.Items.Remove(nonFixedNode);
                    _diagramContainerNodeCacheList.Remove(nonFixedNode);
                }
            }


            PartialRedraw();
        }

        /// <summary>
        /// Applies the same RE cleanup as the reconnect handler, without touching the header
        /// containers, and then redraws.
        /// </summary>
        private void HotConnectStatusChanged(Guid changedNodeId)
        {
            var scope = GetScopeContainer();

            foreach (var reNodeContainer in scope.Items.OfType<DiagramContainer_Node_RE>().ToList())
            {
                if (reNodeContainer.NodeInfo.Ports.FirstOrDefault(x => x.Port == reNodeContainer.Port.Port).ConnectTo == null)
                {
                    scope.Items.OfType<DiagramContainer_Node_Slave>().FirstOrDefault(x => x.NodeId == reNodeContainer.NodeId).RemoveRe(reNodeContainer.Port.Port);
                    scope.Items.Remove(reNodeContainer);
                    _diagramContainerNodeCacheList.Remove(reNodeContainer);
                }
            }

            PartialRedraw();
        }

        /// <summary>
        /// Adds or removes a warning message whenever one of the two master flags changes, then
        /// redraws. Any other property name is ignored.
        /// </summary>
        private void MasterNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // nameof yields only the final identifier, IsDisableAllSlaves, which is the name
                // that PropertyName is compared against.
                case nameof(_network.MasterNode.IsDisableAllSlaves):
                    if (_network.MasterNode.IsDisableAllSlaves)
                    {
                        GetWarningMessageScopeContainer().AddWarningMessage(Message.EcatDisableSlave);
                    }
                    else
                    {
                        GetWarningMessageScopeContainer().RemoveWarningMessage(Message.EcatDisableSlave);
                    }

                    PartialRedraw();
                    break;
                case nameof(_network.MasterNode.IsMasterModuleExists):
                    // The warning appears when the master module is missing and is cleared when it
                    // exists.
                    if (!_network.MasterNode.IsMasterModuleExists)
                    {
                        GetWarningMessageScopeContainer().AddWarningMessage(Message.EcatUnknownMasterDevice);
                    }
                    else
                    {
                        GetWarningMessageScopeContainer().RemoveWarningMessage(Message.EcatUnknownMasterDevice);
                    }

                    PartialRedraw();
                    break;
            }
        }

        #endregion

        #region Other private functions

        /// <summary>
        /// Returns the first top-level scope container in diagramControl.Items, or null if there is
        /// none.
        /// </summary>
        private DiagramContainer_Scope GetScopeContainer()
        {
            return diagramControl.Items.OfType<DiagramContainer_Scope>().FirstOrDefault();
        }

        private DiagramContainer_WarningMessageScope GetWarningMessageScopeContainer()
        {
            // Returns the first top-level warning-message scope container, or null if there is
            // none.
            return diagramControl.Items.OfType<DiagramContainer_WarningMessageScope>().FirstOrDefault();
        }

        private void RegisterCustomShapes()
        {
            using MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(Resources.CustomShapes));
            // Builds a stencil with the id CustomShapes from the UTF-8 bytes of the resource text.
            // The identity lambda maps each shape name to itself.
            DiagramToolboxRegistrator.RegisterStencil(DiagramStencil.Create("CustomShapes", "Custom Shapes", stream, shapeName => shapeName));
        }

        #endregion


        #region BarItem events

        private void BarCheckActiveTool_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Ignores the event arguments and reapplies whatever GetDefaultActiveTool returns.
            diagramControl.OptionsBehavior.ActiveTool = GetDefaultActiveTool();
        }

        private void BarButtonItemScan_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Without a loaded network there is nothing to scan, so the dialog is not shown.
            if (_network is null)
            {
                return;
            }

            var userControlDiaScan = new UserControl_DiaScan(_network);
            Form_Scan form = new(userControlDiaScan);
            // Lets the scan control close its hosting form through the Notify_CloseForm event.
            userControlDiaScan.Notify_CloseForm += form.FormClose;

            // ShowDialog blocks until the scan form closes.
            form.ShowDialog();
        }

        private MyResult AttachGroup((Guid FromGroupMasterNodeId, Port FromPort, Guid toPrimaryNodeId) data)
        {
            // Unpacks the tuple in a different order: the target primary node goes first, then the
            // group master node, its port and the true flag. The call's result is returned
            // unchanged.
            return _network.ReconnectNodeToAvailablePort(data.toPrimaryNodeId, data.FromGroupMasterNodeId, data.FromPort, true);
        }

        #endregion
    }
}
