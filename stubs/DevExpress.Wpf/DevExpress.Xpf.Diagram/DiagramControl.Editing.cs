// Stand-in for DevExpress Xpf.Diagram: in-place editing events, the connector tool, scroll margin and shape members the
// network topology designer (093) uses. The stand-in has no in-place editor, so the editing events are never raised.
using System;
using System.Windows;
using System.Windows.Media;
using DevExpress.Diagram.Core;

namespace DevExpress.Xpf.Diagram
{
    public partial class DiagramControl
    {
        /// <summary>The tool that draws connectors between items.</summary>
        public DiagramTool ConnectorTool { get; } = new DiagramTool("Connector");

        /// <summary>The room left around the items when the diagram scrolls.</summary>
        public Thickness ScrollMargin { get; set; }

        public event EventHandler<DiagramShowingEditorEventArgs> ShowingEditor;
        public event EventHandler<DiagramClosedEditorEventArgs> ClosedEditor;
        public event EventHandler<DiagramItemContentChangedEventArgs> ItemContentChanged;
    }

    public partial class DiagramItem
    {
        /// <summary>The outline brush: that of the shape or connector the item is.</summary>
        public Brush Stroke
        {
            get { return this is DiagramConnector connector ? connector.Stroke : (Brush)GetValue(DiagramShape.StrokeProperty); }
            set { if (this is DiagramConnector connector) connector.Stroke = value; else SetValue(DiagramShape.StrokeProperty, value); }
        }
    }

    public partial class DiagramShape
    {
        /// <summary>The outline the shape is drawn with.</summary>
        public ShapeDescription Shape { get; set; } = BasicShapes.Rectangle;

        /// <summary>Whether the shape's text may be edited in place.</summary>
        public bool CanEdit { get; set; } = true;
    }

    /// <summary>The items held by a container.</summary>
    public class DiagramItemCollection : System.Collections.ObjectModel.ObservableCollection<DiagramItem>
    {
    }

    public class DiagramClosedEditorEventArgs : EventArgs
    {
        public DiagramClosedEditorEventArgs(DiagramItem item, string oldValue, string newValue)
        {
            Item = item;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DiagramItem Item { get; }
        public string OldValue { get; }
        public string NewValue { get; }
        public bool ValueChanged => OldValue != NewValue;
    }

    public class DiagramItemContentChangedEventArgs : EventArgs
    {
        public DiagramItemContentChangedEventArgs(DiagramItem item, string oldValue, string newValue)
        {
            Item = item;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DiagramItem Item { get; }
        public string OldValue { get; }
        public string NewValue { get; }
    }

    /// <summary>Raised while an end point of a connector is dragged.</summary>
    public class DiagramConnectionChangingEventArgs : EventArgs
    {
        public DiagramConnectionChangingEventArgs(DiagramConnector connector, Point oldPoint, Point newPoint)
        {
            Connector = connector;
            OldPoint = oldPoint;
            NewPoint = newPoint;
        }

        public DiagramConnector Connector { get; }
        public Point OldPoint { get; }
        public Point NewPoint { get; }
    }
}
