/*
 * Returns the hardware communication object for a given node of an AS station by looking up that
 * node's AS operator with the id passed in.
 */
using PelreLin.DranoVel.Station;
using SolsaVel.Network.Structure;
using System;

namespace PelreLin.DIAStudio.Station
{
    public class HWCommunicationManager_AS : HWCommunicationManager
    {
        public HWCommunicationManager_AS(StationBase stationBase) : base(stationBase) { }

        public override IHwCommunication Get(Guid nodeId)
        {
            return _stationBase.GetNodeOperatorAS(nodeId).GetHwCommunication();
        }
    }
}
