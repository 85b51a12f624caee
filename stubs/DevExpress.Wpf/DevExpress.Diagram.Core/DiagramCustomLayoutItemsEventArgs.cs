// Stand-in for DevExpress Diagram.Core: raised before a data-bound diagram lays out its generated items; Handled keeps its own layout.
using System;

namespace DevExpress.Diagram.Core
{
    public class DiagramCustomLayoutItemsEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}
