/*
 * Returns the hardware communication object of an AH station's master node.
 */
using PelreLin.DranoVel.Station;
using SolsaVel.Network.Structure;
using System;

namespace PelreLin.DIAStudio.Station
{
    public class HWCommunicationManager_AH : HWCommunicationManager
    {
        public HWCommunicationManager_AH(StationBase stationBase) : base(stationBase) { }

        /// <summary>
        /// nodeId is ignored: every call resolves the master node's AH operator, whatever id is
        /// passed.
        /// </summary>
        public override IHwCommunication Get(Guid nodeId)
        {
            return _stationBase.GetNodeOperatorAH(this._stationBase.MasterNodeId).GetHwCommunication();
        }
    }
}
