/*
 * Event data giving an added rack's id and an optional rack index.
 */
using System;

namespace SolsaVel.Network.Structure
{
    public sealed class AddedRackEventArgs : EventArgs
    {
        public Guid RackId { get; set; }
        public int? RackIndex { get; set; }
    }
}
