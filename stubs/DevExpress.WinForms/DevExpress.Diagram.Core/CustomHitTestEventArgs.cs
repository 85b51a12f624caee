// Stand-in for DevExpress Diagram.Core: the question whether an item may be hit at a point.
using System;

namespace DevExpress.Diagram.Core
{
    public class CustomHitTestEventArgs : EventArgs
    {
        public CustomHitTestEventArgs(object item) { Item = item; }

        public object Item { get; }
        public bool Result { get; set; } = true;
    }
}
