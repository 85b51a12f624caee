using System;

namespace SolsaVel.Station
{
    /// <summary>
    /// Arguments of a node added to a station.
    /// </summary>
    public sealed class AddedNodeEventArgs : EventArgs
    {
        public Guid NodeId { get; set; }
    }
}
