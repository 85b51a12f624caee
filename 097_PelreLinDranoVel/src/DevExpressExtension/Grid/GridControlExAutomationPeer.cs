/*
 * Automation peers and control subclasses that let UI Automation clients reach DevExpress grid and
 * tree list content. Each control subclass creates its own control peer, and those peers create
 * custom row and header peers. Row peers hand out one cached cell peer per column index, and cell
 * peers add automation peers for the visual elements found inside the cell element. The header
 * panel peer appends one cached band header peer per band, so repeated child queries return the
 * same peer objects. Row, cell and header peers build their names and automation ids from row
 * handles, column names and captions.
 */
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Automation;
using DevExpress.Xpf.Grid.Native;
using DevExpress.Xpf.Grid.TreeList;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace PelreLin.DranoVel.DevExpressExtension.Grid
{
    /// <summary>
    /// Control-level peer for the grid; it swaps in the extended row and header peers and otherwise
    /// keeps GridControlAutomationPeer behavior.
    /// </summary>
    public class GridControlExAutomationPeer : GridControlAutomationPeer
    {
        public GridControlExAutomationPeer(GridControl grid) : base(grid)
        {
        }

        /// <summary>
        /// Rows that the base peer builds through this override are GridRowExAutomationPeer
        /// instances, which cache their cell peers.
        /// </summary>
        protected override AutomationPeer CreateRowPeer(int rowHandle)
        {
            return new GridRowExAutomationPeer(rowHandle, GridControl);
        }

        protected override HeaderPanelAutomationPeerBase CreateHeaderPeer()
        {
            return new HeaderPanelExAutomationPeer(GridControl);
        }
    }

    /// <summary>
    /// Header panel peer that lists the base header children and then one BandHeaderAutomationPeer
    /// per band in DataControl.Bands.
    /// </summary>
    public class HeaderPanelExAutomationPeer : HeaderPanelAutomationPeer
    {
        /// <summary>
        /// Band peers keyed by VisibleIndex, not by band. A peer is created only the first time an
        /// index is seen and is reused on later child queries, so it stays bound to the band object
        /// that held that index at that time.
        /// </summary>
        private Dictionary<int, BandHeaderAutomationPeer> bands;

        public HeaderPanelExAutomationPeer(GridControl gridControl) : base(gridControl)
        {
            bands = new Dictionary<int, BandHeaderAutomationPeer>();
        }

        /// <summary>
        /// The base list is extended in place, and band peers follow the base children in the order
        /// of DataControl.Bands. With no bands, the base list is returned unchanged.
        /// </summary>
        protected override List<AutomationPeer> GetChildrenCore()
        {
            var childrens = base.GetChildrenCore();

            foreach (var band in DataControl.Bands)
            {
                // The out value of TryGetValue is not used. The peer is read back through the
                // indexer below, so both branches add the cached instance.
                if (!bands.TryGetValue(band.VisibleIndex, out var bandPeer))
                    bands[band.VisibleIndex] = new BandHeaderAutomationPeer(DataControl, band);

                childrens.Add(bands[band.VisibleIndex]);
            }

            return childrens;
        }
    }

    /// <summary>
    /// Virtual peer for one band header: it reports HeaderItem, offers no patterns and no children,
    /// and looks up its visual header each time it is needed.
    /// </summary>
    public class BandHeaderAutomationPeer : GridControlVirtualElementAutomationPeerBase
    {
        private GridControlBand band;
        private GridControl dataControl;

        public BandHeaderAutomationPeer(GridControl dataControl, GridControlBand band) : base(dataControl)
        {
            this.dataControl = dataControl;
            this.band = band;
        }

        /// <summary>
        /// Returning null for every pattern means clients cannot act on the band header through
        /// this peer.
        /// </summary>
        public override object GetPattern(PatternInterface patternInterface) => null;

        override protected AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.HeaderItem;

        protected override List<AutomationPeer> GetChildrenCore() => null;
       
        protected override System.Windows.FrameworkElement GetFrameworkElement()
        {
            // Takes the first BaseGridHeader among the grid's visual children whose DataContext is
            // this band, and yields null when none matches.
            return dataControl.GetVisualChildren().OfType<BaseGridHeader>().Where(x => x.DataContext == band).FirstOrDefault();
        }

        /// <summary>
        /// Empty string when the band or its caption is null; otherwise the caption's ToString, so
        /// a non-string caption shows in its string form.
        /// </summary>
        protected override string GetNameCore() => band != null && band.HeaderCaption != null ? band.HeaderCaption.ToString() : string.Empty;
    }


    /// <summary>
    /// Row peer that caches its cell peers and names itself by row handle.
    /// </summary>
    public class GridRowExAutomationPeer : GridRowAutomationPeer
    {
        /// <summary>
        /// One cell peer per column index for the life of this row peer; entries are never removed.
        /// </summary>
        private Dictionary<int, GridCellExAutomationPeer> cellPeers;

        public GridRowExAutomationPeer(int rowHandle, DataControlBase dataControl) : base(rowHandle, dataControl)
        {
            cellPeers = new Dictionary<int, GridCellExAutomationPeer>();
        }
        /// <summary>
        /// Lookup-or-create: the first request for a column index builds a GridCellExAutomationPeer
        /// with this row's handle and stores it, and later requests return that same object.
        /// </summary>
        protected override GridCellAutomationPeer GetCellPeer(int columnIndex, bool force = false)
        {
            GridCellExAutomationPeer cellPeer = null;
            if (!cellPeers.TryGetValue(columnIndex, out cellPeer))
            {
                cellPeer = new GridCellExAutomationPeer(RowHandle, columnIndex, DataControl);
                cellPeers[columnIndex] = cellPeer;
            }
            return cellPeer;

        }

        /// <summary>
        /// Name and automation id are the same text; row handle 3 gives "Row 3".
        /// </summary>
        protected override string GetNameCore() => $"Row {RowHandle}";

        protected override string GetAutomationIdCore() => $"Row {RowHandle}";
    }

    /// <summary>
    /// Cell peer that adds, as extra children, the automation peers of elements inside the cell's
    /// visual element.
    /// </summary>
    public class GridCellExAutomationPeer : GridCellAutomationPeer
    {
        public GridCellExAutomationPeer(int rowHandle, int columnIndex, DataControlBase dataControl) : base(rowHandle, columnIndex, dataControl)
        {
        }

        /// <summary>
        /// Visitor used by Iterate; returning true stops the whole walk.
        /// </summary>
        private delegate bool IteratorCallback(AutomationPeer peer);

        /// <summary>
        /// Starts from the base children and appends the peers found under the cell element. When
        /// the view gives no element, Iterate does nothing and only the base children are returned.
        /// </summary>
        protected override List<AutomationPeer> GetChildrenCore()
        {
            var children = base.GetChildrenCore();
            DependencyObject element = null;

            // Only GridControl and TreeListControl views resolve the cell element here. For any
            // other data control, the method returns null instead of the base list.
            if (DataControl is GridControl)
                element = (DataControl as GridControl).View.GetCellElementByRowHandleAndColumn(RowHandle, Column);
            else if (DataControl is TreeListControl)
                element = (DataControl as TreeListControl).View.GetCellElementByRowHandleAndColumn(RowHandle, Column);
            else 
                return null;

               
            // The callback always returns false, so the walk never stops early and every peer
            // Iterate finds is added.
            Iterate(element, (AutomationPeer peer) => {
                children.Add(peer);
                return false;
            });

            return children;
        }

        /// <summary>
        /// Depth-first walk of the visual tree below parent. A child that yields an automation
        /// peer, as a UIElement or a UIElement3D, is handed to the callback and its subtree is
        /// skipped. A child with no peer is searched recursively. A null parent returns false.
        /// </summary>
        private static bool Iterate(DependencyObject parent, IteratorCallback callback)
        {
            bool stop = false;

            if (parent != null)
            {
                var childsCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
                // The !stop check ends this loop once the callback or a nested call reports stop,
                // and the true value then passes back up through every recursion level.
                for (int i = 0; i < childsCount && !stop; i++)
                {
                    var childDependency = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);

                    if (childDependency is System.Windows.UIElement)
                    {
                        if (System.Windows.Automation.Peers.UIElementAutomationPeer.CreatePeerForElement((System.Windows.UIElement)childDependency) is System.Windows.Automation.Peers.AutomationPeer peer)
                        {
                            stop = callback(peer);
                            // continue skips both the 3D check and the recursion, so the
                            // descendants of an element that has a peer are left to that peer.
                            continue;
                        }
                    }

                    if (childDependency is System.Windows.UIElement3D)
                    {
                        if (System.Windows.Automation.Peers.UIElement3DAutomationPeer.CreatePeerForElement((System.Windows.UIElement3D)childDependency) is System.Windows.Automation.Peers.AutomationPeer peer)
                        {
                            stop = callback(peer);
                            continue;
                        }
                    }

                    // Reached only when the child produced no peer, for example a Visual that is
                    // neither UIElement nor UIElement3D, or one for which CreatePeerForElement
                    // returned null.
                    stop = Iterate(childDependency, callback);
                }
            }
            return stop;
        }

        /// <summary>
        /// The name is read through this peer's own IValueProvider.Value, so it matches what the
        /// Value pattern reports.
        /// </summary>
        protected override string GetNameCore() => ((IValueProvider)this).Value;

        /// <summary>
        /// Uses Column.Name only; row 3 in a column named Price gives "Row 3, Column Price".
        /// </summary>
        protected override string GetAutomationIdCore() => $"Row {RowHandle}, Column {Column.Name}";
    }

    /// <summary>
    /// Tree list counterpart of GridCellExAutomationPeer with the same child walk. It differs in
    /// keeping the base children for unknown control types and in its automation id fallback.
    /// </summary>
    public class TreeListCellExAutomationPeer : GridCellAutomationPeer
    {
        public TreeListCellExAutomationPeer(int rowHandle, int columnIndex, DataControlBase dataControl) : base(rowHandle, columnIndex, dataControl)
        {
        }

        private delegate bool IteratorCallback(AutomationPeer peer);

        /// <summary>
        /// There is no early return here: for a data control that is neither grid nor tree list,
        /// element stays null and the base children are returned.
        /// </summary>
        protected override List<AutomationPeer> GetChildrenCore()
        {
            var children = base.GetChildrenCore();
            DependencyObject element = null;

            if (DataControl is GridControl)
                element = (DataControl as GridControl).View.GetCellElementByRowHandleAndColumn(RowHandle, Column);
            else if (DataControl is TreeListControl)
                element = (DataControl as TreeListControl).View.GetCellElementByRowHandleAndColumn(RowHandle, Column);

            // The callback never stops the walk, so every peer-bearing element found is appended.
            Iterate(element, (AutomationPeer peer) => {
                children.Add(peer);
                return false;
            });

            return children;
        }

        /// <summary>
        /// Same walk as in the grid cell peer: a child with a peer is reported and not descended,
        /// and any other child is searched recursively.
        /// </summary>
        private static bool Iterate(DependencyObject parent, IteratorCallback callback)
        {
            bool stop = false;

            if (parent != null)
            {
                var childsCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < childsCount && !stop; i++)
                {
                    var childDependency = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);

                    if (childDependency is System.Windows.UIElement)
                    {
                        if (System.Windows.Automation.Peers.UIElementAutomationPeer.CreatePeerForElement((System.Windows.UIElement)childDependency) is System.Windows.Automation.Peers.AutomationPeer peer)
                        {
                            stop = callback(peer);
                            continue;
                        }
                    }

                    if (childDependency is System.Windows.UIElement3D)
                    {
                        if (System.Windows.Automation.Peers.UIElement3DAutomationPeer.CreatePeerForElement((System.Windows.UIElement3D)childDependency) is System.Windows.Automation.Peers.AutomationPeer peer)
                        {
                            stop = callback(peer);
                            continue;
                        }
                    }

                    stop = Iterate(childDependency, callback);
                }
            }
            return stop;
        }

        protected override string GetNameCore() => ((IValueProvider)this).Value;

        protected override string GetAutomationIdCore()
        {
            // Falls back to FieldName when Name is null or empty; an empty Name with FieldName
            // "Qty" on row 2 gives "Row 2, Column Qty".
            string columnName = string.IsNullOrEmpty(this.Column.Name) ? this.Column.FieldName : this.Column.Name;
            return $"Row {RowHandle}, Column {columnName}";
        }
    }


    /// <summary>
    /// Tree list subclass that disables DXSerializer and supplies TreeListControlExAutomationPeer
    /// as its peer.
    /// </summary>
    public class TreeListControlEx : TreeListControl
    {
        public TreeListControlEx()
        {
            DXSerializer.SetEnabled(this, false);
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new TreeListControlExAutomationPeer(this);
        }

        /// <summary>
        /// Exposes the control's AutomationPeer property to code outside the class.
        /// </summary>
        public AutomationPeer GetPeer()
        {
            return AutomationPeer;
        }

    }

    /// <summary>
    /// Control-level tree list peer that substitutes TreeListRowExAutomationPeer for rows.
    /// </summary>
    public class TreeListControlExAutomationPeer : TreeListControlAutomationPeer
    {
        public TreeListControlExAutomationPeer(TreeListControl grid) : base(grid)
        {
        }

        protected override AutomationPeer CreateRowPeer(int rowHandle)
        {
            // The custom row peer is used only when the tree list has a View; without one, the
            // base row peer is created.
            if (this.TreeListControl.View != null)
            {
                return new TreeListRowExAutomationPeer(rowHandle, this.TreeListControl);
            }

            return base.CreateRowPeer(rowHandle);
        }
    }


    /// <summary>
    /// Tree list row peer that caches its cell peers and adds a peer for the row's CheckEdit.
    /// </summary>
    public class TreeListRowExAutomationPeer : TreeListRowAutomationPeer
    {
        /// <summary>
        /// One TreeListCellExAutomationPeer per column index, filled lazily by GetCellPeer.
        /// </summary>
        private readonly Dictionary<int, TreeListCellExAutomationPeer> cellPeers;

        public TreeListRowExAutomationPeer(int rowHandle, DataControlBase dataControl) : base(rowHandle, dataControl)
        {
            cellPeers = new Dictionary<int, TreeListCellExAutomationPeer>();
        }
        /// <summary>
        /// Same lookup-or-create cache as the grid row peer, but it produces tree list cell peers.
        /// </summary>
        protected override GridCellAutomationPeer GetCellPeer(int columnIndex, bool force = false)
        {
            TreeListCellExAutomationPeer cellPeer = null;
            if (!cellPeers.TryGetValue(columnIndex, out cellPeer))
            {
                cellPeer = new TreeListCellExAutomationPeer(RowHandle, columnIndex, DataControl);
                cellPeers[columnIndex] = cellPeer;
            }
            return cellPeer;

        }

        /// <summary>
        /// Appends at most one extra child: a new CheckEditAutomationPeer for the first CheckEdit
        /// among the tree list's visual children whose DataContext is this row's RowData.Row. With
        /// no match, the base children are returned as they are.
        /// </summary>
        protected override List<AutomationPeer> GetChildrenCore() {
            var result = base.GetChildrenCore();

            var checkEdit = DataControl.GetVisualChildren().OfType<DevExpress.Xpf.Editors.CheckEdit>().FirstOrDefault(ce => ce.DataContext == RowData.Row);
            if (checkEdit != null)
                result.Add(new DevExpress.Xpf.Editors.Automation.CheckEditAutomationPeer(checkEdit));

            return result;
        }

        /// <summary>
        /// Name and id both start with the control's ToString; a null DataControl leaves that part
        /// empty, so row 5 gives ", Row 5".
        /// </summary>
        protected override string GetNameCore() => $"{DataControl?.ToString()}, Row {RowHandle}";

        protected override string GetAutomationIdCore() => $"{DataControl?.ToString()}, Row {RowHandle}";

    }


}
