using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.ECAT.NetworkView.UiComponent;
using Obledex.Diagram.ECAT.NetworkView.UiComponent.Struct;
using Obledex.Diagram.Shared;
using Obledex.Diagram.Shared.Diagram;
using Obledex.Diagram.Shared.Forms.ActionDialog;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;

namespace Obledex.Diagram.ECAT.NetworkView
{
    // The init, selection, edit/communication click and redraw members that the other files of
    // this view call (the same members as the DranoVel EtherCAT view's .3 file).
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, ICaption
    {
        private void InitForm()
        {
            RegisterCustomShapes();

            diagramControl.OptionsBehavior.AllowEmptySelection = false;
            diagramControl.OptionsView.ShowRulers = false;
            diagramControl.OptionsView.ShowGrid = false;
            diagramControl.OptionsView.ShowPageBreaks = false;
            diagramControl.OptionsBehavior.SnapToGrid = false;
            diagramControl.OptionsBehavior.SnapToItems = false;
            diagramControl.OptionsView.CanvasSizeMode = CanvasSizeMode.Fill;
            diagramControl.OptionsBehavior.ActiveTool = GetDefaultActiveTool();
            ZoomActions.SetZoom(diagramControl, ZoomFactor100Percent);
            diagramControl.OptionsBehavior.ConnectorTool = _factoryConnectorTool;
            diagramControl.ToolTipController = toolTipController;
            diagramControl.ToolTipController.GetActiveObjectInfo += ToolTipController_GetActiveObjectInfo;

            _diagramPanZoomHelper.Setup();
        }

        private void DiagramControl_SelectionChanged(object sender, DiagramSelectionChangedEventArgs e)
        {
            void Method()
            {
                try
                {
                    if (_canSelectionChanged)
                    {
                        DiagramControl_SelectionChanged();
                        SetUiState(UiState, true);
                    }
                }
                finally
                {
                    OnDiagramControlSelectionChanged?.Invoke();
                }
            }

            if (Disposing || IsDisposed)
                return;
            if (_dispatcher is null)
                Method();
            else
                _dispatcher.Invoke((Delegate)new Action(Method)); // the Delegate overload: Mono's WindowsBase has no Invoke(Action)
        }

        private void DiagramControl_SelectionChanged()
        {
            var primarySelection = diagramControl.PrimarySelection;
            if (primarySelection is null)
            {
                UpdateFocus(null, true);
            }
            else
            {
                UpdateFocusByDiagramItem(primarySelection);
                if (!(primarySelection is DiagramRoot))
                    diagramControl.BringSelectionIntoView(BringIntoViewMode.ShiftLeftTop);
            }
        }

        private void UpdateFocusByDiagramItem(DiagramItem item)
        {
            if (item is DiagramContainer_Node node)
                UpdateFocus(new BuildingBlock { NodeId = node.NodeId, Protocol = ProtocolType.EtherCAT }, true);
            else if (item is DiagramShape_Port port)
                UpdateFocus(new BuildingBlock { NodeId = port.NodeId, Protocol = ProtocolType.EtherCAT, PortId = (int)port.Port }, true);
            else if (item is DiagramShape_RE re)
                UpdateFocus(new BuildingBlock { NodeId = re.NodeId, Protocol = ProtocolType.EtherCAT }, true);
            else if (item is DiagramShape_Module module)
            {
                if (module.ParentItem is DiagramContainer_Module container)
                    UpdateFocus(new BuildingBlock { NodeId = container.NodeId, ModuleId = container.ModuleId, Protocol = ProtocolType.EtherCAT }, true);
            }
            else
                UpdateFocus(null, true);
        }

        private void DiagramControl_CustomDrawItem(object sender, CustomDrawItemEventArgs e)
        {
            if (!e.Item.IsSelected)
                return;

            // A selected non-MII port is outlined in the MII colour, everything else in the
            // selection colour.
            if (e.Item is DiagramShape_Port port && port.IsMii == false)
                e.Appearance.BorderColor = AutoColorDefine.FromSkin.ECAT_MII_COLOR;
            else
                e.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;

            e.DefaultDraw(CustomDrawItemMode.Selection);
            e.Handled = true;
        }

        private void DiagramControl_CustomCursor(object sender, DiagramCustomCursorEventArgs e)
        {
            if (e.HitInfo.MatchHitInfo(x => x is DiagramShape_RE || x is DiagramContainer_Node_RE))
                e.Cursor = Cursors.Hand;
        }

        private void DiagramControl_AddingNewItem(object sender, DiagramAddingNewItemEventArgs e)
        {
            // Connectors are only created by the redraw, never by the user.
            if (e.Item is DiagramConnector)
                e.Cancel = true;
        }

        private void DiagramControl_CustomDrawBackground(object sender, CustomDrawBackgroundEventArgs e)
        {
            e.GraphicsCache.FillRectangle(new SolidBrush(AutoColorDefine.FromSkin.BACKCOLOR), e.TotalBounds);
        }

        private bool DeleteClickEvent()
        {
            // Deletes only when one of the child controls has focus.
            foreach (System.Windows.Forms.Control item in Controls)
            {
                if (item.Focused)
                    return Delete(true);
            }
            return true;
        }

        private bool CutClickEvent() => Cut(true);

        private bool CopyClickEvent() => Copy(true);

        private bool PasteClickEvent() => Paste(true);

        private bool UploadClickEvent() => Upload_Download_Scan_ClickEvent(CommunicationAction.Upload, false);

        private bool DownloadClickEvent() => Upload_Download_Scan_ClickEvent(CommunicationAction.Download, true);

        private bool ScanClickEvent() => Upload_Download_Scan_ClickEvent(CommunicationAction.Scan, false);

        private bool Upload_Download_Scan_ClickEvent(CommunicationAction action, bool alwaysReturnTrue)
        {
            if (UiState != UiState.Online)
                return false;

            var masterNode = _network.MasterNode;
            if (masterNode.IsMasterModuleExists == false)
            {
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.EcatUnknownMasterDevice, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return false;
            }

            // A network that fails to compile is never downloaded.
            if (action == CommunicationAction.Download)
            {
                var compileResult = _network.Compile();
                if (compileResult.Result == false)
                {
                    MyRestrictMessageBox.ShowDialog(compileResult.ErrorMessage, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return false;
                }
            }

            var dialogResult = RaiseNotify_OpenActionDialog(new ActionDialogEventArgs
            {
                NodeId = masterNode.Id,
                NetworkId = _network.Id,
                BarAction = action,
                ProtocolType = ProtocolType,
                TaskTab = ActionDialogTaskTab.Process,
            });
            return alwaysReturnTrue || dialogResult == DialogResult.OK;
        }

        /// <summary>
        /// Runs on the dispatcher thread when one exists, and synchronously otherwise.
        /// </summary>
        private void PartialRedraw()
        {
            if (_dispatcher is null)
                RealPartialRedraw();
            else
                _dispatcher.Invoke((Delegate)new Action(RealPartialRedraw));
        }

        /// <summary>
        /// Rebuilds the layout of the scope container; cached node containers are reused so each
        /// shape keeps its identity across redraws.
        /// </summary>
        private void RealPartialRedraw()
        {
            _reId = 0;
            var scopeContainer = GetScopeContainer();
            scopeContainer?.Clear();

            try
            {
                diagramControl.BeginUpdate();

                foreach (var item in diagramControl.Items.OfType<DiagramShape_NonFixedGroupArea>().ToList())
                    diagramControl.Items.Remove(item);

                // Master
                var area_master = new Area_Master(_network.MasterNode, scopeContainer);
                var shape_node = _diagramContainerNodeCacheList.FirstOrDefault(x => x.NodeId == _network.MasterNode.Id && x is DiagramContainer_Node_Master);
                if (shape_node is null)
                {
                    shape_node = new DiagramContainer_Node_Master(_network.MasterNode);
                    area_master.AddMainNode(shape_node);
                    _diagramContainerNodeCacheList.Add(shape_node);
                }
                else
                {
                    area_master.AddMainNode(shape_node);
                }
                shape_node.Alignment();
                scopeContainer.AddArea(area_master);

                var connectTo = _network.MasterNode.PortB.ConnectTo;
                if (connectTo is not null)
                {
                    var node_child = CreateEcatDiagramContainer(connectTo.Node as NodeInfo_ECAT_DeviceBase);
                    var group_node = new Group(scopeContainer, area_master);
                    area_master.AddGroup(group_node);
                    group_node.AddNode(node_child);
                    StackFuncAddNode(node_child, group_node);
                }

                // Non-fixed hot-connect groups, numbered from 1 in enumeration order.
                uint nonFixHCId = 1;
                foreach (var nonFixHCMaster in _network.NonFixedHotConnectMasters)
                {
                    var shape_header = _diagramContainerNodeCacheList.FirstOrDefault(x => x.NodeId == nonFixHCMaster.Id && x is DiagramContainer_Node_NonFixedHcHeader);
                    if (shape_header is null)
                    {
                        shape_header = new DiagramContainer_Node_NonFixedHcHeader(nonFixHCMaster, nonFixHCId);
                        _diagramContainerNodeCacheList.Add(shape_header);
                    }
                    else
                    {
                        ((DiagramContainer_Node_NonFixedHcHeader)shape_header).ChangeHcId(nonFixHCId);
                    }
                    var area_nonFixHC = new Area_NonFixedHC(nonFixHCMaster, nonFixHCId, scopeContainer);
                    area_nonFixHC.AddMainNode(shape_header);
                    scopeContainer.AddArea(area_nonFixHC);

                    var node_child = CreateEcatDiagramContainer(nonFixHCMaster);
                    var group_node = new Group(scopeContainer, area_nonFixHC);
                    group_node.AddNode(node_child);
                    area_nonFixHC.AddGroup(group_node);
                    StackFuncAddNode(node_child, group_node, false);
                    nonFixHCId++;
                }

                Alignment();

                // Connections depend on the final positions, so they follow Alignment.
                RedrawAllConnections(_network.MasterNode.IsDisableAllSlaves, !_network.MasterNode.IsMasterModuleExists);

                // One outline per non-fixed hot-connect area, joined by the RE areas that follow it.
                if (_network.NonFixedHotConnectMasters.Any())
                {
                    var lists = new List<List<int>>();
                    for (var i = 0; i < scopeContainer.AreaList.Count; i++)
                    {
                        if (scopeContainer.AreaList[i] is Area_NonFixedHC)
                            lists.Add(new List<int> { i });
                        else if (scopeContainer.AreaList[i] is Area_RE && lists.Any())
                            lists.Last().Add(i);
                    }
                    var body = new List<DiagramItem>();
                    uint nonFixGAId = 1;
                    foreach (var list in lists)
                    {
                        var groupArea = new DiagramShape_NonFixedGroupArea(nonFixGAId++);
                        groupArea.X = scopeContainer.AreaList[list.First()].AbsoluteX + scopeContainer.X;
                        groupArea.Y = scopeContainer.AreaList[list.First()].AbsoluteY + scopeContainer.Y;
                        var totalHeight = 0f;
                        var maxWidth = 0f;
                        for (var i = 0; i < list.Count; i++)
                        {
                            maxWidth = Math.Max(maxWidth, scopeContainer.AreaList[list[i]].Width);
                            totalHeight += scopeContainer.AreaList[list[i]].Height;
                            if (i != list.Count - 1)
                                totalHeight += DiagramParameters.CONTAINER_AREA_DISTANCE;
                        }
                        groupArea.Width += maxWidth;
                        groupArea.Height = totalHeight;
                        body.Add(groupArea);
                    }
                    diagramControl.Items.AddRange(body.ToArray());
                    diagramControl.SendItemsToBack(body.ToArray());
                }
            }
            finally
            {
                diagramControl.EndUpdate();
            }
        }

        private void RedrawAllConnections(bool isDisableAllSlaves, bool isUnknownMasterDevice)
        {
            foreach (var connector in diagramControl.Items.OfType<DiagramConnector_NetworkConnector>().ToList())
                diagramControl.Items.Remove(connector);
            foreach (var connector in diagramControl.Items.OfType<DiagramConnector_NetworkConnectorForNonFixedHeader>().ToList())
                diagramControl.Items.Remove(connector);

            // Disabled slaves dash the whole chain; an unknown master dashes only the master link.
            var firstNode = GetScopeContainer().AreaList.OfType<Area_Master>().FirstOrDefault()?.GetFirstNode();
            if (firstNode != null)
            {
                DrawMasterConnection(firstNode, isDisableAllSlaves || isUnknownMasterDevice);
                StackDrawSlaveConnection(firstNode, isDisableAllSlaves);
            }

            DrawNonFixedMasterConnection(isDisableAllSlaves);
            foreach (var area in GetScopeContainer().AreaList.OfType<Area_NonFixedHC>().ToList())
            {
                var first = area.GetFirstNode();
                if (first != null)
                    StackDrawSlaveConnection(first, isDisableAllSlaves);
            }
        }

        public event Action<ShowDeviceViewEventArgs, bool, EditAreaInnerTab> Notify_ShowDeviceView;

        /// <summary>
        /// Collects the ports that the node pressed on (through its port or its non-fixed
        /// hot-connect header) may be reconnected to: they are highlighted and put into the 2-D
        /// tree that the mouse move snaps the connector to.
        /// </summary>
        private void SetAvailablePortTreeAndList(DiagramItem startItem, Guid nodeId)
        {
            ClearAvailablePort();
            _chosenPortList.Clear();
            foreach (var connectTo in _network.GetAvailableReconnectPortList(nodeId))
            {
                var port = GetDiagramShapePortByNodeIdAndPortType(connectTo.Node.Id, connectTo.Port);
                if (port == null || port == startItem)
                    continue;
                _chosenPortList.Add(port);
                var position = port.DiagramPosition();
                _availablePinTree.Add(new[] { (float)position.X, (float)position.Y }, port);
            }
            ShowAvailablePort();
        }
    }
}
