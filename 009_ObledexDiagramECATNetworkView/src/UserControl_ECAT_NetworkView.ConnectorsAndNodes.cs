/*
 * Draws the EtherCAT network diagram: it builds routed connectors between port shapes and walks
 * the device links from a starting node to place slave containers into groups and areas.
 * StackFuncAddNode pops a node from an explicit stack, follows each non-internal port to its
 * connected device, gets that device's container from CreateEcatDiagramContainer, and pushes the
 * child together with the group it was placed in. Containers are shared through
 * _diagramContainerNodeCacheList, so the walk and later redraws reuse one container per device.
 * Devices with slot info subscribe their module list, so adding or removing modules triggers
 * PartialRedraw.
 */
using DevExpress.XtraDiagram;
using System;
using System.Windows;
using System.Linq;
using SolsaVel.Network.EtherCAT;
using Obledex.Diagram.ECAT.NetworkView.UiComponent;
using System.Collections.Generic;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.Shared;
using Obledex.Diagram.ECAT.NetworkView.UiComponent.Struct;
using DevExpress.Utils;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Common.Interface;
using System.Collections.Specialized;
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;

#pragma warning disable CS0657 // Not a valid attribute location for this declaration

namespace Obledex.Diagram.ECAT.NetworkView
{
	public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, IRaiseEventReadOnlyChange, IRaiseEventDisconnect, IRaiseEventBulidTree, ICaption
	{
        #region ### Diagram Create Connector ###
        /// <summary>
        /// Starts just outside the start port's right edge and ends just outside the end port's
        /// left edge, both at mid-height, with two bends one start-port width left of the end.
        /// Example: start at (0,0) sized 20x10 and end at (100,50) give begin (20.5,5), bends
        /// (79.5,5) and (79.5,55), and end (99.5,55).
        /// </summary>
        private void AddConnectorToCanvasForMaster(DiagramShape_Port startPort, DiagramShape_Port endPoint, Guid connectorId, bool isDashConnection = false)
        {
            // A missing port on either side draws nothing.
            if (startPort == null || endPoint == null)
            {
                return;
            }

            // A link that touches an MII port on either side gets no connector from this method.
            if (startPort.PhysicsType == PhysicsType.MII ||
                endPoint.PhysicsType == PhysicsType.MII)
            {
                return;
            }

            var startPosition = startPort.DiagramPosition();
            var endPosition = endPoint.DiagramPosition();

            // A half-unit gap keeps the line ends off the port borders.
            var delta = 0.5f;

            var diagramConnector_NetworkConnector = new DiagramConnector_NetworkConnector(connectorId, startPort, endPoint)
            {
                BeginPoint = new PointFloat((float)startPosition.X + (float)startPort.Width + delta,
                    (float)startPosition.Y + (float)startPort.Height / 2),
                EndPoint = new PointFloat((float)endPosition.X - delta,
                    (float)endPosition.Y + (float)endPoint.Height / 2)
            };

            var magnification = 1f;
            var newPoint = new List<PointFloat>() {
                new PointFloat((float)endPosition.X - delta - (float)startPort.Width * magnification,
                (float)startPosition.Y + (float)startPort.Height / 2),
                new PointFloat((float)endPosition.X - delta - (float)startPort.Width * magnification,
                (float)endPosition.Y + (float)endPoint.Height / 2),
            };

            // The two bend points replace whatever route the connector would otherwise take,
            // giving a horizontal, vertical, horizontal path.
            diagramConnector_NetworkConnector.Points = new PointCollection(newPoint);

            diagramConnector_NetworkConnector.SetDashConnector(isDashConnection);

            // Unlike the slave version, this does not check for an existing connector with the
            // same id.
            diagramControl.Items.Add(diagramConnector_NetworkConnector);
        }

		/// <summary>
		/// Chooses the route from how the two ports line up: same row, same column, or neither.
		/// </summary>
		private void AddConnectorToCanvasForSlave(DiagramShape_Port startPort, DiagramShape_Port endPort, Guid connectorId, bool isDashConnection = false)
		{
			// Only MII ports that are not RE masters get a connector here.
			if(startPort.IsReMaster||(!startPort.IsMii))
			{
				return;
			}

			var startPosition = startPort.DiagramPosition();
			var endPosition = endPort.DiagramPosition();

			// Skips ids already on the canvas, so repeated calls do not stack duplicate
			// connectors.
			if (diagramControl.Items.OfType<DiagramConnector_NetworkConnector>().Any(x => x.Id==connectorId))
			{
				return;
			}

			DiagramConnector_NetworkConnector diagramConnector_NetworkConnector = null;
			var delta = 0.5f;

			// Same row: a straight line from the start's right edge to the end's left edge, with
			// no bends.
			if(startPosition.Y==endPosition.Y&&startPosition.X!=endPosition.X)
			{
				diagramConnector_NetworkConnector  = new DiagramConnector_NetworkConnector(connectorId, startPort, endPort)
				{
					BeginPoint = new PointFloat((float)startPosition.X + (float)startPort.Width + delta,
						(float)startPosition.Y + (float)startPort.Height / 2),
					EndPoint = new PointFloat((float)endPosition.X - delta,
						(float)endPosition.Y + (float)endPort.Height / 2)
				};
			}
			else if(startPosition.X==endPosition.X&&startPosition.Y!=endPosition.Y)
			{
				// Same column: the line leaves and enters on the left side. Example: both ports at
				// x=50 with width 20 and height 10, at y=0 and y=40, give begin (49.5,5), bends
				// (30,5) and (30,45), and end (49.5,45).
				diagramConnector_NetworkConnector = new DiagramConnector_NetworkConnector(connectorId, startPort, endPort)
				{
					BeginPoint = new PointFloat((float)startPosition.X - delta,
						(float)startPosition.Y + (float)startPort.Height / 2),
					EndPoint = new PointFloat((float)endPosition.X - delta,
						(float)endPosition.Y + (float)endPort.Height / 2)
				};

				var magnification = 1f;
				var newPoint = new List<PointFloat>() {
					new PointFloat((float)startPosition.X - (float)startPort.Width * magnification,
					(float)startPosition.Y + (float)startPort.Height / 2),
					new PointFloat((float)startPosition.X - (float)startPort.Width * magnification,
					(float)endPosition.Y + (float)endPort.Height / 2),
				};

				diagramConnector_NetworkConnector.Points = new PointCollection(newPoint);
			}
			else if(startPosition.X != endPosition.X&&startPosition.Y != endPosition.Y)
			{
				// Neither row nor column shared: the route steps right, climbs or drops to 3.25
				// end-port heights above the end's centre, crosses over, then drops into the end
				// port.
				var beginPointX = (float)startPosition.X + (float)startPort.Width + delta;
				var beginPointY = (float)startPosition.Y + (float)startPort.Height / 2;

				var endPointX = (float)endPosition.X - delta;
				var endPointY = (float)endPosition.Y + (float)endPort.Height / 2;

				diagramConnector_NetworkConnector = new DiagramConnector_NetworkConnector(connectorId, startPort, endPort)
				{
					BeginPoint = new PointFloat(beginPointX,
						beginPointY),
					EndPoint = new PointFloat(endPointX,
						endPointY)
				};

				var magnificationX = (float)startPort.Width * 1f;
				// Example: begin (20.5,5), end (99.5,55), width 20, height 10 give a vertical
				// offset of 32.5 and bends (40.5,5), (40.5,22.5), (79.5,22.5), (79.5,55).
				var magnificationY = (float)endPort.Height * 3.25f;

				var newPoint = new List<PointFloat>() {
					new PointFloat(beginPointX + magnificationX,
					beginPointY),
					new PointFloat(beginPointX + magnificationX,
					endPointY - magnificationY),
					new PointFloat(endPointX - magnificationX,
					endPointY - magnificationY),
					new PointFloat(endPointX - magnificationX,
					endPointY)
				};

				diagramConnector_NetworkConnector.Points = new PointCollection(newPoint);
			}

            diagramConnector_NetworkConnector.SetDashConnector(isDashConnection);

			diagramControl.Items.Add(diagramConnector_NetworkConnector);
		}
		#endregion Diagram Create Connector

		#region Function

		#region Stack Function
		/// <summary>
		/// Depth-first placement. The group paired with each stacked node is where that node's
		/// ordinary children go. visitedNodes is seeded with the start so it is never placed again.
		/// </summary>
		private void StackFuncAddNode(DiagramContainer_Node nodeContainer, Group headerGroup, bool isForMainArea = true)
		{
			var stackForNode = new Stack<(DiagramContainer_Node, Group)>();
			var visitedNodes = new HashSet<DiagramContainer_Node> { nodeContainer };
			stackForNode.Push((nodeContainer,headerGroup));
			while(stackForNode.Any())
			{
				var (node,groupNode) = stackForNode.Pop();
				foreach (var port in node.PortList)
				{
					// Internal ports are not followed, and a port only leads on when ConnectTo is
					// an ECAT device base.
					if(port.Port!=Port.Internal)
					{
						if (port.ConnectTo is not NodeInfo_ECAT_DeviceBase deviceBaseConnectTo)
						{
							continue;
						}

						var diagramContainerconnectTo = CreateEcatDiagramContainer(deviceBaseConnectTo);
						if (diagramContainerconnectTo is null)
						{
							continue;
						}

						// A container already placed by this walk is not placed or walked again.
						if (!visitedNodes.Add(diagramContainerconnectTo))
						{
							continue;
						}

						// Sub-devices mark both ends of the junction, this port and the child's
						// internal port, with the junction colour.
						if (deviceBaseConnectTo is NodeInfo_ECAT_SubDevice)
						{
							port.Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.ECAT_JUNCTION_COLOR;
							diagramContainerconnectTo.PortList.First(x => x.Port == Port.Internal).Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.ECAT_JUNCTION_COLOR;
						}

						var scopeContainer = GetScopeContainer();
						if (port.IsReMaster)
						{
							var nodeInfoBase = node.NodeInfo;
							var portStandard = port.Port;
							// Pre-incrementing gives each RE area a fresh id, which is then shared
							// by the area, the slave's RE entry and the RE main node.
							var areaRe = new Area_RE(nodeInfoBase, portStandard, ++_reId, scopeContainer, isForMainArea);
							scopeContainer.AddArea(areaRe);

							((DiagramContainer_Node_Slave)node).AddRe(_reId, port);

							node.Alignment();

							// Looks for an RE node already cached for the same device and the same
							// port, so a redraw keeps one RE node per port.
							var existingNode = _diagramContainerNodeCacheList.FirstOrDefault(
								x => x.NodeId == node.NodeInfo.Id && (x is DiagramContainer_Node_RE xRe && xRe.Port.Port == port.Port));

							if (existingNode is null)
							{
                                // 找不到後直接建新的
                                areaRe.AddMainNode(new DiagramContainer_Node_RE(node.NodeInfo, port.PortEtherCAT, _reId));

                                // 但需要加到大家的範圍去
                                _diagramContainerNodeCacheList.Add(areaRe.MainNode);
							}
							else
							{
                                // 找到之後,直接使用這個id
                                ((DiagramContainer_Node_RE)existingNode).ChangeReId(_reId);
                                areaRe.AddMainNode(existingNode);
                            }

							// The child starts a new group inside the RE area, and its descendants
							// are placed relative to that group.
							var groupReNode = new Group(scopeContainer, areaRe);
							groupReNode.AddNode(diagramContainerconnectTo);
							areaRe.AddGroup(groupReNode);

							diagramContainerconnectTo.CustomDefinedParentItem = groupReNode;
							stackForNode.Push((diagramContainerconnectTo, groupReNode));
						}
						else if (port.IsGroupMaster)
						{
							// A group-master port opens a sibling group under the current group's
							// parent. If that parent is neither a Group nor an Area, the child is
							// neither placed nor walked.
							if (groupNode.ParentItem is Group groupd)
							{
								var newGroup = new Group(scopeContainer, groupd);
								newGroup.AddNode(diagramContainerconnectTo);
								groupd.AddSubGroup(newGroup);

								stackForNode.Push((diagramContainerconnectTo, newGroup));
							}
							else if (groupNode.ParentItem is Area areaa)
							{
								var newGroup = new Group(scopeContainer, areaa);
								newGroup.AddNode(diagramContainerconnectTo);
								areaa.AddGroup(newGroup);

								stackForNode.Push((diagramContainerconnectTo, newGroup));
							}
						}
						else if (port.IsSubGroupMaster)
						{
							// A sub-group-master port nests a new group inside the current group.
							var newGroup = new Group(scopeContainer, groupNode);
							newGroup.AddNode(diagramContainerconnectTo);
							groupNode.AddSubGroup(newGroup);

							stackForNode.Push((diagramContainerconnectTo, newGroup));
						}
						else
						{
							// Other ports keep the child in the parent's group, so a chain of
							// plain links stays in one group.
							groupNode.AddNode(diagramContainerconnectTo);

							stackForNode.Push((diagramContainerconnectTo, groupNode));
						}
					}
				}
			}
		}
		#endregion Stack Function

		/// <summary>
		/// Returns null for a null device. Otherwise it returns the cached slave container for the
		/// device's id, or creates and caches a new one.
		/// </summary>
		private DiagramContainer_Node CreateEcatDiagramContainer(NodeInfo_ECAT_DeviceBase deviceBase)
		{
			if(deviceBase is null)
			{
				return null;
			}

			// Only slave containers match. RE containers that share the device id are never
			// returned here.
			var diagramContainer_Node = _diagramContainerNodeCacheList.FirstOrDefault(x => x.NodeId == deviceBase.Id && x is DiagramContainer_Node_Slave);
			if (diagramContainer_Node is null)
			{
				var containerNode = new DiagramContainer_Node_Slave(deviceBase);
				_diagramContainerNodeCacheList.Add(containerNode);

				if (deviceBase.HasSlotsInfo)
				{
					// The handler is attached only when the container is first created, so cache
					// hits do not subscribe again.
					deviceBase.Slots.SlotHasModuleList.CollectionChanged += RtuSlotHasModuleList_CollectionChanged;
				}

				return containerNode;
			}
			else
			{
				// A reused container is realigned before it is handed back for placement.
				diagramContainer_Node.Alignment();
				return diagramContainer_Node;
            }
        }

        /// <summary>
        /// Any change to a device's slot module list redraws the affected part of the diagram.
        /// </summary>
        private void RtuSlotHasModuleList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
			PartialRedraw();
        }
        #endregion Function
    }
}
