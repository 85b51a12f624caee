/*
 * Keeps the EtherCAT network diagram and the shared focus in step, handles the diagram's drawing,
 * cursor and item-adding events, runs the edit and communication toolbar actions, and rebuilds the
 * diagram layout. Selection runs both ways. UpdateFocusByBuildingBlock picks a diagram item for a
 * given building block. A diagram selection change goes through the dispatcher, when one is set,
 * and is mapped to a focus object passed to base.UpdateFocus. PartialRedraw marshals to
 * RealPartialRedraw, which rebuilds the scope container's areas and then redraws every connector
 * and group outline. Node containers are kept in _diagramContainerNodeCacheList between redraws
 * and reused, so a redraw doesn't replace them.
 */
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.Shared.Diagram;
using SolsaVel.Common.Communication;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using DevExpress.Utils;
using SolsaVel.DescriptionFile.Structure;
using PelreLin.DranoVel.Network.EtherCAT;

using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Registrator;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;
using Enum = SolsaVel.Define.Enum;
using System.Runtime.InteropServices;
using SolsaVel.Network.Structure;
using SolsaVel.Language;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView: NetworkViewBase, ICaption
    {
        #region Function for Init
        /// <summary>
        /// Selects the diagram item for a building block: the matching module shape if possible,
        /// else its node container, else the diagram root. A null focus leaves the selection
        /// unchanged.
        /// </summary>
        private void UpdateFocusByBuildingBlock(SolsaVel.ProjectFile.V0008.BuildingBlock focus)
        {
            if (focus == null) return;

            // Only the cached containers are searched, so a node not yet drawn by
            // RealPartialRedraw falls through to selecting the root.
            var find = _diagramContainerNodeCacheList.FirstOrDefault(x => x.NodeId == focus.NodeId);
            if (find is null)
                DiagramExtensionsCore.SelectItem(diagramControl, DiagramExtensionsCore.RootItem(diagramControl), ModifySelectionMode.ReplaceSelection);
            else
            {
                // Guid.Empty marks a building block that targets the whole node, so module lookup
                // is only tried for real module ids on slave containers.
                if (focus.ModuleId != Guid.Empty && find is DiagramContainer_Node_Slave slaveNode)
                {
                    var module = slaveNode.GetRtuModuleByModuleId(focus.ModuleId);
                    if (module is not null)
                    {
                        diagramControl.SelectItem(module);
                        return;
                    }
                }
                // Reached when no module id was given, the container is not a slave, or the module
                // was not found; in all three cases the node container itself is selected.
                diagramControl.SelectItem(find);
            }
        }
        /// <summary>
        /// Registers the custom shapes, then applies the fixed diagram options, tool, 100% zoom and
        /// tooltip wiring through SafeInvoke, and only then sets up the pan/zoom helper.
        /// </summary>
        private void InitForm()
        {
            RegisterCustomShapes();
            
            diagramControl.SafeInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                // With empty selection disallowed the diagram keeps an item selected, which is why
                // the selection handler treats a DiagramRoot primary selection as a normal case.
                diagramControl.OptionsBehavior.AllowEmptySelection = false;
                diagramControl.OptionsBehavior.SelectionMode = DevExpress.Diagram.Core.SelectionMode.Extended;
                diagramControl.OptionsConnector.LineJumpPlacement = LineJumpPlacement.HorizontalLines;
                
                diagramControl.OptionsView.ShowRulers = false;
                diagramControl.OptionsView.ShowGrid = false;
                diagramControl.OptionsView.ShowPageBreaks = false;

                diagramControl.OptionsBehavior.SnapToGrid = false;
                diagramControl.OptionsBehavior.SnapToItems = false;

                diagramControl.OptionsView.CanvasSizeMode = CanvasSizeMode.Fill;
                diagramControl.OptionsBehavior.ScrollMode = DiagramScrollMode.Content;
                diagramControl.OptionsView.Landscape = false;

                diagramControl.OptionsBehavior.ActiveTool = this.GetDefaultActiveTool();
                ZoomActions.SetZoom(diagramControl, ZoomFactor100Percent);

                diagramControl.OptionsBehavior.ConnectorTool = _factoryConnectorTool;
                diagramControl.OptionsProtection.AllowCollapseContainers = true;
                diagramControl.CanvasScrollMode = ScrollUIMode.Default;
                diagramControl.OptionsBehavior.UseTabNavigation = DefaultBoolean.False;

                diagramControl.ToolTipController = toolTipController;
                // This is an event subscription, so each call of InitForm adds one more handler to
                // the same tooltip controller.
                diagramControl.ToolTipController.GetActiveObjectInfo += this.ToolTipController_GetActiveObjectInfo;
            }));

            _diagramPanZoomHelper.Setup();
        }
        /// <summary>
        /// Selection event entry point; the real work is wrapped in a local function so it can run
        /// directly or through the dispatcher.
        /// </summary>
        private void DiagramControl_SelectionChanged(object sender, DiagramSelectionChangedEventArgs e)
        {
            void Method()
            {
                try
                {
                    // When _canSelectionChanged is false the focus update and UI state refresh are
                    // skipped, yet the finally block still raises
                    // OnDiagramControlSelectionChanged.
                    if (_canSelectionChanged)
                    {
                        DiagramControl_SelectionChanged();
                        this.SetUiState(UiState, true);
                    }
                }
                finally
                {
                    // Being in finally, listeners are notified even if the focus update throws.
                    OnDiagramControlSelectionChanged?.Invoke();
                }
            }

            // A control that is disposing or disposed ignores the event entirely, including the
            // notification.
            if (this.Disposing || this.IsDisposed)
                return;
            else if (_dispatcher is null)
                Method();
            else
                _dispatcher.Invoke(new Action(Method));
        }
        /// <summary>
        /// Turns the primary selection into focus: no selection clears the focus, anything else is
        /// mapped by UpdateFocusByDiagramItem.
        /// </summary>
        private void DiagramControl_SelectionChanged()
        {
            var primarySelection = diagramControl.PrimarySelection;
            if (primarySelection is null)
            {
                base.UpdateFocus(null, true);
            }
            else
            {
                UpdateFocusByDiagramItem(primarySelection);
                // The root covers the whole canvas, so scrolling it into view is skipped; any
                // other item is shifted toward the top-left of the view.
                if (!(primarySelection is DiagramRoot))
                    diagramControl.BringSelectionIntoView(BringIntoViewMode.ShiftLeftTop);
            }
        }
        /// <summary>
        /// Builds the focus object from the selected item's type. Node containers and RE shapes
        /// give the node only, ports add the port number, module shapes give node plus module, and
        /// any other item clears the focus.
        /// </summary>
        private void UpdateFocusByDiagramItem(DiagramItem item)
        {
            if (item is DiagramContainer_Node node)
                base.UpdateFocus(new()
                {
                    NodeId = node.NodeId,
                    Protocol = SolsaVel.Define.Enum.ProtocolType.EtherCAT
                }, true);
            else if (item is DiagramShape_Port port)
                base.UpdateFocus(new()
                {
                    NodeId = port.NodeId,
                    Protocol = SolsaVel.Define.Enum.ProtocolType.EtherCAT,
                    PortId = (int)port.Port
                }, true);
            else if (item is DiagramShape_RE re)
                base.UpdateFocus(new()
                {
                    NodeId = re.NodeId,
                    Protocol = SolsaVel.Define.Enum.ProtocolType.EtherCAT
                }, true);
            else if (item is DiagramShape_Module module)
            {
                // A module shape whose parent is not a DiagramContainer_Module makes no
                // UpdateFocus call, so the previous focus stays in place.
                if (module.ParentItem is DiagramContainer_Module movement)
                    base.UpdateFocus(new()
                    {
                        NodeId = movement.NodeId,
                        ModuleId = movement.ModuleId,
                        Protocol = SolsaVel.Define.Enum.ProtocolType.EtherCAT
                    }, true);
            }
            else
                base.UpdateFocus(null, true);
        }
        #endregion

        #region DiagramControl Events
        /// <summary>
        /// Custom-draws only selected items: the border colour is chosen, then the default
        /// selection drawing is run and the event is marked handled so the control doesn't draw it
        /// again.
        /// </summary>
        private void DiagramControl_CustomDrawItem(object sender, CustomDrawItemEventArgs e)
        {
            if (!e.Item.IsSelected)
                return;

            if (e.Item is DiagramShape_Port port)
            {
                // For ports the border colour depends on IsMii: false gives ECAT_MII_COLOR, true
                // gives the normal DIAGRAM_SELECTED colour.
                if (port.IsMii == false)
                {
                    e.Appearance.BorderColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.ECAT_MII_COLOR;
                }
                else
                {
                    e.Appearance.BorderColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
                }
            }
            else
            {
                e.Appearance.BorderColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
            }

            e.DefaultDraw(CustomDrawItemMode.Selection);
            e.Handled = true;
        }
        private void DiagramControl_CustomCursor(object sender, DiagramCustomCursorEventArgs e)
        {
            // A hand cursor over RE shapes and RE node containers shows they can be clicked; other
            // items keep the default cursor.
            if (e.HitInfo.MatchHitInfo(x => x is DiagramShape_RE || x is DiagramContainer_Node_RE))
                e.Cursor = Cursors.Hand;
        }
        private void DiagramControl_AddingNewItem(object sender, DiagramAddingNewItemEventArgs e)
        {
            // Connectors added from the UI are refused, so connector items come only from the
            // redraw code.
            if (e.Item is DiagramConnector)
                e.Cancel = true;

            // This is a separate if, not else-if, so it is checked even after a connector has been
            // cancelled.
            if(e.Item is DiagramShape_NonFixedGroupArea area)
            {
                // The send-backward is queued with BeginInvoke so it runs after the control has
                // finished adding the area, which then sits behind the node shapes.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                {
                    diagramControl.SendItemsBackward(new[] { e.Item });
                }));
            }
        }
        #endregion
     
        #region Events
        /// <summary>
        /// Deletes only when one of this control's child controls has keyboard focus and returns
        /// Delete's result. With no focused child nothing is deleted and true is returned.
        /// </summary>
        private bool DeleteClickEvent()
        {
            foreach (var item in this.Controls)
            {
                if (((Control)item).Focused == false)
                    continue;
                else
                    return this.Delete(true);
            }
            return true;
        }
        private bool CutClickEvent()
        {
            return this.Cut(true);
        }
        private bool CopyClickEvent()
        {
            return this.Copy(true);
        }
        private bool PasteClickEvent()
        {
            return this.Paste(true);
        }

        /// <summary>
        /// Upload reports success only when the action dialog closes with OK.
        /// </summary>
        private bool UploadClickEvent()
        {
            return Upload_Download_Scan_ClickEvent(Enum.CommunicationAction.Upload, checkIsSimulator: true, alwaysReturnTrue: false);
        }
        /// <summary>
        /// Download reports true whenever the dialog was opened, whatever the user chose in it.
        /// </summary>
        private bool DownloadClickEvent()
        {
            return Upload_Download_Scan_ClickEvent(Enum.CommunicationAction.Download, checkIsSimulator: true, alwaysReturnTrue: true);
        }
        /// <summary>
        /// Scan uses the default alwaysReturnTrue of false, so like Upload it needs DialogResult.OK
        /// to return true.
        /// </summary>
        private bool ScanClickEvent()
        {
            return Upload_Download_Scan_ClickEvent(Enum.CommunicationAction.Scan, checkIsSimulator: true);
        }
        /// <summary>
        /// Shared path for the communication actions. It returns false unless the UI state is
        /// Running and a master module exists. Download also needs a successful compile first. Only
        /// then is the action dialog opened for the master node.
        /// </summary>
        private bool Upload_Download_Scan_ClickEvent(Enum.CommunicationAction action, bool checkIsSimulator, bool alwaysReturnTrue = false)
        {
            if (this.UiState != SolsaVel.Common.Utility.UiState.Running)
                return false;

            var masterNode = this.Network.MasterNode;
            // Without a master device an error box is shown and execution drops to the final
            // return false.
            if (this.Network.MasterNode.IsMasterModuleExists == false) // 找不到Master設備
                MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.EcatUnknownMasterDevice, SolsaVel.Language.Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            else
            {
                if (action == Enum.CommunicationAction.Download)
                {
                    // Download compiles the network before the dialog opens; on failure the
                    // compiler's message is shown and no dialog appears.
                    var compileResult = this.Network.Compile();
                    if (compileResult.Result == false)
                    {
                        MyRestrictMessageBox.ShowDialog(compileResult.ErrorMessage,
                                               SolsaVel.Language.Common.Error,
                                               MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return false;
                    }
                }
                var dialogResult = this.RaiseNotify_OpenActionDialog(new()
                {
                    NodeId = masterNode.Id,
                    NetworkId = this.Network.Id,
                    BarAction = action,
                    ProtocolType = this.ProtocolType,
                    TaskTab = Enum.ActionDialogTaskTab.Process,
                });
                // Example: Upload with Cancel gives false || false = false; Download with Cancel
                // gives true || false = true.
                return alwaysReturnTrue || dialogResult == DialogResult.OK;
            }
            return false;
        }
        #endregion

        private void DiagramControl_CustomDrawBackground(object sender, CustomDrawBackgroundEventArgs e)
        {
            // Paints the full canvas with the skin background colour so the diagram follows the
            // current theme.
            e.GraphicsCache.FillRectangle(new SolidBrush(SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.BACKCOLOR), e.TotalBounds);
        }

        #region Function for Redraw
        /// <summary>
        /// Runs the redraw on the dispatcher thread when a dispatcher is set, waiting for it to
        /// finish, and directly otherwise.
        /// </summary>
        private void PartialRedraw()
        {
            if (_dispatcher is null)
            {
                RealPartialRedraw();
            }
            else
            {
                _dispatcher.Invoke(new Action(RealPartialRedraw));
            }
        }
        /// <summary>
        /// Rebuilds the layout model and visuals. It does the master area and its chain, then one
        /// area per non-fixed hot connect master, then alignment, connectors and group outlines,
        /// all inside one BeginUpdate/EndUpdate pair.
        /// </summary>
        private void RealPartialRedraw()
        {
            // _reId starts again from 0 on every redraw.
            _reId = 0;
            var scopeContainer = GetScopeContainer();
            scopeContainer?.Clear();

            try
            {
                // Batches every item change so the control repaints once; EndUpdate sits in
                // finally so an exception can't leave the diagram locked.
                diagramControl.BeginUpdate();
                
                _viewModel.Update();

                // 先移除已經存在的DiagramShape_NonFixedGroupArea
                foreach (var item in diagramControl.Items.OfType<DiagramShape_NonFixedGroupArea>().ToList())
                {
                    diagramControl.Items.Remove(item);
                }

                // Draw Master
                {
                    var area_master = new UiComponent.Struct.Area_Master(this.Network.MasterNode, scopeContainer);
                    // Reusing the cached master container keeps the same diagram item across
                    // redraws; a new one is created and cached only the first time.
                    var shape_node = _diagramContainerNodeCacheList.FirstOrDefault(x => x.NodeId == this.Network.MasterNode.Id && x is DiagramContainer_Node_Master);
                    if (shape_node is null)
                    {
                        // 容器不存在，先創造出來
                        shape_node = new DiagramContainer_Node_Master((NodeInfo_ECAT_Master)this.Network.MasterNode);
                        area_master.AddMainNode(shape_node);
                        _diagramContainerNodeCacheList.Add(area_master.MainNode);
                    }
                    else
                    {
                        area_master.AddMainNode(shape_node);
                    }
                    shape_node.Alignment();
                    scopeContainer.AddArea(area_master);

                    // The slave chain is built from whatever is attached to the master's PortB;
                    // with nothing attached only the master area is drawn.
                    var connectTo = this.Network.MasterNode.PortB.ConnectTo;
                    if (connectTo is not null)
                    {
                        var node_child = CreateEcatDiagramContainer(connectTo.Node as NodeInfo_ECAT_DeviceBase);
                        var group_node = new UiComponent.Struct.Group(scopeContainer, area_master);
                        area_master.AddGroup(group_node);
                        group_node.AddNode(node_child);
                        StackFuncAddNode(node_child, group_node);
                    }
                }
                // Hot connect ids are 1-based and follow the current order of
                // NonFixedHotConnectMasters.
                UInt32 nonFixHCId = 1;
                // Draw Slave
                foreach (var nonFixHCMaster in this.Network.NonFixedHotConnectMasters)
                {
                    var shape_nonFixHCHeader = _diagramContainerNodeCacheList.FirstOrDefault(x => x.NodeId == nonFixHCMaster.Id && x is DiagramContainer_Node_NonFixedHcHeader);
                    if (shape_nonFixHCHeader is null)
                    {
                        // 容器不存在，先創造出來
                        shape_nonFixHCHeader = new DiagramContainer_Node_NonFixedHcHeader(nonFixHCMaster, nonFixHCId);
                        _diagramContainerNodeCacheList.Add(shape_nonFixHCHeader);
                    }
                    else
                    {
                        (shape_nonFixHCHeader as DiagramContainer_Node_NonFixedHcHeader)
                            .ChangeHcId(nonFixHCId);
                    }
                    var area_nonFixHC = new UiComponent.Struct.Area_NonFixedHC(nonFixHCMaster, nonFixHCId, scopeContainer);
                    area_nonFixHC.AddMainNode(shape_nonFixHCHeader);
                    scopeContainer.AddArea(area_nonFixHC);

                    var node_child = CreateEcatDiagramContainer(nonFixHCMaster);
                    var group_node = new UiComponent.Struct.Group(scopeContainer, area_nonFixHC);
                    group_node.AddNode(node_child);
                    area_nonFixHC.AddGroup(group_node);
                    // Unlike the master chain, StackFuncAddNode is called here with false as its
                    // third argument.
                    StackFuncAddNode(node_child, group_node, false);
                    nonFixHCId++;
                }

                // 自動對齊座標
                this.Alignment();

                // Connectors are drawn after Alignment so they attach to the final positions.
                // Dashed lines are chosen from the disable-all-slaves flag and whether a master
                // module exists.
                RedrawAllConnections(this.Network.MasterNode.IsDisableAllSlaves, !this.Network.MasterNode.IsMasterModuleExists);

                #region 將NonFixedGroupArea的外框顯示出來
                // Groups each non-fixed hot connect area with the RE areas after it, so one
                // outline can be drawn around them.
                if (this.Network.NonFixedHotConnectMasters.Any())
                {
                    var lists = new List<List<int>>();
                    for (var i = 0; i < scopeContainer.AreaList.Count; i++)
                    {
                        if (scopeContainer.AreaList[i] is UiComponent.Struct.Area_NonFixedHC)
                        {
                            // Example: AreaList [Master, NonFixedHC, RE, RE, NonFixedHC, RE] gives
                            // lists [[1,2,3],[4,5]]. RE areas before the first NonFixedHC are
                            // ignored, and areas of other types are skipped without ending the
                            // current run.
                            lists.Add(new List<int> { i });
                        }
                        else if (scopeContainer.AreaList[i] is UiComponent.Struct.Area_RE && lists.Any())
                        {
                            lists.Last().Add(i);
                        }
                    }
                    var body = new List<DiagramItem>();
                    UInt32 nonFixGAId = 1;

                    foreach (var list in lists)
                    {
                        var groupArea = new DiagramShape_NonFixedGroupArea(nonFixGAId++);
                        // Area coordinates are relative to the scope container, so its offset is
                        // added to place the outline on the canvas.
                        groupArea.X = scopeContainer.AreaList[list.First()].AbsoluteX + scopeContainer.X;
                        groupArea.Y = scopeContainer.AreaList[list.First()].AbsoluteY + scopeContainer.Y;
                        var totalHeight = 0f;
                        var maxWidth = 0f;
                        // Height is the sum of the area heights plus one CONTAINER_AREA_DISTANCE
                        // between each pair. Example: heights 100 and 80 give 180 plus one
                        // distance.
                        for (var i = 0; i < list.Count; i++)
                        {
                            maxWidth = Math.Max(maxWidth, scopeContainer.AreaList[list[i]].Width);
                            totalHeight += scopeContainer.AreaList[list[i]].Height;
                            if (i != list.Count - 1)
                                totalHeight += DiagramParameters.CONTAINER_AREA_DISTANCE;
                        }
                        // The widest area's width is added to whatever width the new shape starts
                        // with, while the height is set outright.
                        groupArea.Width += maxWidth;
                        groupArea.Height = totalHeight;
                        body.Add(groupArea);
                    }
                    diagramControl.Items.AddRange(body.ToArray());
                    // Sent to the back so the outlines are drawn behind the node shapes they
                    // surround.
                    diagramControl.SendItemsToBack(body.ToArray());
                }

                #endregion
            }
            finally
            {
                diagramControl.EndUpdate();
            }
        }
        /// <summary>
        /// Removes both kinds of network connector, then redraws the master chain from the master
        /// area's first node and the hot connect master connections.
        /// </summary>
        private void RedrawAllConnections(bool isDisableAllSlaves, bool isUnkownMasterDevice)
        {
            foreach (var connector in diagramControl.Items.OfType<DiagramConnector_NetworkConnector>().ToList())
            {
                diagramControl.Items.Remove(connector);
            }
            foreach (var connector in diagramControl.Items.OfType<DiagramConnector_NetworkConnectorForNonFixedHeader>().ToList())
            {
                diagramControl.Items.Remove(connector);
            }

            DrawConnection(GetScopeContainer()
                .AreaList
                .OfType<UiComponent.Struct.Area_Master>()
                .FirstOrDefault()
                .GetFirstNode(), isDisableAllSlaves, isUnkownMasterDevice);
            DrawNonFixedMasterConnection(isDisableAllSlaves);
        }
        /// <summary>
        /// Picks the dash style. With all slaves disabled every line is dashed. With an unknown
        /// master device only the master link is dashed. Otherwise all lines are solid. A null
        /// first node draws nothing.
        /// </summary>
        private void DrawConnection(DiagramContainer_Node firstDiagarmNode, bool isDisableAllSlaves, bool isUnkownMasterDevice)
        {
            if (firstDiagarmNode != null)
            {
                if (isDisableAllSlaves == true)
                {
                    DrawMasterConnection(firstDiagarmNode, isDashConnection: true);
                    StackDrawSlaveConnection(firstDiagarmNode, isDashConnection: true);
                }
                else if (isUnkownMasterDevice)
                {
                    DrawMasterConnection(firstDiagarmNode, isDashConnection: true);
                    StackDrawSlaveConnection(firstDiagarmNode, isDashConnection: false);
                }
                else
                {
                    DrawMasterConnection(firstDiagarmNode, isDashConnection: false);
                    StackDrawSlaveConnection(firstDiagarmNode, isDashConnection: false);
                }
            }
        }
        #endregion
    }
}
