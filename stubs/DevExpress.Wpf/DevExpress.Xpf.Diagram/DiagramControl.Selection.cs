// Stand-in for DevExpress Xpf.Diagram: the diagram control's selection, zoom limits, events and the virtual steps
// that derived controls override; the stand-in lays out nothing, so routing calls keep the connectors' points.
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Diagram.Core;

namespace DevExpress.Xpf.Diagram
{
    public partial class DiagramControl
    {
        public double MaxZoomFactor { get; set; } = 10;

        public double MinZoomFactor { get; set; } = 0.1;

        public event EventHandler<DiagramZoomFactorChangedEventArgs> ZoomFactorChanged;
        public event EventHandler<DiagramSelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<DiagramAddingNewItemEventArgs> AddingNewItem;
        public event EventHandler<DiagramItemInitializingEventArgs> ItemInitializing;
        public event EventHandler<DiagramQueryConnectionPointsEventArgs> QueryConnectionPoints;
        public event EventHandler<DiagramQueryItemsActionEventArgs> QueryItemsAction;
        public event EventHandler<DiagramQueryItemSnappingEventArgs> QueryItemSnapping;
        public event EventHandler<DiagramCustomCursorEventArgs> CustomCursor;
        public event EventHandler<DiagramBeforeItemsMovingEventArgs> BeforeItemsMoving;
        public event EventHandler<DiagramCustomItemDragResultEventArgs> CustomItemDragResult;

        /// <summary>The selected items, in the order they were selected.</summary>
        public IList<DiagramItem> SelectedItems => Items.Where(i => i.IsSelected).ToList();

        public DiagramItem PrimarySelection => SelectedItems.FirstOrDefault();

        public DiagramController Controller { get; } = new DiagramController();

        public void SelectItem(DiagramItem item)
        {
            SelectItems(new[] { item });
        }

        public void SelectItems(IEnumerable<DiagramItem> items)
        {
            var selected = new HashSet<DiagramItem>(items);
            foreach (DiagramItem item in Items) item.IsSelected = selected.Contains(item);
            SelectionChanged?.Invoke(this, new DiagramSelectionChangedEventArgs());
        }

        public void SelectAll()
        {
            SelectItems(Items);
        }

        public void ClearSelection()
        {
            SelectItems(new DiagramItem[0]);
        }

        public void BringSelectionIntoView(BringIntoViewMode mode) { }
        public void BringSelectionIntoView() { } // no-mode form called by 093

        /// <summary>Moves the items to the end of the item list, which is drawn last (on top).</summary>
        public void BringItemsToFront(IEnumerable<DiagramItem> items)
        {
            foreach (DiagramItem item in items.ToList())
            {
                if (Items.Remove(item)) Items.Add(item);
            }
        }

        /// <summary>The stand-in neither scrolls nor zooms its page: a control point is a document point scaled by the zoom.</summary>
        public System.Windows.Point PointToDocument(System.Windows.Point point)
        {
            return new System.Windows.Point(point.X / ZoomFactor, point.Y / ZoomFactor);
        }

        public void UpdateConnectorsRoute(IEnumerable<DiagramConnector> connectors) { }

        protected virtual DiagramConnector CreateConnector() => new DiagramConnector();

        protected virtual void OnDeletingItems(DiagramDeletingItemsEventArgs e) { }

        protected virtual void OnItemsDeleting(DiagramItemsDeletingEventArgs e) { }

        protected virtual void OnItemsChanged(DiagramItemsChangedEventArgs e) { }

        protected void OnZoomFactorChanged(double oldValue, double newValue)
        {
            ZoomFactorChanged?.Invoke(this, new DiagramZoomFactorChangedEventArgs(oldValue, newValue));
        }
    }

    /// <summary>Holds the routing strategies registered per connector type.</summary>
    public class DiagramController
    {
        public Dictionary<ConnectorType, object> RoutingStrategies { get; } = new Dictionary<ConnectorType, object>();

        public void RegisterRoutingStrategy(ConnectorType type, object strategy)
        {
            RoutingStrategies[type] = strategy;
        }

        /// <summary>Whether the text of the selected item is being edited in place.</summary>
        public bool IsInplaceEditing { get; private set; }

        public void StartInplaceEditing() { IsInplaceEditing = true; }

        public void FinishInplaceEditing() { IsInplaceEditing = false; }
    }

    public partial class DiagramItem
    {
        public List<DiagramConnector> IncomingConnectors { get; } = new List<DiagramConnector>();

        public List<DiagramConnector> OutgoingConnectors { get; } = new List<DiagramConnector>();
    }

    public partial class DiagramConnector
    {
        public DiagramItem BeginItem { get; set; }

        public static readonly System.Windows.DependencyProperty EndItemProperty =
            System.Windows.DependencyProperty.Register(nameof(EndItem), typeof(DiagramItem), typeof(DiagramConnector));

        public DiagramItem EndItem
        {
            get { return (DiagramItem)GetValue(EndItemProperty); }
            set { SetValue(EndItemProperty, value); }
        }

        public int BeginItemPointIndex { get; set; } = -1;

        public static readonly System.Windows.DependencyProperty EndItemPointIndexProperty =
            System.Windows.DependencyProperty.Register(nameof(EndItemPointIndex), typeof(int), typeof(DiagramConnector), new System.Windows.FrameworkPropertyMetadata(-1));

        public int EndItemPointIndex
        {
            get { return (int)GetValue(EndItemPointIndexProperty); }
            set { SetValue(EndItemPointIndexProperty, value); }
        }

        public DiagramPointCollection Points { get; set; } = new DiagramPointCollection();
    }
}
