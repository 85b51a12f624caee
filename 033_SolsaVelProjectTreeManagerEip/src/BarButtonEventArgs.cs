/*
 * Holds one toolbar button action as an immutable record: the station, network and node it
 * targets, each by Guid, plus which action was chosen.
 */
using System;

namespace SolsaVel.ProjectTreeManager.Eip
{
    public class BarButtonEventArgs
    {
        /// <summary>
        /// All four values are set here and exposed through getter-only properties, so they cannot
        /// change after construction.
        /// </summary>
        public BarButtonEventArgs(Guid stationId, Guid networkId, Guid nodeId,
            BarButtonActionType barButtonActionType)
        {
            StationId = stationId;
            NetworkId = networkId;
            NodeId = nodeId;
            BarButtonActionType = barButtonActionType;
        }

        public Guid StationId { get; }
        public Guid NetworkId { get; }
        public Guid NodeId { get; }
        public BarButtonActionType BarButtonActionType { get; }
    }

    public enum BarButtonActionType
    {
        Copy,
        Cut,
        Delete,
        Paste,
        Open_Hardware_Config,
        Open_Parameter_Backup,
        Open_DataExchange,
        Open_Information,
        Open_EipParameter,
        Open_DeviceParameter,
    }
}
