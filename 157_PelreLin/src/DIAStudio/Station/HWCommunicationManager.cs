using PelreLin.DranoVel.Station;
using SolsaVel.Network.Structure;
using System;

namespace PelreLin.DIAStudio.Station
{
    /// <summary>
    /// Finds a node's hardware communication. Each controller family resolves the node in its own
    /// way.
    /// </summary>
    public abstract class HWCommunicationManager
    {
        #region Field
        protected StationBase _stationBase;
        #endregion

        /// <summary>
        /// Subclasses may ignore nodeId or throw; the AH and QUAMEVIK versions do.
        /// </summary>
        public abstract IHwCommunication Get(Guid nodeId);

        public HWCommunicationManager(StationBase stationBase)
        {
            this._stationBase = stationBase;
        }
    }
}
