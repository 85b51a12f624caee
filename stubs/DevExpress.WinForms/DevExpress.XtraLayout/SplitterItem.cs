// Stand-in for DevExpress XtraLayout: a splitter between layout items; it keeps the place the layout gives it.
using System;

namespace DevExpress.XtraLayout
{
    public enum SplitterItemResizeMode
    {
        Default,
        AllControls
    }

    public class SplitterItem : EmptySpaceItem
    {
        public event EventHandler PositionChanged;

        public SplitterItemResizeMode ResizeMode { get; set; }
    }
}
