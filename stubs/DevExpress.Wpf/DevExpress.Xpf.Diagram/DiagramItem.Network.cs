// Stand-in for DevExpress Xpf.Diagram: item members the network topology designer (093) uses.
namespace DevExpress.Xpf.Diagram
{
    public partial class DiagramItem
    {
        /// <summary>Whether a connector's begin point may be attached to the item.</summary>
        public bool CanAttachConnectorBeginPoint { get; set; } = true;
        /// <summary>Whether a connector's end point may be attached to the item.</summary>
        public bool CanAttachConnectorEndPoint { get; set; } = true;
        /// <summary>The rotation of the item, in degrees.</summary>
        public double Angle { get; set; }
        /// <summary>The container holding the item (set by <see cref="DiagramContainer"/>); null for top-level items.</summary>
        public DiagramItem ParentItem { get; internal set; }
    }

    public partial class DiagramConnector
    {
        /// <summary>Recomputes the route between the end points; the stand-in draws none, so there is nothing to recompute.</summary>
        public void UpdateRoute() { }
    }
}
