/*
 * Immutable event data naming a node, rack and module by id, plus an optional slot index that
 * stays null when the caller omits it.
 */
using System;

namespace Obledex.Diagram.Shared
{
    public class ShowDeviceViewEventArgs : EventArgs
    {
        public ShowDeviceViewEventArgs(Guid nodeId, Guid rackId, Guid moduleId, int? slotIndex = null)
        {
            this.NodeId = nodeId;
            this.RackId = rackId;
            this.ModuleId = moduleId;
            this.SlotIndex = slotIndex;
        }

        public Guid NodeId { get; }

        public Guid RackId { get; }

        public Guid ModuleId { get; }

        public int? SlotIndex { get; }
    }
}
