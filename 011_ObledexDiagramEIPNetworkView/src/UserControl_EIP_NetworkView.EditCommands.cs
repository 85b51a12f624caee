/*
 * Builds the edit behaviour of the EtherNet/IP network diagram: toolbar buttons that depend on the
 * focused node, arrow-key movement between node blocks, RTU area collapse rules, and the delete,
 * cut, copy and paste commands. Most commands have a dry-run form (forReal false) that only
 * reports whether the action is allowed, and a real form that changes the network model held in
 * _network. Keyboard shortcuts call the dry run first and run the real action only if it returns
 * true. Edits are refused unless UiState is Edit, and successful cut or copy re-apply the current
 * UI state so the view reflects the new clipboard content.
 */
using Message = SolsaVel.Language.Message;
using Obledex.Diagram.Base.NetworkView;
using DevExpress.Data;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList.Nodes;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility.Extension;
using MoreLinq;
using SolsaVel.Network.EtherNetIP.Node;
using Obledex.Diagram.EIP.NetworkView.Properties;

namespace Obledex.Diagram.EIP.NetworkView
{
    public sealed partial class UserControl_EIP_NetworkView : NetworkViewBase, ICaption
    {
        internal void AddByMultiple(int deviceId, string deviceName)
        {
            // The dialog opens only when the network model accepts another node of this device
            // type; otherwise the call does nothing and shows no message.
            if (_network.CanAddNode(deviceId))
            {
                // The form gets the current bus list so the user can pick a target bus, and gets
                // AddNewNodeByMultiAdd as the callback that does the actual insertion.
                Form_AddMultiple form = new Form_AddMultiple(deviceId, deviceName, _network.GetNetworkBusBasicInfoList(), AddNewNodeByMultiAdd);
                form.ShowDialog();
            }
        }
        private void AddNewNodeByMultiAdd(int deviceId, Guid? networkBusId, uint quantity)
        {
            // A null networkBusId is passed through as is; the model decides where the new nodes
            // and their connections go in that case.
            _network.AddMultiNodesWithConnections(deviceId, quantity, networkBusId);
        }

        /// <summary>
        /// One toolbar button per action, created on first request by GetBarButtonItem and reused
        /// afterwards; while this is null, SetDynamicBarItems does nothing.
        /// </summary>
        private Dictionary<BarItemAction, BarButtonItem> BarButtonCollection { get; set; }
        public override void SetDynamicBarItems()
        {

            // Dynamic buttons are only managed once the bar already has links; an empty bar means
            // there is nothing to update yet.
            if (!bar1.ItemLinks.Any())
            {
                return;
            }

            if (BarButtonCollection == null)
            {
                return;
            }

            // Every cached button is hidden first, so only the buttons re-requested below for the
            // current focus end up visible.
            BarButtonCollection.ForEach(item =>
            {
                item.Value.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            });

            // With no focused node (empty Guid) all dynamic buttons stay hidden.
            if (CurrentFocus.NodeId == default)
            {
                return;
            }

            var currentFocusNode = _network.Nodes.FirstOrDefault(x => x.Id == CurrentFocus.NodeId);

            if (currentFocusNode == null)
            {
                return;
            }

            var nodeAsBase = currentFocusNode as NodeInfo_EIP_Base;

            if (nodeAsBase == null)
            {
                return;
            }

            // Only the first communication module is checked: if it carries parameter
            // backup/restore settings, the backup button is shown for the whole node.
            var sample = nodeAsBase.CommunicationModuleBaseList.FirstOrDefault();
            if (sample != null && sample.FieldBus.EtherNetIp.ParameterBackupRestoreSettings != null)
            {
                GetBarButtonItem(
                    BarItemAction.ParameterBackup,
                    BarButtonItem_ParameterBackup_ItemClick,
                    Resources.window_16x16).Enabled = (UiState == UiState.Edit);
            }

            // Each node type adds its own configuration button on top of the optional backup
            // button; other node types get nothing more.
            switch (currentFocusNode)
            {
                case NodeInfo_EIP_Master _:
                    if (nodeAsBase is NodeInfo_EIP_Master master)
                    {
                        GetBarButtonItem(
                             BarItemAction.HardwareConfiguration,
                             BarButtonItem_HardwareConfiguration_ItemClick,
                             Resources.window_16x16).Enabled = (UiState == UiState.Edit);
                    }
                    break;
                case NodeInfo_EIP_AsRtu _:

                    if (nodeAsBase is NodeInfo_EIP_AsRtu slaveRtu)
                    {
                        // The RTU button is shown for any RTU slave, but it can only be used when
                        // this slave is among those connected to the master and the view is in
                        // Edit state.
                        var slaveAsRTUList = _network.GetConnectedToMasterNodeAsRtuSlaves();
                        var res = slaveAsRTUList.Any(x => x.Id == CurrentFocus.NodeId);
                        var barRtuConfiguration = GetBarButtonItem(
                                         BarItemAction.RtuConfiguration,
                                         BarButtonItem_RtuConfiguration_ItemClick,
                                         Resources.window_16x16);
                        if (res && UiState == UiState.Edit)
                        {
                            barRtuConfiguration.Enabled = true;
                        }
                        else
                        {
                            barRtuConfiguration.Enabled = false;
                        }
                    }
                    break;
            }
            return;
        }

