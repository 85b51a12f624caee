// Adapted from 009 (UserControl_ECAT_NetworkView.ConnectionDrawing.cs): only the members 098's own partials lack; bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.NetworkView;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent.Struct;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, ICaption
    {
        private void DrawNonFixedMasterConnection(bool isDashConnection)
        {
            var scopeContainer = GetScopeContainer();

            // Only RE areas outside the main area are handled here; main-area RE areas are drawn
            // in DrawMasterConnection.
            foreach (var item in scopeContainer.AreaList.OfType<Area_RE>().Where(x => !x.IsForMainArea).ToList())
            {
                //連線到主站
                AddConnectorToCanvasForMaster((item.MainNode as DiagramContainer_Node_RE)?.Port,
                item.SubGroupList?.FirstOrDefault()?.MainNodeList?.OrderBy(x => x.X).FirstOrDefault()?.PortList?.FirstOrDefault(x => x.Port == Port.A),
                Guid.NewGuid(), isDashConnection);
            }

            //處理非固定d的case
            foreach (var item in scopeContainer.AreaList.OfType<Area_NonFixedHC>().ToList())
            {
                //HC Header
                AddConnectorToCanvasForNonFixedHeader((item.MainNode as DiagramContainer_Node_NonFixedHcHeader).HCDiagramShape,
                    item.SubGroupList?.FirstOrDefault()?.MainNodeList?.OrderBy(x => x.X).FirstOrDefault()?.PortList?.FirstOrDefault(x => x.Port == Port.A),
                    Guid.NewGuid(), isDashConnection);

                //HC內部的 Group
                for (int i = 0; i < item.SubGroupList.Count; i++)
                {
                    //每個站的第一個Node
                    var secondNode = item.SubGroupList[i].MainNodeList.OrderBy(x => x.X).FirstOrDefault();
                    // Each group is linked to the next group's leftmost node. The last group gets
                    // null, so nothing is drawn for it.
                    DiagramContainer_Node thirdNode = null;
                    if (i + 1 < item.SubGroupList.Count)
                        thirdNode = item.SubGroupList[i + 1].MainNodeList.OrderBy(x => x.X).FirstOrDefault();
                    AddConnectorToCanvasForGroupFirstNode(secondNode, thirdNode, isDashConnection);
                }
            }
        }

        private void StackDrawSlaveConnection(DiagramContainer_Node firstNode, bool isDashConnection)
        {
            var allNode = _diagramContainerNodeCacheList;
            // An explicit stack walks the device chain depth-first without recursion. Only nodes
            // reached through ConnectTo links from firstNode get connectors.
            var stack = new Stack<(DiagramContainer_Node node, bool isDash)>();
            stack.Push((firstNode, isDashConnection));

            while (stack.Any())
            {
                var (currentNode, isDash) = stack.Pop();

                // Port.A is the node's incoming port, so only the other ports are followed
                // outward; this keeps each link drawn once, from its upstream side.
                foreach (var iPort in currentNode.PortList)
                {
                    //Connect to other is not null, and this port is not the first port
                    var startPort = iPort;
                    if (startPort.Port != Port.A && startPort.ConnectTo != null)
                    {
                        // Nodes are matched by NodeInfo.Id. Entries that are null or have no
                        // NodeInfo are skipped.
                        var secondNode = allNode.FirstOrDefault(x => x != null
                        && x.NodeInfo != null
                        && x.NodeInfo.Id == startPort.ConnectTo.Id);

                        // A ConnectTo target with no node in the cache gets no line, and its
                        // downstream devices are not visited.
                        if (secondNode == null) continue;

                        var endPort = secondNode.PortList.FirstOrDefault(x => x.Port == Port.A);
                        if (endPort != null)
                        {
                            AddConnectorToCanvasForSlave(startPort, endPort, Guid.NewGuid(), isDash);
                            //use current node as a start node to draw from this node
                            stack.Push((secondNode, isDashConnection));
                        }
                    }
                }
            }
        }

        private void DrawMasterConnection(DiagramContainer_Node firstNode, bool isDashConnection)
        {
            var scopeContainer = GetScopeContainer();
            // The line runs from the first port of the first master node to the incoming port of
            // firstNode.
            var startPort = _diagramContainerNodeCacheList.OfType<DiagramContainer_Node_Master>().FirstOrDefault().PortList.FirstOrDefault();
            var endPort = firstNode.PortList.FirstOrDefault(x => x.Port == Port.A);
            AddConnectorToCanvasForMaster(startPort, endPort, Guid.NewGuid(), isDashConnection);

            var masterArea = scopeContainer.AreaList.OfType<Area_Master>().FirstOrDefault();
            for (int i = 0; i < masterArea.SubGroupList.Count; i++)
            {
                //每個站的第一個Node
                var secondNode = masterArea.SubGroupList[i].MainNodeList.OrderBy(x => x.X).FirstOrDefault();
                DiagramContainer_Node thirdNode = null;
                if (i + 1 < masterArea.SubGroupList.Count)
                    thirdNode = masterArea.SubGroupList[i + 1].MainNodeList.OrderBy(x => x.X).FirstOrDefault();
                AddConnectorToCanvasForGroupFirstNode(secondNode, thirdNode, isDashConnection);
            }

            // RE areas that belong to the main area are connected here, from the RE node's port to
            // the leftmost node of their first subgroup.
            foreach (var item in scopeContainer.AreaList.OfType<Area_RE>().Where(x => x.IsForMainArea).ToList())
            {
                //連線到主站
                AddConnectorToCanvasForMaster((item.MainNode as DiagramContainer_Node_RE)?.Port,
                item.SubGroupList?.FirstOrDefault()?.MainNodeList?.OrderBy(x => x.X).FirstOrDefault()?.PortList?.FirstOrDefault(x => x.Port == Port.A),
                Guid.NewGuid(), isDashConnection);
            }
        }

        private void AddConnectorToCanvasForGroupFirstNode(DiagramContainer_Node firsGroupNode,
            DiagramContainer_Node secondGroupNode,
            bool isDashConnection = false)
        {
            // Callers pass null for the last group, so the last group never links to a following
            // one.
            if (firsGroupNode == null || secondGroupNode == null) return;

            // The source is the leftmost port that is an MII port, does not have physics type Mii,
            // and is not the incoming port.
            var sourcePort = firsGroupNode.PortList.OrderBy(x => x.X).FirstOrDefault(x => x.IsMii && x.PhysicsType != PhysicsType.MII && x.Port != Port.A);
            var targetPort = secondGroupNode.PortList.FirstOrDefault(x => x.Port == Port.A);
            if (sourcePort == null || targetPort == null) return;
            var sp = sourcePort.DiagramPosition();
            var ep = targetPort.DiagramPosition();
            //固定從左側進出埠線為了避免遮住設備名所以偏移
            //從上面連接往下看比較能解說為何有偏移
            /*
             *      (ep.X)            (sp.X)
             *      PC1     PC2         TC1                     
             *       ▲       ▲           ▲
             *      (out)   (out)       (out)
             *      (Y)             (sp.Y)   
             *       ┌───────────────────┐
             *       └───────────────────┘
             *        (in)     (in)     (in)
             */
            var connector = new DiagramConnector_NetworkConnector(Guid.NewGuid(), sourcePort, targetPort);

            // The 0.5 shift puts the line ends just left of the port edge.
            const float PointXBias = 0.5f;

            connector.BeginPoint = new PointFloat((float)sp.X - PointXBias, (float)sp.Y + sourcePort.Height / 2);
            connector.EndPoint = new PointFloat((float)ep.X - PointXBias, (float)ep.Y + targetPort.Height / 2);
            const float YbiasMultiple = 1.0f;
            // Route: leave the source one port width to its left, run vertically to the target's
            // mid-height, then run across to the target. For example, sp=(100,50), width 10,
            // height 8 begins at (99.5,54), then bends at (90,54) and (90,ep.Y+4).
            connector.Points = new PointCollection(new List<PointFloat>()
            {

                new PointFloat((float)sp.X - (sourcePort.Width * YbiasMultiple), (float)sp.Y + sourcePort.Height / 2),
                new PointFloat((float)sp.X - (sourcePort.Width * YbiasMultiple), (float)ep.Y + targetPort.Height / 2),

            });

            connector.SetDashConnector(isDashConnection);
            diagramControl.Items.Add(connector);
        }

    }
}
