/*
 * Event data naming the rack, the added module, and whether that rack is redundant.
 */
using System;

namespace SolsaVel.Network.Structure
{
    public sealed class AddedModuleEventArgs : EventArgs
    {
        public Guid RackId { get; set; }
        public Guid ModuleId { get; set; }
        public bool IsRedundantRack { get; set; }
    }
}
