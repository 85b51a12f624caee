/*
 * Event data for a rack port's state change: the rack, main or other port, and state.
 */
using System;
using SolsaVel.Define.Enum;

namespace SolsaVel.Network.Structure
{
    public sealed class RackPortStateChangedEventArgs : EventArgs
    {
        public Guid? RackId { get; set; }
        public bool IsMainPort { get; set; }
        public LowPortState PortState { get; set; }
    }
}
