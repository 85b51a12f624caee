/*
 * Event data naming a removed rack, with its redundant-rack marker held as an int.
 */
using System;

namespace SolsaVel.Network.Structure
{
    public sealed class RemovedRackEventArgs : EventArgs
    {
        public Guid? RackId { get; set; }
        public int IsRedundantRack { get; set; }
    }
}
