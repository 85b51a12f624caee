/*
 * Holds one connection's identity, bus id, attached building block, removal flag and error state.
 * Only State raises a property-changed notification through PropertyObservable. Setting the other
 * properties notifies no one.
 */
using System;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.Structure
{
    public sealed class ConnectionInfo : PropertyObservable
    {
        public ConnectionInfo()
        {
            Id = Guid.NewGuid();
            // new Guid() is Guid.Empty, so a fresh connection belongs to no bus until BusId is
            // assigned.
            BusId = new Guid();
            BuildingBlock = null;
            State = ConnectionState.NoError;
            MustBeRemove = false;
        }

        /// <summary>
        /// The copy keeps the source's Id instead of drawing a new one. It builds a new
        /// BuildingBlock from the source's block.
        /// </summary>
        public ConnectionInfo(ConnectionInfo connectionInfo)
        {
            Id = connectionInfo.Id;
            BusId = connectionInfo.BusId;
            BuildingBlock = new BuildingBlock(connectionInfo.BuildingBlock);
            State = connectionInfo.State;
            MustBeRemove = connectionInfo.MustBeRemove;
        }

        public Guid Id { get; set; }

        public Guid BusId { get; set; }

        public bool MustBeRemove { get; set; }

        public BuildingBlock BuildingBlock { get; set; }

        private ConnectionState _state;

        public ConnectionState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                // The notification is sent on every set, even when the value does not change.
                OnPropertyChanged("State");
            }
        }

        #region === [Enum] ===

        public enum ConnectionState
        {
            NoError,
            Error
        }

        #endregion
    }
}
