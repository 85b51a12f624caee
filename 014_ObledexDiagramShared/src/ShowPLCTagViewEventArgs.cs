/*
 * Immutable event data carrying a single station id.
 */
using System;

namespace Obledex.Diagram.Shared
{
    public class ShowPLCTagViewEventArgs : EventArgs
    {
        public ShowPLCTagViewEventArgs(Guid stationId)
        {
            StationId = stationId;
        }

        public Guid StationId { get; }
    }
}
