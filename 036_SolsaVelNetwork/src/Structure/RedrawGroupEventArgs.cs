/*
 * Event data carrying an optional node id for a group redraw.
 */
using System;

namespace SolsaVel.Network.Structure
{
    public sealed class RedrawGroupEventArgs : EventArgs
    {
        public int? NodeId { get; set; }
    }
}
