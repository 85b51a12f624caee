// Stand-in for DevExpress Xpf.Core: the data of starting to drag grid records and of dropping them.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public delegate void StartRecordDragEventHandler(object sender, StartRecordDragEventArgs e);

    /// <summary>Raised when the user starts dragging records; AllowDrag lets the drag go on.</summary>
    public class StartRecordDragEventArgs : RoutedEventArgs
    {
        public bool AllowDrag { get; set; }
    }

    public delegate void DropRecordEventHandler(object sender, DropRecordEventArgs e);

    public class DropRecordEventArgs : RoutedEventArgs
    {
        public DragDropEffects Effects { get; set; }

        /// <summary>What is dropped.</summary>
        public IDataObject Data { get; set; }

        /// <summary>The row the records are dropped on.</summary>
        public int TargetRowHandle { get; set; }

        public DropPosition DropPosition { get; set; }
    }
}
