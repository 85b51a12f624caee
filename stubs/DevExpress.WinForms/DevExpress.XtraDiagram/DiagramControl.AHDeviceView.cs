// Stand-in for DevExpress XtraDiagram: what the AH device view uses besides the rest: the event raised when
// an item is added to or removed from the diagram (or one of its containers), sending items behind the
// others, and the position of a connector's text (the middle of its route).
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraDiagram;

namespace DevExpress.XtraDiagram
{
    public enum ItemsChangedAction { Add, Remove }

    public class DiagramItemsChangedEventArgs : EventArgs
    {
        public DiagramItemsChangedEventArgs(DiagramItem item, ItemsChangedAction action)
        {
            Item = item;
            Action = action;
        }

        public DiagramItem Item { get; }
        public ItemsChangedAction Action { get; }
    }

    public partial class DiagramControl
    {
        public event EventHandler<DiagramItemsChangedEventArgs> ItemsChanged;

        internal void RaiseItemsChanged(DiagramItem item, ItemsChangedAction action)
            => ItemsChanged?.Invoke(this, new DiagramItemsChangedEventArgs(item, action));

        /// <summary>Draws the items under the others in their container (keeping the selection).</summary>
        public void SendItemsToBack(IEnumerable<DiagramItem> items)
        {
            var selected = new List<DiagramItem>(SelectedItems);
            foreach (DiagramItem item in items.ToList())
            {
                DiagramItemCollection owner = item.ParentItem?.Items ?? (item.Diagram == this ? Items : null);
                if (owner == null || owner.IndexOf(item) <= 0) continue;
                owner.Remove(item);
                owner.Insert(0, item);
            }
            SelectedItems.Clear();
            SelectedItems.AddRange(selected.Where(item => item.OwnerControl == this));
            Invalidate();
        }
    }

    public partial class DiagramConnector : DevExpress.Diagram.Core.Native.IDiagramConnector
    {
    }
}

namespace DevExpress.Diagram.Core.Native
{
    public interface IDiagramConnector
    {
        PointFloat BeginPoint { get; }
        PointFloat EndPoint { get; }
        PointCollection Points { get; }
    }

    public class DiagramConnectorController
    {
        readonly IDiagramConnector connector;

        internal DiagramConnectorController(IDiagramConnector connector) { this.connector = connector; }

        /// <summary>The middle of the connector's route: halfway along its segments.</summary>
        public System.Windows.Point GetTextPosition()
        {
            var route = new List<PointFloat> { connector.BeginPoint };
            route.AddRange(connector.Points);
            route.Add(connector.EndPoint);
            double length = 0;
            for (int i = 1; i < route.Count; i++) length += Distance(route[i - 1], route[i]);
            double rest = length / 2;
            for (int i = 1; i < route.Count; i++)
            {
                double segment = Distance(route[i - 1], route[i]);
                if (segment > 0 && rest <= segment)
                {
                    double t = rest / segment;
                    return new System.Windows.Point(route[i - 1].X + (route[i].X - route[i - 1].X) * t, route[i - 1].Y + (route[i].Y - route[i - 1].Y) * t);
                }
                rest -= segment;
            }
            return new System.Windows.Point(connector.BeginPoint.X, connector.BeginPoint.Y);
        }

        static double Distance(PointFloat a, PointFloat b) => Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
    }

    public static class DiagramConnectorExtensions
    {
        public static DiagramConnectorController Controller(this IDiagramConnector connector) => new DiagramConnectorController(connector);
    }
}
