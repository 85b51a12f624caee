// Members that the main application's EtherCAT network view (098) calls when a connector is dragged from a node.
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    /// <summary>The node a connector drag starts from, and whether its input port is an MII one.</summary>
    public class NodePropInfo
    {
        public NodePropInfo(Guid nodeId, bool isMii)
        {
            NodeId = nodeId;
            IsMii = isMii;
        }

        public Guid NodeId { get; }

        public bool IsMii { get; }
    }

    public partial class Network
    {
        public MyResult<NodePropInfo> GetNodePropInfoById(Guid nodeId)
        {
            if (!(Nodes.FirstOrDefault(x => x.Id == nodeId) is NodeInfo_ECAT_Base node))
            {
                return MyResult<NodePropInfo>.Failure(Message.CannotFindSlave);
            }

            return MyResult<NodePropInfo>.OK(new NodePropInfo(node.Id, node.PortA.IsMII));
        }

        /// <summary>
        /// The ports of the node that a device may be connected to: every available output port
        /// (not port A) that nothing is connected to yet.
        /// </summary>
        public MyResult<List<Port>> GetReconnectPortCandidate(Guid nodeId)
        {
            if (!(Nodes.FirstOrDefault(x => x.Id == nodeId) is NodeInfo_ECAT_Base node))
            {
                return MyResult<List<Port>>.Failure(Message.CannotFindSlave);
            }

            return MyResult<List<Port>>.OK(node.Ports.Where(x => x.Port != Port.A && x.IsAvailable && x.ConnectTo == null).Select(x => x.Port).ToList());
        }
    }
}
