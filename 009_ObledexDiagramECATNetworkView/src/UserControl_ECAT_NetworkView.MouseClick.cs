/*
 * Turns paste commands, hot-connect group commands and mouse clicks on the EtherCAT network
 * diagram into calls on the `_network` model. Paste maps the selected port, slave node or module
 * to a destination node and port. PasteForReal then asks `_network.PasteCopyNode`; with `forReal`
 * false it only checks whether the paste is possible and shows no error. Both click handlers
 * hit-test the cursor point and let any port shape under it win over the topmost selectable item.
 * Then they select it, raise it to the front, or build a context popup. A double-click jumps
 * between RE shapes, RE nodes and their targets, inserts a device on a free port, or, in developer
 * mode on empty space, compiles the network and writes ENI and tag files.
 */
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.ECAT.NetworkView.Forms;
using Obledex.Diagram.ECAT.NetworkView.UiComponent;
using Obledex.Diagram.ECAT.NetworkView.UiComponent.Struct;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Define.Project;
using SolsaVel.Define.Enum;

namespace Obledex.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, SolsaVel.Common.Utility.ICaption
    {
        /// <summary>
        /// Returns whether a paste onto the current primary selection is possible (`forReal` false)
        /// or was done (`forReal` true). Only three kinds of selection are handled: a port shape, a
        /// slave node container and a module shape. Anything else, or a module without a slave or
        /// master ancestor, leaves the result false.
        /// </summary>
        public override bool Paste(bool forReal)
        {

            // Chooses the paste target port on a slave from the physics type that `_network`
            // reports for port A of the copied or cut item. Example: with one matching port it
            // pastes there directly. With two matching ports, a probe (`forReal` false) returns
            // false, while a real paste opens Form_PasteDevice for the user to choose and returns
            // true whatever the dialog does.
            bool SelectPort(UiComponent.DiagramContainer_Node_Slave nodeSlave, Guid nodeId)
            {
                var t = _network.GetCopyCutPhysicsTypePortA();
                // A physics type of None means there is no port A type to match against, so
                // nothing can be pasted on a slave.
                if (t == SolsaVel.ProjectFile.V0008.PhysicsType.None)
                {
                    return false;
                }

                // Keeps only real ports (not Port.NONE) whose physics type equals the copied type.
                var l = nodeSlave.PortList.Where(x => x.Port != SolsaVel.ProjectFile.V0008.Port.NONE && x.PhysicsType != SolsaVel.ProjectFile.V0008.PhysicsType.None && x.PhysicsType == t).ToList();


                if (!l.Any())
                {
                    return false;
                }

                // A single candidate needs no user choice, so the paste goes straight through
                // PasteForReal, which checks the UI state again and reports errors.
                if (l.Count == 1)
                {
                    var port = l.FirstOrDefault();
                    if (port == null)
                    {
                        return false;
                    }
                    return PasteForReal(port.NodeId, port.Port, forReal);
                }
                // With several candidates a probe cannot know which port the user would pick, so
                // it reports false rather than opening a dialog.
                if (!forReal)
                {
                    return false;
                }
                new Forms.Form_PasteDevice(_network, nodeId).ShowDialog();
                return true;
            }

            // Pasting is refused in any UI state other than Normal.
            if (UiState != SolsaVel.Common.Utility.UiState.Normal)
            {
                return false;
            }

            bool r = false;
            if (diagramControl.PrimarySelection is UiComponent.DiagramShape_Port diagramShape_PortA)
            {
                r = PasteForReal(diagramShape_PortA.NodeId, diagramShape_PortA.Port, forReal);
            }
            else if (diagramControl.PrimarySelection is UiComponent.DiagramContainer_Node_Slave diagramContainer_Node_SlaveA)
            {
                r = SelectPort(diagramContainer_Node_SlaveA, diagramContainer_Node_SlaveA.NodeId);
            }
            else if (diagramControl.PrimarySelection is UiComponent.DiagramShape_Module diagramShape_ModuleA)
            {
                // A module sits three parent levels below its node container; the container type
                // decides how to paste.
                if (diagramShape_ModuleA.ParentItem?.ParentItem?.ParentItem is UiComponent.DiagramContainer_Node_Slave diagramContainer_Node_SlaveB)
                {
                    r = SelectPort(diagramContainer_Node_SlaveB, diagramContainer_Node_SlaveB.NodeId);
                }
                else if (diagramShape_ModuleA.ParentItem?.ParentItem?.ParentItem is UiComponent.DiagramContainer_Node_Master diagramContainer_Node_MasterA)
                {
                    // On a master node the paste always targets port B.
                    r = PasteForReal(diagramContainer_Node_MasterA.NodeId, SolsaVel.ProjectFile.V0008.Port.B, forReal);
                }
            }
            return r;
        }

        /// <summary>
        /// Asks `_network` for the candidates that can join a hot-connect group headed by this
        /// node. On failure it shows the error message and opens no dialog; otherwise Form_AddGroup
        /// receives the candidates.
        /// </summary>
        public void AddGroup(Guid groupHeaderId)
        {
            var c = _network.GetGroupCandidate(groupHeaderId);
            if (!c.Result)
            {
                SolsaVel.Common.CustomUI.MyRestrictMessageBox.ShowDialog(c.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }

            new Forms.Form_AddGroup(_network, c.ReturnValue).ShowDialog();
        }

        /// <summary>
        /// Removes the hot-connect group of the slave whose Id equals `groupHeaderId`, by group
        /// name. It asks for confirmation only when the environment setting for prompts is on. It
        /// does nothing if no such slave exists or the slave has no group.
        /// </summary>
        public void RemoveGroup(Guid groupHeaderId)
        {
            if (SolsaVel.Define.Project.EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation)
            {
                if (SolsaVel.Common.CustomUI.MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.AreYouSureToCancelHotConnectGroup, SolsaVel.Language.Common.Confirm, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.OK)
                {
                    return;
                }
            }

            var m = _network.Slaves.FirstOrDefault(x => x.Id == groupHeaderId);
            if (m != null && m.Group != null)
            {
                _network.RemoveGroup(m.Group.GroupName);
            }
        }

        /// <summary>
        /// Calls TurnFixToNonFixMode on the group header with `true` and shows the error message if
        /// the result fails; on success nothing else happens here.
        /// </summary>
        public void DetachGroup(Guid groupHeaderId)
        {
            var r = _network.TurnFixToNonFixMode(groupHeaderId, true);
            if (!r.Result)
            {
                SolsaVel.Common.CustomUI.MyRestrictMessageBox.ShowDialog(r.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }
        }

        /// <summary>
        /// Gathers the ports the group can be reconnected to and shows them in
        /// Form_AttachHotConnectGroup, passing AttachGroup as a delegate along with the header id.
        /// </summary>
        public void AttachGroup(Guid groupHeaderId)
        {
            var l = _network.GetAvailableReconnectPortList(groupHeaderId);
            new Forms.Form_AttachHotConnectGroup(AttachGroup, l, groupHeaderId).ShowDialog();
        }

        /// <summary>
        /// Makes the node the current focus first, so the edit-area tab shown afterwards belongs to
        /// that node.
        /// </summary>
        public void OpenFocusTab(Guid nodeId, EditAreaInnerTab editAreaInnerTab)
        {
            BuildingBlock block = new BuildingBlock { NodeId = nodeId };
            UpdateFocus(block, false);
            ShowEditAreaFocusPage(editAreaInnerTab);
        }

        /// <summary>
        /// Shared by Paste and its SelectPort helper. It returns PasteCopyNode's result and shows
        /// an error box only for real pastes, so probes stay silent.
        /// </summary>
        public bool PasteForReal(Guid pasteOnDstNodeId, SolsaVel.ProjectFile.V0008.Port pasteOnDstPortType, bool forReal)
        {
            if (UiState != SolsaVel.Common.Utility.UiState.Normal)
            {
                return false;
            }
            var r = _network.PasteCopyNode(pasteOnDstNodeId, pasteOnDstPortType, forReal);
            if (!r.Result && forReal)
            {
                SolsaVel.Common.CustomUI.MyRestrictMessageBox.ShowDialog(r.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            return r.Result;
        }

        /// <summary>
        /// Only left double-clicks are handled.
        /// </summary>
        private void DiagramControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // The item is first the nearest selectable ancestor of the hit item; a port found in
            // the hit infos below replaces it.
            DiagramItem item = GetFirstSelectableParentItem(diagramControl.CalcHitItem(e.Location));

            // The Where predicate is run only for its side effect of collecting every port shape
            // under the point. ToList forces it to run, and the filtered list is discarded.
            var hitInfos = diagramControl.CalcHitInfo(e.Location);
            List<DiagramItem> isExistPortList = new List<DiagramItem>();
            hitInfos.Where(x => x.MatchHitInfo<bool>(y =>
            {
                if ((y is UiComponent.DiagramShape_Port))
                {
                    isExistPortList.Add(y);
                    return true;
                }
                return false;
            })).ToList();
            // Any port under the cursor takes priority, so a double-click on a port that overlaps
            // a node still targets the port.
            if (isExistPortList.Any())
            {
                item = isExistPortList.FirstOrDefault();
            }

            // jump to the main node of the RE area (by double click RE)
            if (item is UiComponent.DiagramShape_RE reShape)
            {
                // Finds the RE area in the first scope container whose ReId matches the shape,
                // then scrolls to that area's main node and selects it.
                var p = diagramControl.Items.OfType<UiComponent.DiagramContainer_Scope>().FirstOrDefault().AreaList
                            .FirstOrDefault(x => x is UiComponent.Struct.Area_RE reArea && reArea.ReId == reShape.ReId).MainNode;
                if (p != null)
                {
                    diagramControl.ScrollToPoint(p.Position, HorzAlignment.Near, VertAlignment.Top);
                    diagramControl.SelectItem(p);
                }
                return;
            }

            // jump to the original node (by double click RE node)
            if (item is UiComponent.DiagramContainer_Node_RE reNode)
            {
                // The cache holds both RE copies and real node containers with the same NodeId;
                // excluding RE containers picks the real node. Scrolling with X set to 0 keeps the
                // view at the left edge and aligns the node vertically.
                var n = _diagramContainerNodeCacheList.FirstOrDefault(x => x.NodeId == reNode.NodeId && !(x is UiComponent.DiagramContainer_Node_RE));
                diagramControl.ScrollToPoint(new DevExpress.Utils.PointFloat(0, n.Position.Y), HorzAlignment.Near, VertAlignment.Top);
                diagramControl.SelectItem(n);
                return;
            }

            if (item is UiComponent.DiagramShape_Port port)
            {
                if (port.Port != SolsaVel.ProjectFile.V0008.Port.NONE)
                {
                    // A device is inserted only when the pan tool is off and the port is not
                    // connected to a junction sub-device. The port is selected first so it is the
                    // current selection when InsertDevice runs.
                    if (!IsEnabledPanTool && !port.IsConnectedJunctionSubDevice)
                    {
                        diagramControl.SelectItem(item);
                        InsertDevice();
                    }
                }
            }
            else if (item != null && !(item is DiagramRoot) && !(item is DiagramConnector))
            {
                // Any other real item, meaning not the root and not a connector, opens the
                // floating edit area.
                RaiseNotify_ShowFloatingEditArea();
            }
            else
            {
                // Compile and Create Eni and Tag
                if (SolsaVel.Define.Project.ProjectInfo.IsDeveloperMode)
                {
                    // A limited master's Compile reports a list of messages, while other networks
                    // return a single MyResult; each error is logged.
                    if (_network is SolsaVel.Network.EtherCAT.Network_LimitedMaster limitMaster)
                    {
                        if (!limitMaster.Compile(out var l))
                        {
                            foreach (string n in l)
                            {
                                SolsaVel.Common.Logger.Log.Error(n);
                            }
                        }
                    }
                    else
                    {
                        var emsg = _network.Compile();
                        if (!emsg.Result)
                        {
                            Log.Error(emsg.ErrorMessage);
                        }
                    }

                    // The ENI file is written under PROJECT_DATA_PATH/ENIBuilder/ENI whether or
                    // not compilation succeeded. The success message is also logged at Error
                    // level.
                    var enipath = Path.Combine(SolsaVel.Define.Project.ProjectInfo.PROJECT_DATA_PATH, "ENIBuilder", "ENI", "eni.xml");
                    MyResult emsg1 = _network.OutputEniToFile(enipath);
                    if (!emsg1.Result)
                    {
                        Log.Write(Level.Error, emsg1.ErrorMessage);
                    }
                    else
                    {
                        Log.Write(Level.Error, $"Created ENI in {enipath}");
                    }

                    // The tag file goes into the same ENI folder; only its failure is logged.
                    var tagpath = Path.Combine(SolsaVel.Define.Project.ProjectInfo.PROJECT_DATA_PATH, "ENIBuilder", "ENI", "tag.ini");
                    MyResult emsg2 = _network.OutputTagToFile(tagpath);
                    if (!emsg2.Result)
                    {
                        Log.Write(Level.Error, emsg2.ErrorMessage);
                    }
                    // An optional redraw after generating the files, controlled by
                    // `_doubleClickOnEmptyAreaToRedraw`.
                    if (_doubleClickOnEmptyAreaToRedraw)
                    {
                        Redraw(false);
                    }
                }
            }
        }

        /// <summary>
        /// Handles clicks with any button. A click where nothing is hit selects the root item,
        /// which moves the selection off all shapes.
        /// </summary>
        private void DiagramControl_MouseClick(object sender, MouseEventArgs e)
        {
            DiagramItem item = GetFirstSelectableParentItem(diagramControl.CalcHitItem(e.Location));
            var hitInfos = diagramControl.CalcHitInfo(e.Location);
            List<DiagramItem> isExistPortList = new List<DiagramItem>();
            hitInfos.Where(x => x.MatchHitInfo<bool>(y =>
            {
                if ((y is UiComponent.DiagramShape_Port))
                {
                    isExistPortList.Add(y);
                    return true;
                }
                return false;
            })).ToList();
            if (isExistPortList.Any())
            {
                item = isExistPortList.FirstOrDefault();
            }
            if (item is null)
            {
                diagramControl.SelectItem(diagramControl.RootItem());
                return;
            }

            if (e.Button == MouseButtons.Right)
            {
                // Right-click on a module, slave, port or master selects it and, unless the tree
                // manager is missing or the pan tool is on, shows a popup. The popup's items come
                // from the project tree manager, built for a BuildingBlockNetwork made from
                // CurrentFocus and NetworkId.
                if (item is UiComponent.DiagramShape_Module || item is UiComponent.DiagramContainer_Node_Slave || item is UiComponent.DiagramShape_Port || item is UiComponent.DiagramContainer_Node_Master)
                {
                    diagramControl.SelectItem(item);

                    if (item is UiComponent.DiagramShape_Port)
                    {
                        // Ports are brought to the front so they are drawn above overlapping
                        // shapes.
                        diagramControl.BringItemsToFront(new[] { item });
                    }

                    //// Show popupMenu
                    if (_projectTreeManager is null)
                    {
                        return;
                    }

                    if (IsEnabledPanTool)
                    {
                        return;
                    }
                    BuildingBlockNetwork block = new BuildingBlockNetwork(CurrentFocus, NetworkId);
                    var a = _projectTreeManager.GetBarItemLinkCollection(barManager2, UiState, block);
                    // Links are cleared before Assign so no items from a previous popup remain.
                    popupMenu.ClearLinks();
                    popupMenu.ItemLinks.Assign(a);
                    popupMenu.ShowPopup(Cursor.Position);
                    return;
                }
                else if (item is UiComponent.DiagramConnector_NetworkConnector)
                {
                    diagramControl.SelectItem(item);
                    // Show popupMenu
                    if (_projectTreeManager is null)
                    {
                        return;
                    }

                    if (IsEnabledPanTool)
                    {
                        return;
                    }
                    DevExpress.XtraBars.BarItemLinkCollection a = new DevExpress.XtraBars.BarItemLinkCollection();

                    var removeConnector = CreateBarButtonItem(SolsaVel.Language.UserInterface.Popup_Delete, RemoveConnector_ItemClick);
                    a.Add(removeConnector, false);

                    popupMenu.ClearLinks();
                    popupMenu.ItemLinks.Assign(a);
                    popupMenu.ShowPopup(Cursor.Position);
                    return;
                }
                else if (item is DiagramShape_RE shapeRE)
                {
                    diagramControl.SelectItem(item);
                    // Show popupMenu
                    if (_projectTreeManager is null)
                    {
                        return;
                    }
                    DevExpress.XtraBars.BarItemLinkCollection a = new DevExpress.XtraBars.BarItemLinkCollection();

                    var removeBelowNodePortRe = CreateBarButtonItem(SolsaVel.Language.UserInterface.Popup_Delete, RemoveBelowNodePortRe_ItemClick);
                    a.Add(removeBelowNodePortRe, false);

                    popupMenu.ClearLinks();
                    popupMenu.ItemLinks.Assign(a);
                    popupMenu.ShowPopup(Cursor.Position);
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                // A left click selects the item and raises ports and network connectors above
                // overlapping shapes.
                diagramControl.SelectItem(item);

                if (item is UiComponent.DiagramShape_Port)
                {
                    diagramControl.BringItemsToFront(new[] { item });
                }
                else if (item is UiComponent.DiagramConnector_NetworkConnector connector)
                {
                    diagramControl.BringItemsToFront(new DiagramItem[] { connector });
                }
            }
        }

        /// <summary>
        /// Handles the connector's Delete item by reading the primary selection again. It passes
        /// the Id of the start port's ConnectTo target to RemoveAllAfterSlaves and does nothing
        /// when ConnectTo is null.
        /// </summary>
        private void RemoveConnector_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (!(diagramControl.PrimarySelection is null))
            {
                if (diagramControl.PrimarySelection is UiComponent.DiagramConnector_NetworkConnector networkConnector)
                {
                    var b = networkConnector.StartPort.ConnectTo;
                    if (b != null)
                    {
                        _network.RemoveAllAfterSlaves(b.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the RE shape's Delete item. It finds the slave whose Id equals the shape's
        /// NodeId, then that slave's port matching the shape's PortType, and removes everything
        /// after the node that port connects to.
        /// </summary>
        private void RemoveBelowNodePortRe_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (!(diagramControl.PrimarySelection is null))
            {
                var item = diagramControl.PrimarySelection;
                if (item is DiagramShape_RE shapeRE)
                {
                    var connectTo = _network.Slaves.FirstOrDefault(x => x.Id == shapeRE.NodeId).Ports.FirstOrDefault(y => y.Port == shapeRE.PortType).ConnectTo;
                    if (connectTo != null)
                    {
                        _network.RemoveAllAfterSlaves(connectTo.Node.Id);
                    }
                }
            }
        }
    }
}
