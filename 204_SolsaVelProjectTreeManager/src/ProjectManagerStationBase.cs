/*
 * Extends the shared project-manager base with one station and the station collection. The
 * constructor forwards the node list, diagram-manager factory and external-software helper to the
 * base, and keeps both station values for derived managers.
 */
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Station;
using System;

namespace SolsaVel.ProjectTreeManager
{
    public abstract class ProjectManagerStationBase : ProjectManagerBase
    {
        public ProjectManagerStationBase(StationBase stationBase, ObservableCollectionEx<StationBase> stations, BindingListEx<ProjectTreeCustomNodeBase> projectTreeCustomNodeList, Func<IDiagramControlManager> getDiagramControlManager, IExternalSoftwareHelper externalSoftwareHelper)
            : base(projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper)
        {
            // Both are stored as passed, with no null checks, and the get-only properties cannot
            // be reassigned after construction.
            StationBase = stationBase;
            Stations = stations;
        }

        protected StationBase StationBase { get; }

        protected ObservableCollectionEx<StationBase> Stations { get; }
    }
}
