using System;

namespace SolsaVel.Station
{
    public sealed class AddedNetworkEventArgs : EventArgs
    {
        public Guid NetworkId { get; set; }

        public int NetworkUiId { get; set; }

        public Guid DisplayModuleId { get; set; }
    }

    public sealed class RemovedNetworkEventArgs : EventArgs
    {
        public Guid NetworkId { get; set; }
    }
}
