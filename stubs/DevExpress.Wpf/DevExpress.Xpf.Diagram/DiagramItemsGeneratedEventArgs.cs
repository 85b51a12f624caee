// Stand-in for DevExpress Xpf.Diagram: raised after a data-bound diagram has made its items.
using System;

namespace DevExpress.Xpf.Diagram
{
    public class DiagramItemsGeneratedEventArgs : EventArgs
    {
        public DiagramItemsGeneratedEventArgs(System.Collections.Generic.IEnumerable<DiagramItem> generatedItems)
        {
            GeneratedItems = new System.Collections.ObjectModel.ReadOnlyCollection<DiagramItem>(new System.Collections.Generic.List<DiagramItem>(generatedItems));
        }

        /// <summary>The items made from the bound data.</summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<DiagramItem> GeneratedItems { get; }
    }
}
