/*
 * A project tree node bound to a station and a module id. The base node is keyed by the station's
 * Id. The node starts collapsed, and its bar item links are the inherited collection unchanged.
 */
using SolsaVel.Common.Utility;
using PelreLin.DIAStudio.Station;
using PelreLin.DranoVel.Station;
using SolsaVel.ProjectTreeManager;
using SolsaVel.ProjectTreeManager.Core;
using System;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter
{
    internal class PseudoStationProjectTreeCustomNode : StationProjectTreeCustomNodeBase
    {
        public PseudoStationProjectTreeCustomNode(Guid parentId, string name, StationBase station, Guid moduleId)
            : base(parentId, name, station.Id)
        {
            this.Station = station;
            ModuleId = moduleId;

            ExpandedAtInitial = false;
        }

        public StationBase Station { get; }

        public Guid ModuleId { get; }

        /// <summary>
        /// Ignores barManager and uiState and returns the inherited _barItemLinks field as it is.
        /// </summary>
        protected override DevExpress.XtraBars.BarItemLinkCollection GetBarItemLinks(DevExpress.XtraBars.BarManager barManager, UiState uiState)
        {
            return _barItemLinks;
        }
    }
}
