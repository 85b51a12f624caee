// Stand-in for DevExpress Diagram.Core: the data of the diagram's query, delete and item-initializing events, the points of a connector and the pan tool.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DevExpress.Xpf.Diagram;

namespace DevExpress.Diagram.Core
{
    /// <summary>Where a new item comes from.</summary>
    public enum ItemUsage
    {
        Toolbox,
        Diagram
    }

    public class DiagramItemInitializingEventArgs : EventArgs
    {
        public DiagramItemInitializingEventArgs(DiagramItem item, ItemUsage itemUsage)
        {
            Item = item;
            ItemUsage = itemUsage;
        }

        public DiagramItem Item { get; }

        public ItemUsage ItemUsage { get; }
    }

    public class DiagramDeletingItemsEventArgs : EventArgs
    {
        public DiagramDeletingItemsEventArgs(IEnumerable<DiagramItem> items)
        {
            Items = items;
        }

        public IEnumerable<DiagramItem> Items { get; }

        public bool Cancel { get; set; }
    }

    public class DiagramQueryConnectionPointsEventArgs : EventArgs
    {
        public DiagramQueryConnectionPointsEventArgs(DiagramConnector connector, DiagramItem hoveredItem)
        {
            Connector = connector;
            HoveredItem = hoveredItem;
        }

        public DiagramConnector Connector { get; }

        public DiagramItem HoveredItem { get; }
    }

    public class DiagramQueryItemSnappingEventArgs : EventArgs
    {
        public DiagramQueryItemSnappingEventArgs(DiagramItem item)
        {
            Item = item;
        }

        public DiagramItem Item { get; }
    }

    public class DiagramQueryItemsActionEventArgs : EventArgs
    {
        public DiagramQueryItemsActionEventArgs(DiagramItem highlightedItem)
        {
            HighlightedItem = highlightedItem;
        }

        public DiagramItem HighlightedItem { get; set; }
    }

    /// <summary>The bend points of a connector.</summary>
    public class DiagramPointCollection : ObservableCollection<Point>
    {
        public DiagramPointCollection()
        {
        }

        public DiagramPointCollection(IEnumerable<Point> points) : base(points)
        {
        }
    }

    /// <summary>The tool that scrolls the diagram when dragged.</summary>
    public class PanTool : DiagramTool
    {
    }
}
