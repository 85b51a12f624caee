/*
 * Immutable payload for one context-menu action: the station, network and node identifiers plus
 * the chosen BarButtonActionType, all fixed at construction. The slave tree node builds it from
 * its own ids when a menu item is clicked.
 */
using System;

namespace PelreLin.DranoVel.NetworkView.EcatProjectTreeManager
{
    public class BarButtonEventArgs
    {
        public BarButtonEventArgs(Guid stationId, Guid networkId, Guid nodeId, BarButtonActionType barButtonActionType)
        {
            StationId = stationId;
            NetworkId = networkId;
            NodeId = nodeId;
            this.BarButtonActionType = barButtonActionType;
        }

        public Guid StationId { get; }

        public Guid NetworkId { get; }

        public Guid NodeId { get; }

        public BarButtonActionType BarButtonActionType { get; }
    }
}
