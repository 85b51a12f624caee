/*
 * Event data naming a swap's source and destination racks, each with an optional index.
 */
using System;

namespace SolsaVel.Network.Structure
{
    public sealed class SwappedRackEventArgs : EventArgs
    {
        public Guid SrcRackId { get; set; }
        public int? SrcRackIndex { get; set; }
        public Guid DstRackId { get; set; }
        public int? DstRackIndex { get; set; }
    }
}
