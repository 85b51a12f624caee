using System;

namespace HWCONFIG.Project
{
    /// <summary>
    /// Arguments of a station's removal: the id of the removed station.
    /// </summary>
    public sealed class RemovedStationEventArgs : EventArgs
    {
        public RemovedStationEventArgs(Guid stationId)
        {
            this.StationId = stationId;
        }

        public Guid StationId { get; }
    }
}
