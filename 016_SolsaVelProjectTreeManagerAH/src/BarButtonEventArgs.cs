/*
 * Carries the details of a bar button action: the station, the action type, the node, rack and
 * module Guids, and an optional slot index, all set once in the constructor.
 */
using SolsaVel.Station;
using System;

namespace SolsaVel.ProjectTreeManager.AH
{
    public class BarButtonEventArgs
    {
        public BarButtonEventArgs(StationBase stationBase, BarButtonActionType barButtonActionType, Guid nodeId, Guid rackId, Guid moduleId, int? slotIndex)
        {
            this.StationBase = stationBase;
            this.BarButtonActionType = barButtonActionType;
            this.NodeId = nodeId;
            this.RackId = rackId;
            this.ModuleId = moduleId;
            this.SlotIndex = slotIndex;
        }
        public BarButtonActionType BarButtonActionType { get; }
        public StationBase StationBase { get; }
        public Guid NodeId { get; }
        public Guid RackId { get; }
        public Guid ModuleId { get; }
        /// <summary>
        /// Nullable, so it can be null; handlers must check before using it.
        /// </summary>
        public int? SlotIndex { get; }
    }
}
