/*
 * Returns the hardware communication object for a given node of an IFD station by looking up that
 * node's IFD operator with the id passed in.
 */
using PelreLin.DranoVel.Station;
using SolsaVel.Network.Structure;
using System;

namespace PelreLin.DIAStudio.Station
{
    public class HWCommunicationManager_IFD : HWCommunicationManager
    {
        public HWCommunicationManager_IFD(StationBase stationBase) : base (stationBase) { }

        public override IHwCommunication Get(Guid nodeId)
        {
            return _stationBase.GetNodeOperatorIFD(nodeId).GetHwCommunication();
        }
    }
}