        /// <summary>
        /// Returns the cached button for the action, or creates it, attaches the click handler,
        /// caches it and appends it to bar1. The handler and icon arguments are only used on first
        /// creation; later calls ignore them. The returned button is always made visible.
        /// </summary>
        private BarButtonItem GetBarButtonItem(BarItemAction barItemAction, DevExpress.XtraBars.ItemClickEventHandler itemClickEventHandler, System.Drawing.Bitmap barItemIcon)
        {
            BarButtonItem barButtonItem = null;

            if (BarButtonCollection.ContainsKey(barItemAction))
            {
                barButtonItem = BarButtonCollection[barItemAction];

                // A cached null entry is returned without touching visibility.
                if (barButtonItem == null)
                {
                    return barButtonItem;
                }
            }
            else
            {
                // The caption comes from the action's display name, so each action gets a single
                // labelled button.
                var displayName = barItemAction.GetDisplayName();

                barButtonItem = new BarButtonItem()
                {
                    Caption = displayName,
                    ImageOptions =
                    {
                        Image = barItemIcon
                    },
                    PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph
                };


                barButtonItem.ItemClick += itemClickEventHandler;

                BarButtonCollection.Add(barItemAction, barButtonItem);

                bar1.ItemLinks.Add(barButtonItem);
            }

            barButtonItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;

            return barButtonItem;
        }


        private void DiagramControl_ContainerIsCollapsedChanged(object sender, DiagramContainerIsCollapsedChangedEventArgs e)
        {
            // Only RTU areas react; collapsing any other container needs no redraw.
            var rtu = e.Container as DiagramContainer_RtuArea;

            if (rtu != null)
            {
                // The RTU area's parent is the node area, whose NodeId tells the adapter group
                // which RTU node to redraw at its new size; Alignment then re-lays out the diagram
                // so neighbouring blocks follow the size change.
                GetContainerNodeGroupByGroupRole(DiagramContainer_NodeGroup.NodeGroupRole.Adapter).RedrawPartialRtuNode(rtu.ParentItem.As<DiagramContainer_NodeArea>().NodeId);

                Alignment();
            }
        }

        private void DiagramControl_ContainerIsCollapsedChanging(object sender, DiagramContainerIsCollapsedChangingEventArgs e)
        {
            var container = e.Container;

            // Collapse and expand are vetoed for RTU areas whose slave is not connected to the
            // master, and in online mode; other containers are left alone.
            var rtuArea = container as DiagramContainer_RtuArea;

            if (rtuArea != null)
            {


                var slavemasterRtuList = _network.GetConnectedToMasterNodeAsRtuSlaves();

                var isSlaveAsRTUConnectToMaster = slavemasterRtuList.Any(x => x.Id == rtuArea.NodeId);

                if (isSlaveAsRTUConnectToMaster == false)
                {
                    e.Cancel = true; return;
                }

                if (_network.IsOnlineMode) e.Cancel = true; return;


            }
        }


