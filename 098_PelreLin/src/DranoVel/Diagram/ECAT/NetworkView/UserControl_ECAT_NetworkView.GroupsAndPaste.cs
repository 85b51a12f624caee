/*
 * Handles user actions on the EtherCAT network diagram: hot-connect group commands, paste, mouse
 * click and double-click dispatch, and the handlers behind popup menu items. Click handlers first
 * resolve the item under the cursor, preferring a port shape over its selectable parent, and then
 * branch on the item's type. A double-click on an empty spot in developer mode compiles the
 * network and writes the ENI and tag files. Menu handlers act on diagramControl's primary
 * selection and pass removals to Network. Network, UiState, diagramControl, popupMenu and
 * _projectTreeManager are shared across these members.
 */
namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
using PelreLin.DranoVel.UIFramework;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MoreLinq;
    using UiComponent;
    using PelreLin.DranoVel.Network.EtherCAT;
    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using DevExpress.XtraDiagram;
    using DevExpress.Diagram.Core.Native;
    using SolsaVel.Common.CustomUI;
    using SolsaVel.ProjectFile.V0008;
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Logger;
    using SolsaVel.Define.Project;
    using System.Windows.Forms;
    using SolsaVel.Define.Enum;
    using System.IO;
    using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms;
    using UiComponent.Struct;
    using PelreLin.DIAStudio.UIFramework;
    using EnviromentSetting = SolsaVel.Define.Project.EnvironmentSettingInfo;

    public sealed partial class UserControl_ECAT_NetworkView : Obledex.Diagram.Base.NetworkView.NetworkViewBase, SolsaVel.Common.Utility.ICaption
    {
        #region Implement Diagram Shape menu and action

        /// <summary>
        /// Finds the slave whose Id equals the header id and removes that slave's group by name. If
        /// no slave matches, or the slave has no group, nothing happens and no message is shown.
        /// </summary>
        public void RemoveGroup(Guid groupHeaderId)
        {
            // Because of the short-circuit &&, the question is asked only when
            // EnablePromptConfirmation is set. When it is off, the group is removed without
            // asking.
            if (EnviromentSetting.Instance.GeneralInfo.EnablePromptConfirmation && MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.AreYouSureToCancelHotConnectGroup, SolsaVel.Language.Common.Confirm, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.OK)
            {
                return;
            }

            var master = Network.Slaves.FirstOrDefault(x => x.Id == groupHeaderId);
            if (master is not null && master.Group is not null)
            {
                Network.RemoveGroup(master.Group.GroupName);
            }
        }

        /// <summary>
        /// The true argument is passed straight to TurnFixToNonFixMode. Only a failed result gives
        /// feedback, as an error box with the returned message.
        /// </summary>
        public void DetachGroup(Guid groupHeaderId)
        {
            var result = Network.TurnFixToNonFixMode(groupHeaderId, true);

            if (result.Result == false)
            {
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
        }

        public void AttachGroup(Guid groupHeaderId)
        {
            // The candidate reconnect ports are gathered before the dialog opens, so the form
            // receives a fixed list for this header id.
            IEnumerable<ConnectTo> availableJunctionPortList = Network.GetAvailableReconnectPortList(groupHeaderId);

            Forms.Form_AttachHotConnectGroup form = new(AttachGroup, availableJunctionPortList, groupHeaderId);
            // Modal: the caller is blocked until the attach form closes.
            form.ShowDialog();
        }
        #endregion


        public void OpenFocusTab(Guid nodeId, EditAreaInnerTab editAreaInnerTab)
        {
            // Only NodeId is set on this block, which is all UpdateFocus is given to locate the
            // node.
            BuildingBlock buildingBlock = new BuildingBlock()
            {
                NodeId = nodeId
            };
            // Focus moves to the node first, and the inner tab page is shown after that.
            UpdateFocus(buildingBlock, true);
            ShowEditAreaFocusPage(editAreaInnerTab);
        }

        public bool PasteForReal(Guid pasteOnDstNodeId, Port pasteOnDstPortType, bool forReal)
        {
            // Outside Edit state no paste is attempted and false is returned, whatever forReal is.
            if (UiState != SolsaVel.Common.Utility.UiState.Edit)
            {
                return false;
            }

            var result = Network.PasteCopyNode(pasteOnDstNodeId, pasteOnDstPortType, forReal);
            // The error box shows only when forReal is true, so a call with forReal false reports
            // through its return value alone. The non-short-circuit & gives the same boolean
            // result here.
            if (!result.Result & forReal)
            {
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }

            return result.Result;
        }

        void DiagramControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // The hit item is mapped to its first selectable parent. The raw hit infos are also
            // collected so a port under the cursor can take precedence.
            DiagramItem firstSelectableParentItem = GetFirstSelectableParentItem(this.diagramControl.CalcHitItem(e.Location));
            var diagramHitInfos = diagramControl.CalcHitInfo(e.Location);

            List<DiagramItem> isExistPortList = new();
            // The Where and ToList run only for the callback's side effect, which collects every
            // port shape among the hit infos into isExistPortList. The filtered list itself is
            // discarded.
            diagramHitInfos.Where(x => x.MatchHitInfo<bool>(y =>
            {
                if (y is DiagramShape_Port)
                {
                    isExistPortList.Add(y);
                    return true;
                }

                return false;
            })).ToList();

            if (isExistPortList.Any())
            {
                // When ports were hit, the first one collected replaces the parent item. Ports are
                // small shapes drawn on top of their node, so they win.
                firstSelectableParentItem = isExistPortList.FirstOrDefault();
            }

            if (firstSelectableParentItem is DiagramShape_RE reShape)
            {
                // Takes the first scope container and its first Area_RE whose ReId matches the
                // clicked shape, then scrolls to and selects that area's main node.
                var isNode = diagramControl.Items.OfType<DiagramContainer_Scope>().
                    FirstOrDefault().AreaList.
                    FirstOrDefault(x => x is Area_RE add && add.ReId == reShape.ReId).MainNode;

                if (isNode is not null)
                {
                    diagramControl.ScrollToPoint(isNode.Position, HorzAlignment.Center, VertAlignment.Center);
                    diagramControl.SelectItem(isNode);
                    return;
                }
            }
            else if (firstSelectableParentItem is DiagramContainer_Node_RE reNode)
            {
                // Looks in the node cache for the container with the same NodeId that is not
                // itself an RE node container. The view scrolls to x 0 at that node's Y, which
                // centres it vertically.
                var isRENode = _diagramContainerNodeCacheList.FirstOrDefault(x => x.NodeId == reNode.NodeId && x is not DiagramContainer_Node_RE);

                diagramControl.ScrollToPoint(new PointFloat(0, isRENode.Position.Y), HorzAlignment.Center, VertAlignment.Center);
                diagramControl.SelectItem(isRENode);
                return;
            }
            else if (firstSelectableParentItem is DiagramShape_Port port)
            {
                // A device is inserted only on a real port (not NONE), with the pan tool off, and
                // when the port is not connected to a junction sub-device.
                if (port.Port != Port.NONE &&
                       IsEnabledPanTool == false &&
                       port.IsConnectedJunctionSubDevice == false)
                {
                    diagramControl.SelectItem(firstSelectableParentItem);
                    // In ReadOnly state the port is still selected, but no device is inserted.
                    if (UiState == SolsaVel.Common.Utility.UiState.ReadOnly)
                    {
                        return;
                    }

                    InsertDevice();
                }
            }
            else if (firstSelectableParentItem is not null and not DiagramRoot and not DiagramConnector)
            {
                RaiseNotify_ShowFloatingEditArea();
                return;
            }
            else if (ProjectInfo.IsDeveloperMode)
            {
                if (Network is PelreLin.DranoVel.Network.EtherCAT.Network_LimitedMaster limitedNetwork)
                {
                    // A limited-master network returns a list of level and text pairs, and each
                    // pair is logged at its own level. Other networks return one error message.
                    if (!limitedNetwork.Compile(out IEnumerable<(Level level, string text)> ecatText))
                    {
                        ecatText
                            .ForEach(x => Log.Write(x.level, x.text));
                    }
                }
                else
                {
                    var resultObject = Network.Compile();
                    if (resultObject.Result == false)
                    {
                        Log.Error(resultObject.ErrorMessage);
                    }
                }

                // A compile failure is only logged, and the ENI output still runs after it. The
                // file goes to PROJECT_DATA_PATH/ENIBuilder/ENI/eni.xml.
                string eniPath = Path.Combine(ProjectInfo.PROJECT_DATA_PATH, "ENIBuilder", "ENI", "eni.xml");
                var resultOfOutputEni = Network.OutputEniToFile(eniPath);
                if (!resultOfOutputEni.Result)
                {
                    // An ENI output failure is logged at Info level, not as an error.
                    Log.Write(Level.Info, resultOfOutputEni.ErrorMessage);
                }
                else
                {
                    Log.Write(Level.Info, $"Created ENI in {eniPath}");
                }

                string tagPath = Path.Combine(ProjectInfo.PROJECT_DATA_PATH, "ENIBuilder", "ENI", "tag.ini");
                var resultOfOutputTag = Network.OutputTagToFile(tagPath);
                if (!resultOfOutputTag.Result)
                {
                    Log.Write(Level.Info, resultOfOutputTag.ErrorMessage);
                }

                // The redraw after output happens only when _doubleClickOnEmptyAreaToRedraw is
                // true.
                if (_doubleClickOnEmptyAreaToRedraw == true)
                {
                    Redraw(true);
                }
            }
        }

        void DiagramControl_MouseClick(object sender, MouseEventArgs e)
        {
            DiagramItem firstSelectableParentItem = GetFirstSelectableParentItem(diagramControl.CalcHitItem(e.Location));
            var diagramHitInfos = diagramControl.CalcHitInfo(e.Location);

            // Same port-preference resolution as the double-click handler, so both handlers act on
            // the same item for the same point.
            List<DiagramItem> isExistPortList = new();
            diagramHitInfos.Where(x => x.MatchHitInfo<bool>(y =>
            {
                if (y is DiagramShape_Port)
                {
                    isExistPortList.Add(y);
                    return true;
                }

                return false;
            })).ToList();

            if (isExistPortList.Any())
            {
                firstSelectableParentItem = isExistPortList.FirstOrDefault();
            }

            if (firstSelectableParentItem is null)
            {
                // A click that hits nothing selects the root item, which moves the selection off
                // any node.
                diagramControl.SelectItem(diagramControl.RootItem());
                return;
            }

            if (e.Button == MouseButtons.Right)
            {
                // Modules, slave and master node containers, and ports share the context menu that
                // the project tree manager builds from the current UiState and focus.
                if (firstSelectableParentItem is DiagramShape_Module ||
                    firstSelectableParentItem is DiagramContainer_Node_Slave ||
                    firstSelectableParentItem is DiagramShape_Port ||
                    firstSelectableParentItem is DiagramContainer_Node_Master)
                {
                    diagramControl.SelectItem(firstSelectableParentItem);

                    // The right-clicked port is raised so it draws above overlapping shapes.
                    if (firstSelectableParentItem is DiagramShape_Port) 
                    {
                        diagramControl.BringItemsToFront(new[] { firstSelectableParentItem });
                    }

                    if (_projectTreeManager is null)
                    {
                        return;
                    }
                    if (IsEnabledPanTool == true)
                    {
                        return;
                    }

                    BuildingBlockNetwork buildingBlockNetwork = new(CurrentFocus, NetworkId);

                    var links = this._projectTreeManager.GetBarItemLinkCollection(this.barManager2, UiState, buildingBlockNetwork);
                    // Old links are cleared before the new collection is assigned, so items from
                    // an earlier popup do not remain.
                    popupMenu.ClearLinks();
                    popupMenu.ItemLinks.Assign(links);
                    popupMenu.ShowPopup(Cursor.Position);
                    return;
                }
                else if (firstSelectableParentItem is DiagramConnector_NetworkConnector)
                {
                    diagramControl.SelectItem(firstSelectableParentItem);

                    if (_projectTreeManager is null)
                    {
                        return;
                    }
                    if (IsEnabledPanTool == true)
                    {
                        return;
                    }

                    BarItemLinkCollection links = new();
                    // The Delete item is created on every right-click but added only in Edit
                    // state. In other states the popup opens with no items.
                    BarButtonItem menuIten_Delete = CreateBarButtonItem(SolsaVel.Language.UserInterface.Popup_Delete, RemoveConnector_ItemClick);
                    if (UiState == SolsaVel.Common.Utility.UiState.Edit)
                    {
                        links.Add(menuIten_Delete);
                    }

                    popupMenu.ClearLinks();
                    popupMenu.ItemLinks.Assign(links);
                    popupMenu.ShowPopup(Cursor.Position);
                    return;
                }
                else if (firstSelectableParentItem is DiagramShape_RE)
                {
                    // Unlike the other right-click branches, this RE branch does not check the pan
                    // tool before showing its menu.
                    diagramControl.SelectItem(firstSelectableParentItem);

                    if (_projectTreeManager is null)
                    {
                        return;
                    }

                    BarItemLinkCollection links = new();
                    BarButtonItem menuIten_Delete = CreateBarButtonItem(SolsaVel.Language.UserInterface.Popup_Delete, RemoveBelowNodePortRe_ItemClick);
                    if (UiState == SolsaVel.Common.Utility.UiState.Edit)
                    {
                        links.Add(menuIten_Delete);
                    }

                    popupMenu.ClearLinks();
                    popupMenu.ItemLinks.Assign(links);
                    popupMenu.ShowPopup(Cursor.Position);
                    return;
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                // Left-click always selects the resolved item. Ports and network connectors are
                // then raised to the front.
                diagramControl.SelectItem(firstSelectableParentItem);

                if (firstSelectableParentItem is DiagramShape_Port)
                {
                    diagramControl.BringItemsToFront(new[] { firstSelectableParentItem });
                }

                if (firstSelectableParentItem is DiagramConnector_NetworkConnector)
                {
                    diagramControl.BringItemsToFront(new[] { firstSelectableParentItem });
                }
            }
        }

        // remove selected connector : primary selection
        private void RemoveConnector_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.diagramControl.PrimarySelection != null)
            {
                if (this.diagramControl.PrimarySelection is DiagramConnector_NetworkConnector networkConnector)
                {
                    if (networkConnector.StartPort.ConnectTo is NodeInfo_ECAT_Base nodeEcat)
                    {
                        PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms.IoMappingResetMessageBox.Instance.AskYesOrNo<MyResult>(() => Network.RemoveAllAfterSlaves(nodeEcat.Id), out MyResult result);
                    }
                }
            }
        }

        // remove selected below circled neighbor port re and node below re behind it no longer used node(s) : primary selection
        private void RemoveBelowNodePortRe_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.diagramControl.PrimarySelection != null)
            {
                var dshape = this.diagramControl.PrimarySelection;
                if (dshape is DiagramShape_RE bre)
                {
                    var connectToNode = Network.Slaves.FirstOrDefault(x => x.Id == bre.NodeId).Ports.FirstOrDefault(y => y.Port == bre.PortType).ConnectTo;
                    if (connectToNode is not null)
                    {
                        PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms.IoMappingResetMessageBox.Instance.AskYesOrNo<MyResult>(() => Network.RemoveAllAfterSlaves(connectToNode.Node.Id), out MyResult result);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new menu item on each call and attaches the handler to it. Each popup therefore
        /// gets fresh items rather than reusing earlier ones.
        /// </summary>
        private BarButtonItem CreateBarButtonItem(string caption, ItemClickEventHandler itemClickEventHandler)
        {
            BarButtonItem menuIten = new()
            {
                Caption = caption
            };
            menuIten.ItemClick += itemClickEventHandler;

            return menuIten;
        }
        private void BarButtonItemClearNode_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Only a Yes answer clears the network. The view then scrolls to point (0, -20), near
            // the top of the diagram.
            if (MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.ConfirmToRemoveEcatSlaves, SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                Network.Clear();
                diagramControl.ScrollToPoint(new PointFloat(0, -20), HorzAlignment.Center, VertAlignment.Center);
            }
        }

        private void BarButtonItemResetTopology_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The confirmation text comes from the language manager under the key
            // ECAT_SLAVE_ORDER_RULE.
            if (MyRestrictMessageBox.ShowDialog(UIFrameworkManager.LanguageManager.GetString("ECAT_SLAVE_ORDER_RULE"), SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                // Only a Network_ASFECAT network is reordered and redrawn. For other network types
                // a Yes answer has no effect.
                if (Network is Network_ASFECAT nasf)
                {
                            nasf.ReorderTopology();
                            Redraw(true);
                }
            }
        }
    }
}
