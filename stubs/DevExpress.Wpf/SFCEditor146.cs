// Stand-in for DevExpress Xpf.Bars and Diagram core: what the SFC editor (part 146) calls beyond the other
// stand-in files: the popup control interface a context menu is attached by, and the connector interface
// that tells connectors from shapes among the selected diagram items.
using System.Windows;

namespace DevExpress.Xpf.Bars
{
    /// <summary>A control that pops up (a context menu).</summary>
    public interface IPopupControl
    {
    }

    public partial class PopupMenu : IPopupControl
    {
    }

}

namespace DevExpress.Diagram.Core
{
    /// <summary>A diagram item that links two others.</summary>
    public interface IDiagramConnector
    {
    }
}

namespace DevExpress.Xpf.Diagram
{
    public partial class DiagramConnector : DevExpress.Diagram.Core.IDiagramConnector
    {
    }
}

namespace DevExpress.Diagram.Core
{
    /// <summary>Which end of a connector.</summary>
    public enum ConnectorPointType
    {
        BeginPoint,
        EndPoint
    }
}

namespace DevExpress.Xpf.Diagram
{
    public partial class DiagramItem : DevExpress.Diagram.Core.IDiagramItem
    {
    }
}

namespace DevExpress.Diagram.Core.Native
{
    using DevExpress.Diagram.Core;
    using DevExpress.Xpf.Diagram;

    /// <summary>Keeps a WPF connector's route in step with the points it is glued to.</summary>
    public class XpfDiagramConnectorController
    {
        private readonly DiagramConnector connector;

        public XpfDiagramConnectorController(DiagramConnector connector)
        {
            this.connector = connector;
        }

        /// <summary>The connector is glued to another point of an item: its old route no longer fits, so it is routed anew.</summary>
        public void OnItemPointIndexChanged(int oldValue, ConnectorPointType pointType)
        {
            int newValue = pointType == ConnectorPointType.BeginPoint ? connector.BeginItemPointIndex : connector.EndItemPointIndex;
            if (oldValue != newValue)
            {
                connector.Points = new DiagramPointCollection();
            }
        }
    }

    public static class XpfDiagramConnectorExtensions
    {
        public static XpfDiagramConnectorController Controller(this DiagramConnector connector) => new XpfDiagramConnectorController(connector);
    }
}
