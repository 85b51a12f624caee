/*
 * Handles the network diagram's toolbar commands and the mouse gestures for dragging a link from a
 * slave's port to another port. In online mode, mouse down on an MII port or non-fixed HC header
 * replaces the k-d tree of candidate ports and passes the pressed item to
 * SetAvailablePortTreeAndList. Mouse move then does one of two things: before a virtual connector
 * is drawn, it highlights a hovered port and switches to the connector tool; while one is drawn,
 * it snaps _magneticConnector to the nearest candidate. Mouse up calls
 * ReconnectNodeToAvailablePort with false, and with true only if that first call returns true. It
 * then resets the cursor, tool and highlights. Bar buttons ask for Yes/No confirmation before
 * changing the network, and SetDynamicBarItems shows the hardware-configuration button only for a
 * qualifying master node.
 */
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using KdTree;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.EtherCAT;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.Shared;
using Message = SolsaVel.Language.Message;
using Point = System.Windows.Point;
using EtherCATPort = SolsaVel.ProjectFile.V0008.Port;

namespace Obledex.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase
    {
        /// <summary>
        /// Builds a caption-only button with its click handler already attached, so the caller only
        /// has to add it to a bar.
        /// </summary>
        private BarButtonItem CreateBarButtonItem(string caption, ItemClickEventHandler itemClickEventHandler)
        {
            var result = new BarButtonItem { Caption = caption };
            result.ItemClick += itemClickEventHandler;
            return result;
        }

        /// <summary>
        /// Nothing changes unless the user answers Yes. After the network is cleared, the view
        /// scrolls so that document point (0, -20) sits at the top-left, leaving a small margin
        /// above the origin.
        /// </summary>
        private void BarButtonItemClearNode_ItemClick(object sender, ItemClickEventArgs e)
        {
            DialogResult dr = MyRestrictMessageBox.ShowDialog(Message.ConfirmToRemoveEcatSlaves,
                Common.Confirm,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);
            if (dr != DialogResult.Yes)
            {
                return;
            }
            _network.Clear();
            diagramControl.ScrollToPoint(new PointFloat(0, -20), HorzAlignment.Near, VertAlignment.Top);
        }

        /// <summary>
        /// Removes every tag through the network only after Yes is chosen; any other answer,
        /// including closing the dialog, leaves the tags unchanged.
        /// </summary>
        private void BarButtonItemClearAllTag_ItemClick(object sender, ItemClickEventArgs e)
        {
            DialogResult dr = MyRestrictMessageBox.ShowDialog(Message.ClearAllSymbol,
                Common.Confirm,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);
            if (dr != DialogResult.Yes) return;
            _network.ClearAllTag();
        }

        /// <summary>
        /// Validate runs and any splash form is closed before the confirmation dialog is shown, so
        /// the question appears with no splash form open.
        /// </summary>
        private void BarButtonItem_Tag_ItemClick(object sender, ItemClickEventArgs e)
        {
            Validate();
            MySplashScreenManager.CloseForm();

            DialogResult dr = MyRestrictMessageBox.ShowDialog(Message.AutoFillSymbol,
                Common.Confirm,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);
            if (dr != DialogResult.Yes)
            {
                return;
            }

            _network.AutoFillSymbol();
        }

        /// <summary>
        /// Acts on whichever node CurrentFocus points to, with no confirmation dialog, unlike the
        /// other bar commands here.
        /// </summary>
        private void BarButtonItemRemove_ItemClick(object sender, ItemClickEventArgs e)
        {
            _network.RemoveSlave(CurrentFocus.NodeId, true);
        }

        /// <summary>
        /// Returns the item itself if it is selectable. Otherwise it climbs ParentItem and stops at
        /// the first selectable ancestor. If no ancestor is selectable, it returns the topmost
        /// ancestor reached, and null only when the item has no parent.
        /// </summary>
        private DiagramItem GetFirstSelectableParentItem(DiagramItem item)
        {
            DiagramItem result = null;

            if (item == null)
            {
                return null;
            }

            if (item.CanSelect && item.CanSelect)
            {
                return item;
            }

            while (item.ParentItem != null)
            {
                result = item.ParentItem;

                item = item.ParentItem;

                if (item.CanSelect && item.CanSelect)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Collects every selectable item under the cursor, then picks the one whose centre is
        /// closest to the mouse in document coordinates. It returns null when nothing selectable is
        /// hit.
        /// </summary>
        private DiagramItem GetFirstSelectablePort(MouseEventArgs e)
        {
            DiagramHitInfo[] hitInfo = diagramControl.CalcHitInfo(e.Location);
            List<DiagramItem> canSelectItemList = new List<DiagramItem>();

            // The Where result is only enumerated by ToList for its side effect: the predicate
            // fills canSelectItemList as the hit infos are matched.
            hitInfo.Where(x =>
                x.MatchHitInfo(y =>
                    {
                        if (y.CanSelect)
                        {
                            if (y.CanSelect)
                            {
                                canSelectItemList.Add(y);
                                return true;
                            }
                        }

                        return false;
                    }
                )).ToList();

            //當游標位置有很多Port時(屏蔽過後，真正能選到的只有一個，因此判斷最近的那一個)
            Point sourcePoint = GetMousePoint(new System.Drawing.Point(e.Location.X, e.Location.Y));

            // Example: an item at (0,0) sized 20×10 has centre (10,5); with the mouse at (13,9),
            // its distance is 5, and the shortest distance wins.
            return canSelectItemList.OrderBy(x =>
            {
                return (GetTargetPoint(x) - sourcePoint).Length;
            }).FirstOrDefault();
        }

        /// <summary>
        /// Converts a client-area pixel position to diagram document coordinates, the space used by
        /// item positions and the k-d tree.
        /// </summary>
        private Point GetMousePoint(System.Drawing.Point clientPoint)
        {
            PointFloat pt = diagramControl.PointToDocument(new PointFloat() { X = clientPoint.X, Y = clientPoint.Y });
            return new Point(pt.X, pt.Y);
        }

        /// <summary>
        /// Centre of the item in document coordinates: its diagram position plus half its width and
        /// height.
        /// </summary>
        private Point GetTargetPoint(DiagramItem item)
        {
            return new Point(item.DiagramPosition().X + item.Width / 2, item.DiagramPosition().Y + item.Height / 2);
        }

        /// <summary>
        /// The tool to fall back to when no connection gesture is active: pan when panning is
        /// enabled, otherwise the pointer.
        /// </summary>
        private DiagramTool GetDefaultActiveTool()
        {
            if (IsEnabledPanTool)
            {
                return diagramControl.OptionsBehavior.PanTool;
            }
            else
            {
                return diagramControl.OptionsBehavior.PointerTool;
            }
        }

        /// <summary>
        /// Prepares a drag-to-connect gesture. _canSelectionChanged is set before the guard
        /// clauses, so it is set even when the control is offline or panning.
        /// </summary>
        private void DiagramControl_MouseDown(object sender, MouseEventArgs e)
        {
            _canSelectionChanged = true;

            if (UiState != UiState.Online)
            {
                return;
            }

            if (IsEnabledPanTool)
            {
                return;
            }


            DiagramItem hitItem = diagramControl.CalcHitItem(e.Location);
            DiagramHitInfo[] hitInfo = diagramControl.CalcHitInfo(e.Location);
            var canSelectPortItemList = new List<DiagramItem>();

            // Only port shapes and non-fixed HC headers count here. The first one matched replaces
            // the plain hit item, so a port under another shape still starts the gesture.
            hitInfo.Where(x =>
                x.MatchHitInfo(y =>
                    {
                        if (y is UiComponent.DiagramShape_Port || y is UiComponent.DiagramShape_NonFixHcHeader)
                        {
                            canSelectPortItemList.Add(y);
                            return true;
                        }

                        return false;
                    }
                )).ToList();

            //當游標位置有很多Port時(屏蔽過後，真正能選到的只有一個)
            if (canSelectPortItemList.Any())
            {
                hitItem = canSelectPortItemList.FirstOrDefault();
            }


            // A new, empty two-dimensional float tree is made on every press. If the press hits no
            // qualifying item, the tree stays empty and mouse move finds no snap target.
            _availablePinTree = new KdTree.KdTree<float, UiComponent.DiagramShape_Port>(2, new KdTree.Math.FloatMath());

            // Master-node ports, non-MII ports and junction sub-device ports leave the tree empty;
            // only the remaining ports and non-fixed headers seed the candidates.
            if (hitItem is UiComponent.DiagramShape_Port port)
            {
                // 如果hit到的port是Master node的，則不進行特殊處理
                if (port.ParentItem is UiComponent.DiagramContainer_Node_Master)
                {
                    return;
                }

                // 如果不是MII port或是子Junction上邊天線的，則不處理
                if (!port.IsMii
                    || port.IsJunctionSubDevice
                   )
                {
                    return;
                }

                SetAvailablePortTreeAndList(port, port.NodeId);
            }
            else if (hitItem is UiComponent.DiagramShape_NonFixHcHeader nonFixHeader)
            {
                SetAvailablePortTreeAndList(nonFixHeader, nonFixHeader.NodeId);
            }
        }

        /// <summary>
        /// Finds the cached container for the node, skipping non-fixed HC header containers that
        /// share the same NodeId. It then returns that container's first port shape with the
        /// requested port type, or null if either lookup fails.
        /// </summary>
        private UiComponent.DiagramShape_Port GetDiagramShapePortByNodeIdAndPortType(Guid nodeId, EtherCATPort portType)
        {
            var container = _diagramContainerNodeCacheList.FirstOrDefault(x => x.NodeId == nodeId && !(x is UiComponent.DiagramContainer_Node_NonFixedHcHeader));

            if (container == null)
            {
                return null;
            }

            return container.Items.OfType<UiComponent.DiagramShape_Port>().FirstOrDefault(x => x.Port == portType);
        }

        /// <summary>
        /// Finishes a connection drag. Offline or with no start item it returns at once, without
        /// touching the cursor or tool. Past that point, the finally block always resets the state.
        /// </summary>
        private void DiagramControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (UiState != UiState.Online)
            {
                return;
            }

            if (_currentFocusStartItem == null)
            {
                return;
            }

            try
            {
                // The start node comes from either a port shape or a non-fixed header; any other
                // start item ends the handler, and the finally block still resets the state.
                Guid startNodeId = Guid.Empty;

                UiComponent.DiagramShape_Port shapePort = _currentFocusStartItem as UiComponent.DiagramShape_Port;

                if (shapePort != null)
                {
                    startNodeId = shapePort.NodeId;
                }
                else
                {
                    UiComponent.DiagramShape_NonFixHcHeader shapeNonFixHeader = _currentFocusStartItem as UiComponent.DiagramShape_NonFixHcHeader;

                    if (shapeNonFixHeader != null)
                    {
                        startNodeId = shapeNonFixHeader.NodeId;
                    }
                    else
                    {
                        return;
                    }
                }

                //除非是連到同一個 port 不然都是先在Network層級判斷是否可以移動到目標位置
                //根據回傳值決定commit還release

                if (_magneticConnector != null
                    && diagramControl.Items.OfType<DiagramConnector>().Any(x => x == _magneticConnector)
                   )
                {
                    UiComponent.DiagramShape_Port endPort = _magneticConnector.EndItem as UiComponent.DiagramShape_Port;

                    if (endPort != null)
                    {
                        // The first call passes false and blocks on .Result for its boolean. The
                        // same call with true is made only when that answer is true.
                        bool result = _network.ReconnectNodeToAvailablePort(startNodeId, endPort.NodeId, endPort.Port, false).Result;

                        //如果根據rule是成立的則commit
                        if (result)
                        {
                            //假設是slave to slave，根據目標是否要做小轉大的操作;假設是sub device to slave，做大轉小;假設是slave to sub device，不做事;
                            _network.ReconnectNodeToAvailablePort(startNodeId, endPort.NodeId, endPort.Port, true);
                        }
                    }

                    //刪掉連接線
                    diagramControl.Items.Remove(_magneticConnector);
                }
            }
            finally
            {
                // Resets cursor, drawing flag, start item, active tool and candidate highlights,
                // so the next press starts clean whether or not a link was made.
                this.Cursor = Cursors.Default;
                virtualConnectorDrawStarted = false;
                _currentFocusStartItem = null;
                diagramControl.OptionsBehavior.ActiveTool = GetDefaultActiveTool();
                ClearAvailablePort();
            }
        }

        /// <summary>
        /// Drives hover feedback and magnetic snapping, and does nothing unless the control is
        /// online.
        /// </summary>
        private void DiagramControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (UiState != UiState.Online)
            {
                return;
            }

            // Remembers the hovered shape and sets the colour to restore to transparent, so the
            // next move clears the highlight. Port borders are coloured by IsMii; headers always
            // use the selected colour.
            void ChangeHoverPortSelectable(DiagramShape canSelectHoverItem)
            {
                this._tmpHoverItem = canSelectHoverItem;
                this.tmpHoverPortDefaultColor = AutoColorDefine.FromSkin.TRANSPARENT;

                var port = canSelectHoverItem as UiComponent.DiagramShape_Port;

                if (port != null)
                {
                    _tmpHoverItem.Appearance.BorderColor = port.IsMii ? AutoColorDefine.FromSkin.DIAGRAM_SELECTED : AutoColorDefine.FromSkin.ECAT_MII_COLOR;

                    return;
                }

                if (canSelectHoverItem is UiComponent.DiagramShape_NonFixHcHeader header)
                {
                    _tmpHoverItem.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
                }
            }

            if (IsEnabledPanTool)
            {
                return;
            }
            // Hover highlighting only runs with no button pressed; once drawing has started, the
            // else branch handles snapping instead.
            if (!virtualConnectorDrawStarted)
            {
                if (e.Button != MouseButtons.None)
                {
                    return;
                }

                DiagramHitInfo[] hitInfo = diagramControl.CalcHitInfo(e.Location);
                List<DiagramItem> canSelectItemList = new List<DiagramItem>();

                hitInfo.Where(x =>
                    x.MatchHitInfo(y =>
                        {
                            if ((y is UiComponent.DiagramShape_Port) || (y is UiComponent.DiagramShape_NonFixHcHeader))
                            {
                                canSelectItemList.Add(y);
                                return true;
                            }

                            return false;
                        }
                    )).ToList();

                #region Clear previous hover item

                // The previous hover highlight is cleared before any new one is set, so at most
                // one hovered shape is coloured.
                if (_tmpHoverItem != null)
                {
                    _tmpHoverItem.Appearance.BorderColor = tmpHoverPortDefaultColor;
                    _tmpHoverItem = null;
                }

                #endregion

                DiagramItem canSelectHoverItem = canSelectItemList.FirstOrDefault();



                if (canSelectHoverItem != null)
                {
                    if (virtualConnectorDrawStarted == false || !(diagramControl.OptionsBehavior.ActiveTool is ConnectorTool))
                    {
                        // 如果hit正在Master node上的ethercat port(所有port)，則不處理連接  
                        if (canSelectHoverItem is UiComponent.DiagramShape_Port && canSelectHoverItem.ParentItem is UiComponent.DiagramContainer_Node_Master)
                        {
                            diagramControl.OptionsBehavior.ActiveTool = diagramControl.OptionsBehavior.PointerTool;
                        }
                        // 若item是該node的MII port，則可進行連接
                        else if (canSelectHoverItem is UiComponent.DiagramShape_Port port
                            && port.IsJunctionSubDevice == false
                            && port.IsMii)
                        {
                            diagramControl.OptionsBehavior.ActiveTool = diagramControl.OptionsBehavior.ConnectorTool;

                            //注意這邊不用使用 TreeBuildingRule.CheckAvailablePort 的判斷，Network層級中的TryConnect就會去做處理
                            ChangeHoverPortSelectable(port);
                        }
                        // 若canSelectHoverItem是Non-fix HCHeader，則可進行連接
                        else if (canSelectHoverItem is UiComponent.DiagramShape_NonFixHcHeader nonFixHcHeaderPort)
                        {
                            diagramControl.OptionsBehavior.ActiveTool = diagramControl.OptionsBehavior.ConnectorTool;
                            ChangeHoverPortSelectable(nonFixHcHeaderPort);
                        }
                        // 如果hit到的item是不可接其他slave的port，則不進行連接
                        else
                        {
                            diagramControl.OptionsBehavior.ActiveTool = GetDefaultActiveTool();
                        }
                    }
                }
                else
                {
                    diagramControl.OptionsBehavior.ActiveTool = GetDefaultActiveTool();
                }
            }
            else
            {
                /*
                 * 如果沒有connector期間，會是default的游標，
                 * 有connector之後但沒吸附，會是No的游標，
                 * 有吸附是default的游標。
                 */
                Cursor targetCursor = Cursors.Default;

                #region 
                // Snap radius in document units. Example: mouse at (100,100) and nearest port at
                // (150,140) gives a distance of about 64, so it snaps; a port at (200,100) gives
                // 100, so it does not.
                int nearestDistance = 80;
                bool hasPortFixedInLine = false;
                Point fixedNodePoint = new Point(0, 0);
                DiagramItem fixedTargetPort = null;

                PointFloat pointFloat = diagramControl.PointToDocument(new PointFloat() { X = e.X, Y = e.Y });
                Point sourcePoint = new Point(pointFloat.X, pointFloat.Y);
                // Asks the tree for the single nearest candidate. Distance is then measured to the
                // port's diagram position, not its centre.
                var kdTreeNode = _availablePinTree.GetNearestNeighbours(new[] { pointFloat.X, pointFloat.Y }, 1);

                //當滑鼠座標在樹中可以找到最近的port時，進行後續之座標預測

                if ((kdTreeNode != null) && (kdTreeNode.Any()))
                {
                    var targetPort = kdTreeNode[0].Value;

                    Point toPoint = targetPort.DiagramPosition();
                    double obledex = (toPoint - sourcePoint).Length;
                    if (obledex < nearestDistance)
                    {
                        fixedNodePoint = toPoint;
                        fixedTargetPort = targetPort;
                        hasPortFixedInLine = true;
                    }
                }

                if (hasPortFixedInLine)
                {
                    // The connector runs from the mouse to the snapped port, and EndItem is set so
                    // mouse up can read the target's node and port type.
                    _magneticConnector.BeginPoint = new PointFloat((float)sourcePoint.X, (float)sourcePoint.Y);
                    _magneticConnector.EndPoint = new PointFloat((float)fixedNodePoint.X, (float)fixedNodePoint.Y);
                    _magneticConnector.EndItem = fixedTargetPort;

                    targetCursor = Cursors.Default;

                    // The connector is added only once, so repeated moves within range do not
                    // create duplicates.
                    if (diagramControl.Items.Any(x => x == _magneticConnector) == false)
                    {
                        diagramControl.Items.Add(_magneticConnector);
                    }
                }
                else
                {
                    // Out of range, the connector is removed and the No cursor shows that
                    // releasing here connects nothing.
                    diagramControl.Items.Remove(_magneticConnector);

                    targetCursor = Cursors.No;
                }

                #endregion

                this.Cursor = targetCursor;
            }
        }

        /// <summary>
        /// Resets the border of every chosen port to transparent; the list itself is kept.
        /// </summary>
        private void ClearAvailablePort()
        {
            foreach (var item in _chosenPortList)
            {
                item.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            }
        }

        /// <summary>
        /// Every chosen port takes the colour chosen by the first port's IsMii, so the whole set is
        /// shown in one colour.
        /// </summary>
        private void ShowAvailablePort()
        {
            #region Change Color of AvailablePort

            // Hit到的Port是什麼port type，就使用那種顏色
            bool isMii = false;

            if (_chosenPortList.Any())
            {
                isMii = _chosenPortList.FirstOrDefault().IsMii;
            }

            foreach (UiComponent.DiagramShape_Port port in _chosenPortList)
            {
                port.Appearance.BorderColor = isMii ? AutoColorDefine.FromSkin.DIAGRAM_SELECTED : AutoColorDefine.FromSkin.ECAT_MII_COLOR;
            }

            // 將可進行連接的ports獨立出來
            diagramControl.BringItemsToFront(_chosenPortList);

            #endregion

        }

        /// <summary>
        /// Walks up ParentItem recursively and returns the first item of type T, including the item
        /// itself, or null when the chain ends.
        /// </summary>
        private T GetContainer<T>(DiagramItem item) where T : class
        {
            if (item == null)
            {
                return null;
            }

            if (item is T)
            {
                return item as T;
            }

            return GetContainer<T>(item.ParentItem);
        }

        /// <summary>
        /// Does nothing if the bar has no links. Otherwise it adds the hardware-configuration
        /// button once, hides it, and makes it visible again only when every check below passes.
        /// </summary>
        public override void SetDynamicBarItems()
        {
            #region 條件：檢查bar項目是否有

            if (bar1.ItemLinks.Any() == false)
            {
                return;
            }

            #endregion

            // only appear in master
            if (_barButtonItem == null)
            {
                _barButtonItem = new BarButtonItem
                {
                    Caption = UserInterface.HWCONFIG,
                    ImageOptions = { Image = Properties.Resources.window_16x16 },
                    PaintStyle = BarItemPaintStyle.CaptionGlyph

                };
                _barButtonItem.ItemClick += BarButtonItem_ItemClick;
                bar1.ItemLinks.Add(_barButtonItem);
            }

            _barButtonItem.Visibility = BarItemVisibility.Never;

            // The focused node must be an ECAT master with a hardware configuration, and it must
            // not be turned off by _uiParameters. A null _uiParameters does not hide the button.
            NodeInfo_ECAT_Master masterNode = _network.Nodes.FirstOrDefault(x => x.Id == CurrentFocus.NodeId) as NodeInfo_ECAT_Master;

            if (masterNode == null)
            {
                return;
            }

            if (masterNode.ReferenceModule.HasHardwareConfiguration == false)
            {
                return;
            }

            if (_uiParameters != null && _uiParameters.ShowHardwareConfigurationLink == false)
            {
                return;
            }

            _barButtonItem.Visibility = BarItemVisibility.Always;
            // The button is visible but clickable only while online.
            _barButtonItem.Enabled = UiState == UiState.Online;
        }

        #region event

        /// <summary>
        /// Asks for the device view of the focused node, rack, module and slot, opened on the
        /// basic-setting tab.
        /// </summary>
        private void BarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            Notify_ShowDeviceView?.Invoke(new ShowDeviceViewEventArgs(CurrentFocus.NodeId, CurrentFocus.RackId,CurrentFocus.ModuleId,CurrentFocus.SlotIndex), false, EditAreaInnerTab.BasicSetting);
        }

        #endregion
    }
}
