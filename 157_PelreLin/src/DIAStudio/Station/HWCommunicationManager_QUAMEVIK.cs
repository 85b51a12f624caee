using PelreLin.DranoVel.Station;
using SolsaVel.Network.Structure;
using System;

namespace PelreLin.DIAStudio.Station
{
    /// <summary>
    /// This family has no hardware communication lookup.
    /// </summary>
    public class HWCommunicationManager_QUAMEVIK : HWCommunicationManager
    {
        public HWCommunicationManager_QUAMEVIK(StationBase stationBase) : base(stationBase) { }

        public override IHwCommunication Get(Guid nodeId)
        {
            // Every call throws, so callers must not ask this manager for an QUAMEVIK station.
            throw new NotSupportedException();
        }
    }
}
