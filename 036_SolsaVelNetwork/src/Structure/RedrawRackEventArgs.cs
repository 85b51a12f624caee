/*
 * Event data carrying an optional rack id for a rack redraw.
 */
using System;

namespace SolsaVel.Network.Structure
{
    public sealed class RedrawRackEventArgs : EventArgs
    {
        public Guid? RackId { get; set; }
    }
}