        private void DiagramControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete runs the real delete directly; Delete itself refuses outside Edit state and
            // may still ask for confirmation.
            if (e.KeyCode == Keys.Delete)
            {
                Delete(true);
            }

            if (e.Control && e.KeyCode == Keys.X)
            {
                // The dry run checks that the focused node may be cut before the real cut is done,
                // so a disallowed cut does nothing.
                if (Cut(false))
                {
                    Cut(true);
                }
            }

            if (e.Control && e.KeyCode == Keys.C)
            {
                if (Copy(false))
                {
                    Copy(true);
                }
            }

            if (e.Control && e.KeyCode == Keys.V)
            {
                // Paste has no dry-run step here; Paste(true) only acts when the primary selection
                // is a node area or the diagram root.
                Paste(true);
            }
        }


        private void CustomOnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
            {
                if (diagramControl.PrimarySelection != null)
                {
                    // While an arrow key is held, selection-change handling is suspended so moving
                    // through blocks does not refresh the rest of the UI at every step.
                    _canSelectionChanged = false;
                    KeyBoardFocusNextBlock(diagramControl.PrimarySelection, e.KeyCode);
                }
            }
        }

        private void CustomOnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
            {
                if (diagramControl.PrimarySelection != null)
                {
                    // On key release the flag is turned back on, focus is synced to the selected
                    // item, and the selection-changed handler is run by hand with null arguments
                    // if the flag is still set after that sync.
                    _canSelectionChanged = true;

                    UpdateFocusByDiagramItem(diagramControl.PrimarySelection);

                    if (_canSelectionChanged)
                    {
                        DiagramControl_SelectionChanged(null, null);
                    }
                }   
            }
        }

        //We can't use up/down/left/right to get the target DiagramContainer_Node
        //Because that the x,y position between master ,scanner, ieport are not fixed;
        private void KeyBoardFocusNextBlock(DiagramItem diagramContainer, Keys direction)
        {
            // Works only on node areas; any other selected item, or a non-arrow key, leaves the
            // selection as it is.
            if (diagramContainer == null)
            {
                return;
            }

            if (direction != Keys.Right && direction != Keys.Left && direction != Keys.Up && direction != Keys.Down)
            {
                return;
            }

            DiagramContainer_NodeArea currentNodeArea = diagramContainer as DiagramContainer_NodeArea;

            if (currentNodeArea != null)
            {
                // Neighbours are looked up by group role and by each node container's Index inside
                // its group, not by screen coordinates, except where the code compares X positions
                // below.
                DiagramContainer_NodeGroup adapterContainer = GetContainerNodeGroupByGroupRole(DiagramContainer_NodeGroup.NodeGroupRole.Adapter);
                DiagramContainer_NodeGroup scannerContainer = GetContainerNodeGroupByGroupRole(DiagramContainer_NodeGroup.NodeGroupRole.Scanner);
                DiagramContainer_NodeGroup masterContainer = GetContainerNodeGroupByGroupRole(DiagramContainer_NodeGroup.NodeGroupRole.Master);

                if (currentNodeArea.GroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Master)
                {
                    if (direction == Keys.Right)
                    {
                        // From the master, Right goes to the scanner at index 0 and Down to the
                        // adapter at index 0, if those groups have any nodes.
                        if (scannerContainer.GetAllNodeContainer().Count() > 0)
                        {
                            diagramControl.SelectItem(scannerContainer.GetAllNodeContainer().First(x => x.Index == 0).GetNodeArea());
                        }
                    }
                    else if (direction == Keys.Left)
                    {
                        //Do Nothing;
                    }
                    else if (direction == Keys.Up)
                    {
                        //Do Nothing;
                    }
                    else if (direction == Keys.Down)
                    {
                        if (adapterContainer.GetAllNodeContainer().Count() > 0)
                        {
                            diagramControl.SelectItem(adapterContainer.GetAllNodeContainer().First(x => x.Index == 0).GetNodeArea());
                        }
                    }
                }
                else if (currentNodeArea.GroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Scanner)
                {
                    if (direction == Keys.Right)
                    {
                        // Within the scanner row, Right selects index + 1; at the last scanner no
                        // container matches and the selection stays.
                        var nextNodeIndex = currentNodeArea.ParentItem.As<DiagramContainer_Node>().Index + 1;

                        var nextNodeContainer = scannerContainer.GetAllNodeContainer().FirstOrDefault(x => x.Index == nextNodeIndex);
                        if (nextNodeContainer != null)
                        {
                            diagramControl.SelectItem(nextNodeContainer.GetNodeArea());
                        }
                    }
                    else if (direction == Keys.Left)
                    {
                        var nextNodeIndex = currentNodeArea.ParentItem.As<DiagramContainer_Node>().Index - 1;

                        var nextNodeContainer = scannerContainer.GetAllNodeContainer().FirstOrDefault(x => x.Index == nextNodeIndex);

                        if (nextNodeContainer != null)
                        {
                            diagramControl.SelectItem(nextNodeContainer.GetNodeArea());
                        }
                        else
                        {
                            // Moving Left from the scanner at index 0 gives index -1, which has no
                            // container, so focus jumps back to the master instead.
                            if (nextNodeIndex < 0)
                            {
                                diagramControl.SelectItem(masterContainer.GetAllNodeContainer().First().GetNodeArea());
                            }
                        }

                    }
                    else if (direction == Keys.Up)
                    {
                        //Do nothing.
                    }
                    else if (direction == Keys.Down)
                    {

                        // Down picks the adapter whose X position is nearest the current scanner's
                        // X; MinBy yields all ties, and FirstOrDefault takes the first of them, or
                        // null when there are no adapters.
                        var matchNextContainer = adapterContainer.GetAllNodeContainer()
                            .MinBy(x => Math.Abs(x.DiagramPosition().X - currentNodeArea.ParentItem.DiagramPosition().X))
                            .FirstOrDefault();

                        if (matchNextContainer != null)
                        {
                            diagramControl.SelectItem(matchNextContainer.GetNodeArea());
                        }

                    }
                }
                else if (currentNodeArea.GroupRole == DiagramContainer_NodeGroup.NodeGroupRole.Adapter)
                {
                    if (direction == Keys.Right)
                    {
                        // Left and Right step through the adapter row by Index the same way as in
                        // the scanner row, but there is no jump to the master at index -1.
                        var nextNodeIndex = currentNodeArea.ParentItem.As<DiagramContainer_Node>().Index + 1;

                        var nextNodeContainer = adapterContainer.GetAllNodeContainer().FirstOrDefault(x => x.Index == nextNodeIndex);

                        if (nextNodeContainer != null)
                        {
                            diagramControl.SelectItem(nextNodeContainer.GetNodeArea());
                        }
                    }
                    else if (direction == Keys.Left)
                    {
                        var nextNodeIndex = currentNodeArea.ParentItem.As<DiagramContainer_Node>().Index - 1;

                        var nextNodeContainer = adapterContainer.GetAllNodeContainer().FirstOrDefault(x => x.Index == nextNodeIndex);

                        if (nextNodeContainer != null)
                        {
                            diagramControl.SelectItem(nextNodeContainer.GetNodeArea());
                        }
                    }
                    else if (direction == Keys.Up)
                    {
                        // Up chooses between the nearest scanner by X and the master. Example:
                        // adapter at X=300, scanners at 100 and 280, master at 0; the scanner at
                        // 280 is 20 away against 300 for the master, so it is selected. A tie goes
                        // to the master, and so does the case with no scanners.
                        var matchNextContainer = scannerContainer.GetAllNodeContainer()
                            .MinBy(x => Math.Abs(x.DiagramPosition().X - currentNodeArea.ParentItem.DiagramPosition().X))
                            .FirstOrDefault();

                        if (matchNextContainer != null)
                        {
                            var masterNodeDifference = Math.Abs(masterContainer.GetAllNodeContainer().FirstOrDefault().DiagramPosition().X - currentNodeArea.ParentItem.DiagramPosition().X);

                            if (Math.Abs(matchNextContainer.DiagramPosition().X - (currentNodeArea.ParentItem.DiagramPosition().X)) < masterNodeDifference)
                            {
                                diagramControl.SelectItem(matchNextContainer.GetNodeArea());
                            }
                            else
                            {
                                diagramControl.SelectItem(masterContainer.GetAllNodeContainer().FirstOrDefault().GetNodeArea());
                            }
                        }
                        else
                        {
                            diagramControl.SelectItem(masterContainer.GetAllNodeContainer().FirstOrDefault().GetNodeArea());
                        }
                    }
                    else if (direction == Keys.Down)
                    {
                        //Do nothing
                    }
                }
            }
        }

        /// <summary>
        /// Removes a node from the network model after an optional confirmation, then moves the
        /// selection to the node chosen by the model as the next focus. Returns false if the user
        /// declines or the removal fails.
        /// </summary>
        public bool DeleteNodeForReal(Guid nodeId)
        {

            // Searches every node group in the diagram for the container with the given id and
            // selects its node area; if none is found, the selection is left unchanged.
            void NextFocusNode(Guid nextNodeId)
            {
                var nodeLists = diagramControl.Items.OfType<DiagramContainer_NodeGroup>();

                DiagramContainer_Node matchBlock = null;

                foreach (var branch in nodeLists)
                {
                    var match = branch.Items.OfType<DiagramContainer_Node>()
                        .FirstOrDefault(x => x.NodeId == nextNodeId);

                    if (match != null)
                    {
                        matchBlock = match;
                        break;
                    }
                }

                if (matchBlock != null)
                {
                    diagramControl.SelectItem(matchBlock.GetNodeArea());
                }
            }

            // The master node is deleted without a prompt; other nodes ask only when confirmation
            // prompts are enabled in the environment settings.
            if (nodeId != _network.MasterNode.Id)
            {
                if (EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation)
                {
                    if (MyRestrictMessageBox.ShowDialog(Message.RemoveEipNodeConfirm, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No) return false;
                }
            }

            // The next focus target is looked up before RemoveNode, while the node being deleted
            // is still in the model.
            var nextNodeId = _network.GetNextFocusNodeWhileDeleting(nodeId);

            var success = _network.RemoveNode(nodeId);

            // Focus moves only after a successful removal; on failure the current selection stays.
            if (success)
            {
                NextFocusNode(nextNodeId);
            }

            return success;


        }

        /// <summary>
        /// Dispatches on the type of the primary selection: node area, module, network bus or
        /// connector. With forReal false it only reports whether delete is allowed; with forReal
        /// true it performs it. Any other selection returns false.
        /// </summary>
        public override bool Delete(bool forReal)
        {

            if (UiState != UiState.Edit)
            {
                return false;
            }

            bool success = false;

            var diagramContainerNodeArea = diagramControl.PrimarySelection as DiagramContainer_NodeArea;

            if (diagramContainerNodeArea != null)
            {
                if (forReal)
                {
                    success = DeleteNodeForReal(diagramContainerNodeArea.NodeId);
                }
                else
                {
                    // Nodes and modules share the cut/copy permission check as their delete
                    // permission.
                    return _network.CopyCutEnabled(diagramContainerNodeArea.NodeId);
                }
            }
            else
            {
                var diagramRtuArea = diagramControl.PrimarySelection as DiagramContainer_Module;


                if (diagramRtuArea != null)
                {
                    if (forReal)
                    {
                        success = DeleteNodeForReal(diagramRtuArea.NodeId);
                    }
                    else
                    {
                        return _network.CopyCutEnabled(diagramRtuArea.NodeId);
                    }
                }
                else
                {
                    var diagramNetworkBus = diagramControl.PrimarySelection as DiagramShape_NetworkBus;

                    if (diagramNetworkBus != null)
                    {
                        if (forReal)
                        {

                            // A bus that is connected to something always asks for confirmation,
                            // whatever the prompt setting; an unconnected bus is removed without
                            // asking.
                            if (diagramNetworkBus.State != DiagramShape_NetworkBus.BusState.NotConnected && MyRestrictMessageBox.ShowDialog(Message.RemoveEipBusorConnectionConfirm, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No) return success;

                            success = _network.RemoveBusByBusId(diagramNetworkBus.Id);
                        }
                        else
                        {
                            // A bus with an empty id cannot be deleted; any other bus can.
                            if (diagramNetworkBus.Id == Guid.Empty)
                            {
                                return false;
                            }

                            return true;
                        }
                    }
                    else
                    {
                        var diagramConnection = diagramControl.PrimarySelection as DiagramConnector_NetworkConnector;

                        if (diagramConnection != null)
                        {
                            if (forReal)
                            {
                                // A connection to the master node always asks; other connections
                                // ask only when confirmation prompts are enabled.
                                if (_network.IsConnectionIdConnectedMasterNode(diagramConnection.Id) || EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation)
                                    if (MyRestrictMessageBox.ShowDialog(Message.RemoveEipBusorConnectionConfirm, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No) return success;

                                success = _network.RemoveConnectionByConnectionId(diagramConnection.Id);
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return success;
        }


        /// <summary>
        /// Marks the node as cut in the network model (CopyCutNode with true) if the model allows
        /// cut/copy for it. Returns false outside Edit state or when not allowed.
        /// </summary>
        public bool CutForReal(Guid nodeId)
        {
            if (UiState != UiState.Edit)
            {
                return false;
            }

            var enabled = _network.CopyCutEnabled(nodeId);

            if (enabled)
            {
                _network.CopyCutNode(true, nodeId);
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Works on CurrentFocus.NodeId, not on the diagram selection. With forReal false it only
        /// checks permission; with forReal true it cuts and, on success, re-applies the current
        /// UiState so the view reflects the cut.
        /// </summary>
        public override bool Cut(bool forReal)
        {
            if (UiState != UiState.Edit)
            {
                return false;
            }

            bool success = false;

            if (forReal == false)
            {
                success = _network.CopyCutEnabled(CurrentFocus.NodeId);
            }
            else
            {
                success = CutForReal(CurrentFocus.NodeId);
            }

            if (forReal && success == true)
            {
                SetUiState(UiState,true);
            }

            return success;
        }

        /// <summary>
        /// Same as CutForReal but calls CopyCutNode with false, so the node is copied and not
        /// marked as cut.
        /// </summary>
        public bool CopyForReal(Guid nodeId)
        {
            if (UiState != UiState.Edit)
            {
                return false;
            }


            var enabled = _network.CopyCutEnabled(nodeId);

            if (enabled)
            {
                _network.CopyCutNode(false, nodeId);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirrors Cut: the dry run checks permission for the focused node, and a successful real
        /// copy re-applies the current UiState.
        /// </summary>
        public override bool Copy(bool forReal)
        {
            if (UiState != UiState.Edit)
            {
                return false;
            }


            bool success = false;

            if (forReal == false)
            {
                success = _network.CopyCutEnabled(CurrentFocus.NodeId);
            }
            else
            {
                success = CopyForReal(CurrentFocus.NodeId);
            }

            if (forReal && success == true)
            {
                SetUiState(UiState,true);
            }

            return success;
        }

        /// <summary>
        /// forReal defaults to false here, so a call with only the node id asks the model whether
        /// paste is possible rather than pasting. The outcome is read from the Result of PasteNode.
        /// </summary>
        public bool PasteForReal(Guid pasteOnNodeId,bool forReal=false)
        {
            if (UiState != UiState.Edit)
            {
                return false;
            }

            return _network.PasteNode(pasteOnNodeId,forReal).Result;

        }
        public override bool Paste(bool forReal)
        {
            if (UiState != UiState.Edit)
            {
                return false;
            }

            bool success = false;

            // Pasting onto a node area targets that node; pasting onto the empty diagram root
            // passes Guid.Empty as the target; any other selection returns false.
            DiagramContainer_NodeArea diagramContainerNodeArea = diagramControl.PrimarySelection as DiagramContainer_NodeArea;

            if (diagramContainerNodeArea != null)
            {
                success = PasteForReal(diagramContainerNodeArea.NodeId, forReal);
            }
            else if (diagramControl.PrimarySelection is DiagramRoot)
            {
                success = PasteForReal(Guid.Empty, forReal);
            }
            return success;
        }

    }
}
