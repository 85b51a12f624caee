// Stand-in for DevExpress Xpf.Grid drag and drop of tree list rows: the arguments of DragOver and Drop.
using System.Collections;
using System.Windows;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid.DragDrop;

namespace DevExpress.Xpf.Grid
{
    public class TreeListDragOverEventArgs : RoutedEventArgs
    {
        public IList DraggedRows { get; set; }

        public TreeListDragDropManager Manager { get; set; }

        public DropTargetType DropTargetType { get; set; }

        public TreeListNode TargetNode { get; set; }

        public bool AllowDrop { get; set; }

        public bool ShowDragInfo { get; set; } = true;
    }

    public class TreeListDropEventArgs : RoutedEventArgs
    {
        public IList DraggedRows { get; set; }

        public TreeListDragDropManager Manager { get; set; }

        public DropTargetType DropTargetType { get; set; }

        public TreeListNode TargetNode { get; set; }
    }

    public delegate void TreeListCopyingToClipboardEventHandler(object sender, TreeListCopyingToClipboardEventArgs e);

    public class TreeListCopyingToClipboardEventArgs : CopyingToClipboardEventArgs
    {
    }
}

namespace DevExpress.Xpf.Grid.DragDrop
{
    /// <summary>The drag-drop manager of a tree list: the control whose rows are dragged.</summary>
    public class TreeListDragDropManager
    {
        public TreeListControl TreeList { get; set; }
    }
}

namespace DevExpress.Xpf.Core.Native
{
    public enum DropTargetType
    {
        None,
        InsertRowsAfter,
        InsertRowsBefore,
        InsertRowsIntoGroup,
        InsertRowsIntoNode,
        DataArea
    }
}
