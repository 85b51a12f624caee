// Stand-in for DevExpress XtraDiagram: a connector line between two points with its bend points, and the
// item interface of the diagram core; the drag-result and items-moving events the AS device view handles.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Diagram.Core;
using DevExpress.Utils;

namespace DevExpress.Diagram.Core
{
    public interface IDiagramItem
    {
        /// <summary>The object the item shows.</summary>
        object DataContext { get; }

        bool IsSelected { get; }
    }
}

namespace DevExpress.XtraDiagram
{
    // Here, not in DevExpress.Diagram.Core: the WPF stand-in declares ConnectorType there, and parts reference both.
    public enum ConnectorType { Straight, Curved, RightAngle }

    // Here too, for the same reason: the WPF stand-in declares DiagramActionStage in DevExpress.Diagram.Core.
    public enum DiagramActionStage { Start, Continue, Finished, Canceled }

    public partial class DiagramItem : IDiagramItem { }

    public partial class DiagramConnector : DiagramItem
    {
        public DiagramConnector(PointFloat beginPoint, PointFloat endPoint)
        {
            BeginPoint = beginPoint;
            EndPoint = endPoint;
        }

        public PointFloat BeginPoint { get; set; }
        public PointFloat EndPoint { get; set; }
        public DiagramItem BeginItem { get; set; }
        public DiagramItem EndItem { get; set; }
        public PointCollection Points { get; set; } = new PointCollection(new PointFloat[0]);
        public ConnectorType Type { get; set; }
        public SizeF BeginArrowSize { get; set; }
        public SizeF EndArrowSize { get; set; }
        public bool CanChangeRoute { get; set; } = true;
        public bool CanDragBeginPoint { get; set; } = true;
        public bool CanDragEndPoint { get; set; } = true;
        public DiagramConnector() : this(new PointFloat(0, 0), new PointFloat(0, 0)) { }
        public DiagramConnector(ConnectorType type) : this() { Type = type; }
        /// <summary>The arrowhead at the end point; null draws none.</summary>
        public virtual ArrowDescription EndArrow { get; set; } = ArrowDescriptions.IndentedFilledArrow;
    }

    public class DiagramCustomItemDragResultEventArgs : EventArgs
    {
        public DiagramCustomItemDragResultEventArgs(IList<DiagramItem> items, bool canceled)
        {
            Items = items;
            Canceled = canceled;
        }

        public IList<DiagramItem> Items { get; }
        public bool Canceled { get; }
    }

    public class DiagramItemsMovingEventArgs : EventArgs
    {
        public DiagramItemsMovingEventArgs(IList<DiagramItem> items, DiagramActionStage stage)
        {
            Items = items;
            Stage = stage;
        }

        public IList<DiagramItem> Items { get; }
        public DiagramActionStage Stage { get; }
        public bool Cancel { get; set; }
    }
}
