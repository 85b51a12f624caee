/*
 * Immutable event data carrying three ids, for a network, a node and a module, fixed at
 * construction.
 */
using SolsaVel.ProjectFile.V0008;
using System;

namespace Obledex.Diagram.Shared
{
    public class ShowNetworkViewEventArgs : EventArgs
    {
        public ShowNetworkViewEventArgs(Guid networkId, Guid nodeId, Guid moduleId)
        {
            this.NetworkId = networkId;
            this.NodeId = nodeId;
            this.ModuleId = moduleId;
        }

        public Guid NetworkId { get; }

        public Guid NodeId { get; }

        public Guid ModuleId { get; }
    }
}
