using System;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Define.Appearance;
using SolsaVel.Network.Structure;

namespace Obledex.Diagram.Base.NetworkView
{
    /// <summary>
    /// Base view for the network diagrams (EtherCAT, EtherNet/IP) of one station's network.
    /// </summary>
    public class NetworkViewBase : DiagramViewBase
    {
        /// <summary>The zoom factor the diagram shows at 100 %.</summary>
        protected readonly double ZoomFactor100Percent = AppearanceDefine.ZOOM;

        protected NetworkViewBase(Guid stationId, NetworkBase network)
        {
            StationId = stationId;
            NetworkId = network.Id;
        }

        /// <summary>The network the view shows.</summary>
        public Guid NetworkId { get; }

        /// <summary>The diagram control of the derived view.</summary>
        protected virtual DiagramControlEx PARENT_DiagramControl { get; }
    }
}
