// Stand-in for DevExpress Xpf.Diagram: the data of a new item the user draws and of items being dragged.
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Diagram.Core;

namespace DevExpress.Xpf.Diagram
{
    public class DiagramAddingNewItemEventArgs : EventArgs
    {
        public DiagramAddingNewItemEventArgs(DiagramItem item)
        {
            Item = item;
        }

        public DiagramItem Item { get; }

        public bool Cancel { get; set; }
    }

    /// <summary>One dragged item with the position it is about to take.</summary>
    public class MovingItem
    {
        public MovingItem(DiagramItem item, Point newDiagramPosition)
        {
            Item = item;
            NewDiagramPosition = newDiagramPosition;
        }

        public DiagramItem Item { get; }

        public Point NewDiagramPosition { get; set; }

        /// <summary>The container the item is dropped into, or null for the diagram itself.</summary>
        public DiagramItem NewParent { get; set; }

        /// <summary>The container the item is taken out of, or null for the diagram itself.</summary>
        public DiagramItem OldParent { get; set; }
    }

    public class DiagramItemsMovingEventArgs : EventArgs
    {
        public DiagramItemsMovingEventArgs(IList<MovingItem> items, DiagramActionStage stage)
        {
            Items = items;
            Stage = stage;
        }

        public IList<MovingItem> Items { get; }

        public DiagramActionStage Stage { get; }

        public bool Cancel { get; set; }
    }
}
