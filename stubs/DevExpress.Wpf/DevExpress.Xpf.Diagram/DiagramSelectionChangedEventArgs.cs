// Stand-in for DevExpress Xpf.Diagram: the data of the diagram control's selection, cursor, change, delete and drag events.
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace DevExpress.Xpf.Diagram
{
    public class DiagramSelectionChangedEventArgs : EventArgs
    {
    }

    public class DiagramCustomCursorEventArgs : EventArgs
    {
        public DiagramCustomCursorEventArgs(Cursor cursor)
        {
            Cursor = cursor;
        }

        public Cursor Cursor { get; set; }
    }

    public class DiagramItemsChangedEventArgs : EventArgs
    {
    }

    public class DiagramItemsDeletingEventArgs : EventArgs
    {
        public DiagramItemsDeletingEventArgs(IEnumerable<DiagramItem> items)
        {
            Items = items;
        }

        public IEnumerable<DiagramItem> Items { get; }
    }

    public class DiagramCustomItemDragResultEventArgs : EventArgs
    {
    }

    public class DiagramBeforeItemsMovingEventArgs : EventArgs
    {
    }
}
