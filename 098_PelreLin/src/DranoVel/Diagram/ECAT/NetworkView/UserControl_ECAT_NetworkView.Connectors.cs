/*
 * Draws the connector lines of the EtherCAT network view and builds its area, group and node
 * hierarchy. Three connector builders take the diagram positions of a start and an end shape, set
 * the line ends half a unit outside the shapes, add routing points and put the connector into
 * diagramControl.Items. StackFuncAddNode walks the device graph outward from one node container,
 * using CreateEcatDiagramContainer to get a cached or new slave container for each connected
 * device and placing it into an area, group or subgroup according to the port's role. Both methods
 * share _diagramContainerNodeCacheList, and StackFuncAddNode also increments the _reId counter.
 * The collection-change handlers either trigger a partial redraw or run the read logic on
 * _dispatcher.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Windows.Threading;
using DevExpress.Utils;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.NetworkView;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.Language;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent.Struct;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    /// <summary>
    /// Network图-ECAT展示区
    /// </summary>
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, ICaption
    {
        #region DiagramConnector

        /// <summary>
        /// Links a non-fixed header shape to a port with an orthogonal line: it runs right from the
        /// header's right edge, drops or rises at one header width left of the port, then enters
        /// the port's left edge. Example: header at (0,0) with width 4 and height 2, port at (10,6)
        /// with height 2, gives BeginPoint (4.5,1), EndPoint (9.5,7) and routing points (5.5,1) and
        /// (5.5,7).
        /// </summary>
        private void AddConnectorToCanvasForNonFixedHeader(
            DiagramShape_NonFixHcHeader startShape,
            DiagramShape_Port endPoint, Guid connectorId,
            bool isDashConnection)
        {
            // A missing shape adds no connector and raises no error.
            if (startShape == null || endPoint == null)
            {
                return;
            }

            // The header side has no PhysicsType, so only the port end is checked for MII here.
            if (endPoint.PhysicsType == PhysicsType.MII)
            {
                return;
            }

            var startShapePoint = startShape.DiagramPosition();
            var endPointPoint = endPoint.DiagramPosition();
            // The half-unit gap keeps each line end just outside the shape border.
            const float space = 0.5F;

            var connector = new DiagramConnector_NetworkConnectorForNonFixedHeader(connectorId, startShape, endPoint)
            {
                BeginPoint = new PointFloat((float)startShapePoint.X + startShape.Width + space, (float)startShapePoint.Y + (startShape.Height / 2)),
                EndPoint = new PointFloat((float)endPointPoint.X - space, (float)endPointPoint.Y + (endPoint.Height / 2))
            };

            // The vertical segment sits this many start-shape widths left of the end port; at 1 it
            // is exactly one width away.
            const float routingDistance = 1F;

            var routingPoints = new List<PointFloat>
            {
                new PointFloat((float)endPointPoint.X - space - (startShape.Width * routingDistance), (float)startShapePoint.Y + (startShape.Height / 2)),
                new PointFloat((float)endPointPoint.X - space - (startShape.Width * routingDistance), (float)endPointPoint.Y + (endPoint.Height / 2))
            };

            connector.Points = new PointCollection(routingPoints);
            connector.SetDashConnector(isDashConnection);

            // No check against existing connector ids is made here, so each call adds a new item.
            diagramControl.Items.Add(connector);
        }

        /// <summary>
        /// Uses the same geometry as the non-fixed header version, but the start is a port, and the
        /// line is skipped if either end is MII. Dashing is off unless requested.
        /// </summary>
        private void AddConnectorToCanvasForMaster(
            DiagramShape_Port startPort,
            DiagramShape_Port endPoint,
            Guid connectorId,
            bool isDashConnection = false)
        {
            if (startPort == null || endPoint == null)
            {
                return;
            }

            if (startPort.PhysicsType == PhysicsType.MII || endPoint.PhysicsType == PhysicsType.MII)
            {
                return;
            }

            var startShapePoint = startPort.DiagramPosition();
            var endPointPoint = endPoint.DiagramPosition();
            const float space = 0.5F;

            var connector = new DiagramConnector_NetworkConnector(connectorId, startPort, endPoint)
            {
                BeginPoint = new PointFloat((float)startShapePoint.X + startPort.Width + space, (float)startShapePoint.Y + (startPort.Height / 2)),
                EndPoint = new PointFloat((float)endPointPoint.X - space, (float)endPointPoint.Y + (endPoint.Height / 2))
            };

            const float routingDistance = 1F;

            var routingPoints = new List<PointFloat>
            {
                new PointFloat((float)endPointPoint.X - space - (startPort.Width * routingDistance), (float)startShapePoint.Y + (startPort.Height / 2)),
                new PointFloat((float)endPointPoint.X - space - (startPort.Width * routingDistance), (float)endPointPoint.Y + (endPoint.Height / 2))
            };

            connector.Points = new PointCollection(routingPoints);
            connector.SetDashConnector(isDashConnection);

            diagramControl.Items.Add(connector);
        }

        /// <summary>
        /// Chooses the line shape from the relative positions of the two ports. Same row gives a
        /// straight line, same column gives a loop out to the left, and any other offset gives a
        /// four-bend detour below. Only non-re-master MII start ports are handled.
        /// </summary>
        private void AddConnectorToCanvasForSlave(
            DiagramShape_Port startPort,
            DiagramShape_Port endPort,
            Guid connectorId,
            bool isDashConnection = false)
        {
            if (startPort.IsReMaster || !startPort.IsMii)
            {
                return;
            }

            var startShapeDiagramPosition = startPort.DiagramPosition();
            var endPointDiagramPosition = endPort.DiagramPosition();

            // If a connector with this id is already on the canvas, it is kept and nothing is
            // added, so repeated calls are harmless.
            var findIt = diagramControl.Items.OfType<DiagramConnector_NetworkConnector>().Any(x => x.Id == connectorId);
            if (findIt)
            {
                return;
            }
            
            //开始两者在同一水平线上
            DiagramConnector_NetworkConnector connector = null;
            const float space = 0.5F;
            // Same row: a straight line from the start's right edge to the end's left edge, with
            // no routing points.
            if (startShapeDiagramPosition.Y == endPointDiagramPosition.Y && startShapeDiagramPosition.X != endPointDiagramPosition.X)
            {
                connector = new DiagramConnector_NetworkConnector(connectorId, startPort, endPort)
                {
                    BeginPoint = new PointFloat((float)startShapeDiagramPosition.X + startPort.Width + space, (float)startShapeDiagramPosition.Y + (startPort.Height / 2)),
                    EndPoint = new PointFloat((float)endPointDiagramPosition.X - space, (float)endPointDiagramPosition.Y + (endPort.Height / 2))
                };
            }
            else if (startShapeDiagramPosition.X == endPointDiagramPosition.X && startShapeDiagramPosition.Y != endPointDiagramPosition.Y)
            {
                // Same column: both ends sit half a unit left of their ports. The routing points
                // lie one start width to the left, with no gap added. Example: ports at (10,0) and
                // (10,8) with width 4 and height 2 give ends (9.5,1) and (9.5,9) and bends (6,1)
                // and (6,9).
                connector = new DiagramConnector_NetworkConnector(connectorId, startPort, endPort)
                {
                    BeginPoint = new PointFloat((float)startShapeDiagramPosition.X - space, (float)startShapeDiagramPosition.Y + (startPort.Height / 2)),
                    EndPoint = new PointFloat((float)endPointDiagramPosition.X - space, (float)endPointDiagramPosition.Y + (endPort.Height / 2))
                };

                const float routingDistance = 1F;

                var routingPoints = new List<PointFloat>
                {
                    new PointFloat((float)startShapeDiagramPosition.X - (startPort.Width * routingDistance), (float)startShapeDiagramPosition.Y + (startPort.Height / 2)),
                    new PointFloat((float)startShapeDiagramPosition.X - (startPort.Width * routingDistance), (float)endPointDiagramPosition.Y + (endPort.Height / 2))
                };

                connector.Points = new PointCollection(routingPoints);
            }
            else if (startShapeDiagramPosition.X != endPointDiagramPosition.X && startShapeDiagramPosition.Y != endPointDiagramPosition.Y)
            {
                // Differing row and column: the ends are computed once because all four routing
                // points derive from them.
                var beginPointX = (float)startShapeDiagramPosition.X + startPort.Width + space;
                var beginPointY = (float)startShapeDiagramPosition.Y + (startPort.Height / 2);
                var endPointX = (float)endPointDiagramPosition.X - space;
                var endPointY = (float)endPointDiagramPosition.Y + (endPort.Height / 2);

                connector = new DiagramConnector_NetworkConnector(connectorId, startPort, endPort)
                {
                    BeginPoint = new PointFloat(beginPointX, beginPointY),
                    EndPoint = new PointFloat(endPointX, endPointY)
                };

                // The path goes right by subWidth, moves by 2.5 end-port heights from the begin
                // row, crosses to subWidth left of the end, then goes to the end row. Example:
                // begin (4.5,1), end (19.5,11), width 4, end height 2 give bends (8.5,1), (8.5,6),
                // (15.5,6) and (15.5,11).
                const float hDistance = 1F;
                const float maxVOffset = 2.5F;

                var subWidth = startPort.Width * hDistance;
                var subHeight = endPort.Height * maxVOffset;

                var routingPoints = new List<PointFloat>
                {
                    new PointFloat(beginPointX + subWidth, beginPointY),
                    new PointFloat(beginPointX + subWidth, beginPointY + subHeight),
                    new PointFloat(endPointX - subWidth, beginPointY + subHeight),
                    new PointFloat(endPointX - subWidth, endPointY)
                };

                connector.Points = new PointCollection(routingPoints);
            }

            // Reached when both ports have exactly the same position, because none of the three
            // branches matches.
            if (connector == null)
            {
                return;
            }

            connector.SetDashConnector(isDashConnection);

            diagramControl.Items.Add(connector);
        }

        #endregion

        /// <summary>
        /// Walks the device chain depth first with an explicit stack instead of recursion. Each
        /// entry pairs a node container with the group its children should join by default. Port
        /// number 0 is skipped; it is the same port whose colour is set on a connected sub-device's
        /// container.
        /// </summary>
        private void StackFuncAddNode(
            DiagramContainer_Node nodeContainer,
            Group headerGroup,
            bool isForMainArea = true)
        {
            var stack = new Stack<(DiagramContainer_Node diagramContainerNode, Group parentGroup)>();
            stack.Push((nodeContainer, headerGroup));
            while (stack.Any())
            {
                var (node, group) = stack.Pop();
                foreach (var port in node.PortList)
                {
                    if (port.Port == 0)
                    {
                        continue;
                    }

                    // A ConnectTo that is not an EtherCAT device base gives null, so
                    // CreateEcatDiagramContainer returns null and the port is skipped.
                    var connectNode = port.ConnectTo as NodeInfo_ECAT_DeviceBase;
                    var connectNodeContainer = CreateEcatDiagramContainer(connectNode);
                    if (connectNodeContainer == null) continue;
                    // Marks both ends of a sub-device link with the junction colour. The connected
                    // container must have a port numbered 0, or First throws.
                    if (connectNode is NodeInfo_ECAT_SubDevice)
                    {
                        port.Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_JUNCTION_COLOR;
                        connectNodeContainer.PortList.First(x => x.Port == 0).Appearance.BackColor = AutoColorDefine.FromSkin.ECAT_JUNCTION_COLOR;
                    }

                    var scopeContainer = GetScopeContainer();
                    // A re-master port opens a new area with a freshly incremented _reId. The
                    // slave records that id against the port, and the connected device starts a
                    // new group inside that area. It is pushed with that group, so its descendants
                    // land there.
                    if (port.IsReMaster)
                    {
                        var newArea = new Area_RE
                        (
                            node.NodeInfo,
                            port.Port,
                            ++_reId,
                            scopeContainer,
                            isForMainArea
                        );

                        scopeContainer.AddArea(newArea);
                        (node as DiagramContainer_Node_Slave).AddRe(_reId, port);
                        node.Alignment();
                        // An RE container for this node and port number may already be cached from
                        // an earlier build. It is reused with the new id instead of being created
                        // twice.
                        var tempDiagramContainerNode = _diagramContainerNodeCacheList.FirstOrDefault(x =>
                        {
                            if (x.NodeId == node.NodeInfo.Id)
                            {
                                var re = x as DiagramContainer_Node_RE;
                                return re?.Port.Port == port.Port;
                            }

                            return false;
                        });
                        if (tempDiagramContainerNode == null)
                        {
                            newArea.AddMainNode(new DiagramContainer_Node_RE(node.NodeInfo, port.PortEtherCAT, _reId));
                            _diagramContainerNodeCacheList.Add(newArea.MainNode);
                        }
                        else
                        {
                            (tempDiagramContainerNode as DiagramContainer_Node_RE).ChangeReId(_reId);
                            newArea.AddMainNode(tempDiagramContainerNode);
                        }

                        // The connected container's CustomDefinedParentItem is pointed at this
                        // group; the other branches do not set it.
                        var newGroup = new Group
                        (
                            scopeContainer,
                            newArea
                        );
                        newGroup.AddNode(connectNodeContainer);
                        newArea.AddGroup(newGroup);
                        connectNodeContainer.CustomDefinedParentItem = newGroup;
                        stack.Push((connectNodeContainer, newGroup));
                    }
                    else if (port.IsGroupMaster)
                    {
                        // A group-master port makes a sibling of the current group: a subgroup of
                        // its parent group, or a top-level group of its area. If the parent is
                        // neither, the connected node is neither added nor pushed, so its subtree
                        // is not visited.
                        if (group.ParentItem is Group parentGroup)
                        {
                            var newGroup = new Group
                            (
                                scopeContainer,
                                parentGroup
                            );
                            newGroup.AddNode(connectNodeContainer);
                            parentGroup.AddSubGroup(newGroup);
                            stack.Push((connectNodeContainer, newGroup));
                        }
                        else if (group.ParentItem is Area area)
                        {
                            var newGroup = new Group
                            (
                                scopeContainer,
                                area
                            );
                            newGroup.AddNode(connectNodeContainer);
                            area.AddGroup(newGroup);
                            stack.Push((connectNodeContainer, newGroup));
                        }
                    }
                    else if (port.IsSubGroupMaster)
                    {
                        // A sub-group-master port nests the new group inside the current one.
                        var newGroup = new Group
                        (
                            scopeContainer,
                            group
                        );
                        newGroup.AddNode(connectNodeContainer);
                        group.AddSubGroup(newGroup);
                        stack.Push((connectNodeContainer, newGroup));
                    }
                    else
                    {
                        // An ordinary port keeps the connected device in the current group and
                        // continues the walk from it.
                        group.AddNode(connectNodeContainer);
                        stack.Push((connectNodeContainer, group));
                    }
                }
            }
        }

        /// <summary>
        /// Keeps one slave container per device id in the cache. The slot-module event is
        /// subscribed only when the container is first created, so each device's handler is
        /// attached once. A cached container just has Alignment run again. A null device gives
        /// null.
        /// </summary>
        private DiagramContainer_Node CreateEcatDiagramContainer(NodeInfo_ECAT_DeviceBase deviceBase)
        {
            if (deviceBase == null)
            {
                return null;
            }

            // The type filter is needed because the cache also holds RE containers that share the
            // same NodeId.
            var findList = _diagramContainerNodeCacheList.FirstOrDefault(x => x.NodeId == deviceBase.Id && x is DiagramContainer_Node_Slave);
            if (findList == null)
            {
                var node = new DiagramContainer_Node_Slave(deviceBase);
                _diagramContainerNodeCacheList.Add(node);

                if (deviceBase.HasSlotsInfo)
                {
                    deviceBase.Slots.SlotHasModuleList.CollectionChanged += RtuSlotHasModuleList_CollectionChanged;
                }

                return node;
            }

            findList.Alignment();
            return findList;
        }

        #region Offline

        /// <summary>
        /// Any add, remove or replace in a device's slot module list redraws part of the view.
        /// </summary>
        private void RtuSlotHasModuleList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PartialRedraw();
        }

        #endregion

        #region EtherCAT从站集合变化事件
        /// <summary>
        /// With a dispatcher present, the read runs synchronously through Invoke, and the caller
        /// blocks until it finishes. Without one, it runs on the raising thread.
        /// </summary>
        private void EcatSlavesNode_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_dispatcher != null)
            {
                _dispatcher.Invoke(() =>
                {
                    EcatSlavesNode_CollectionChanged_Read(e);
                });

                return;
            }

            EcatSlavesNode_CollectionChanged_Read(e);
        }
        #endregion
    }
}
