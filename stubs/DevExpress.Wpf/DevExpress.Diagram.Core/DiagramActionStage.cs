// Stand-in for DevExpress Diagram.Core: the stage of a drag on a diagram, and the data of an in-place edit about to start.
using System;

namespace DevExpress.Diagram.Core
{
    public enum DiagramActionStage
    {
        Start,
        Continue,
        Finished,
        Canceled
    }

    public class DiagramShowingEditorEventArgs : EventArgs
    {
        public DiagramShowingEditorEventArgs(DevExpress.Xpf.Diagram.DiagramItem item)
        {
            Item = item;
        }

        public DevExpress.Xpf.Diagram.DiagramItem Item { get; }

        public bool Cancel { get; set; }
    }
}
