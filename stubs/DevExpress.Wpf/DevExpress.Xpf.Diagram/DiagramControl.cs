// Stand-in for DevExpress Xpf.Diagram: the diagram canvas control; item types that saved diagrams may hold are registered with it.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;

namespace DevExpress.Xpf.Diagram
{
    [System.Windows.Markup.ContentProperty("Items")]
    public partial class DiagramControl : Control
    {
        public System.Collections.ObjectModel.ObservableCollection<DiagramItem> Items { get; } = new System.Collections.ObjectModel.ObservableCollection<DiagramItem>();

        public double ZoomFactor { get; set; } = 1;

        /// <summary>Where crossing connectors are drawn with a jump.</summary>
        public DevExpress.Diagram.Core.LineJumpPlacement LineJumpPlacement { get; set; }

        /// <summary>Raised while items are dragged; the stand-in has no dragging of its own.</summary>
        public event EventHandler<DiagramItemsMovingEventArgs> ItemsMoving;

        private DiagramCommands commands;
        public DiagramCommands Commands => commands ?? (commands = new DiagramCommands(this));

        public DiagramTool PointerTool { get; } = new DiagramTool("Pointer");
        public DiagramTool PanTool { get; } = new DiagramTool("Pan");
        private DiagramTool activeTool;
        public DiagramTool ActiveTool
        {
            get => activeTool ?? PointerTool;
            set => activeTool = value;
        }

        /// <summary>Removes the items from the diagram.</summary>
        public void DeleteItems(IEnumerable<DiagramItem> items)
        {
            foreach (DiagramItem item in new List<DiagramItem>(items))
            {
                Items.Remove(item);
            }
        }

        /// <summary>Shows the print preview; the stand-in has no printing.</summary>
        public void ShowPrintPreview() { }

        /// <summary>Prints the diagram (no printer in the stand-in).</summary>
        public void Print() { }

        /// <summary>The stand-in draws nothing: its view is where it is, so the scrolling calls below keep it so.</summary>
        public void ScrollToPoint(System.Windows.Point point, System.Windows.HorizontalAlignment horizontalAlignment, System.Windows.VerticalAlignment verticalAlignment) { }

        public void AlignPage(System.Windows.HorizontalAlignment horizontalAlignment, System.Windows.VerticalAlignment verticalAlignment) { }

        public void BringItemsIntoView(IEnumerable<DiagramItem> items, DevExpress.Diagram.Core.BringIntoViewMode mode) { }

        public static DiagramItemTypeRegistrator ItemTypeRegistrator { get; } = new DiagramItemTypeRegistrator();

        protected virtual IEnumerable<IBarManagerControllerAction> CreateContextMenu() => new IBarManagerControllerAction[0];

        protected virtual IEnumerable<IBarManagerControllerAction> CreateContextToolBar() => new IBarManagerControllerAction[0];

        /// <summary>No menu opens when the diagram gives neither menu nor toolbar actions.</summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            if (CreateContextMenu() == null && CreateContextToolBar() == null) e.Handled = true;
            base.OnContextMenuOpening(e);
        }
    }

    public class DiagramItemTypeRegistrator
    {
        readonly HashSet<Type> types = new HashSet<Type>();

        public void Register(params Type[] itemTypes)
        {
            foreach (Type type in itemTypes) types.Add(type);
        }
    }
}
