// Stand-in for DevExpress Xpf.Core: the data of dragging grid records over a view and of finishing the drop.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public delegate void DragRecordOverEventHandler(object sender, DragRecordOverEventArgs e);

    public class DragRecordOverEventArgs : RoutedEventArgs
    {
        public DragDropEffects Effects { get; set; }

        /// <summary>What is dragged.</summary>
        public IDataObject Data { get; set; }

        /// <summary>Where the records go, next to the row under the pointer.</summary>
        public DropPosition DropPosition { get; set; }

        /// <summary>Whether the records come from another control than the one they are dragged over.</summary>
        public bool IsFromOutside { get; set; }

        /// <summary>The type of the dragged records (of the first one); null when nothing is dragged.</summary>
        public System.Type GetRecordType()
        {
            var records = Data?.GetData(typeof(object[])) as object[];
            return records != null && records.Length > 0 ? records[0]?.GetType() : null;
        }
    }

    /// <summary>Where dropped records go: before, after or inside the target row, or at the end.</summary>
    public enum DropPosition
    {
        Before,
        After,
        Inside,
        Append
    }

    public delegate void CompleteRecordDragDropEventHandler(object sender, CompleteRecordDragDropEventArgs e);

    public class CompleteRecordDragDropEventArgs : RoutedEventArgs
    {
        public DragDropEffects Effects { get; set; }

        /// <summary>The records that were dropped.</summary>
        public object[] Records { get; set; }
    }
}
