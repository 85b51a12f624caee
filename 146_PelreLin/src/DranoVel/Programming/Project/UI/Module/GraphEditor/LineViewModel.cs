/*
 * Builds and maintains the view model for a branch line in the chart editor, made either from two
 * items joined on the canvas or from a stored graph object read from the worksheet. Either way,
 * the line's kind (selection or simultaneous, divergence or convergence) is fixed from its inputs.
 * A line built from two items holds them in a pending list until InitUpdateLineSourceData creates
 * its in/out connector and links them through AddLinkItem. Each link builds source data ordered
 * from upper item to lower, hands it to both ends, re-spreads the points with UpdatePointData and
 * raises UpdateConnectData. When a branch connector reports its link removed, that connector is
 * dropped, and a line with no branches left asks its host to remove it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// A branch line of the chart: one in/out point joins the single item on one side, and the
    /// branches on the other side join items of one kind (steps on a simultaneous line,
    /// transitions on a selection line). A divergence has its in/out point on top (In), a
    /// convergence at the bottom (Out).
    /// </summary>
    public class LineViewModel : SFCItemViewModelBase
    {
        /// <summary>
        /// Stored model object for the line; created by CreateGraphObject or passed in from the
        /// worksheet, and set to null on dispose.
        /// </summary>
        private BaseGraphObject lineGraphObject;
        private DiversionLineType lineType;
        private ItemType diversionLineItemType = ItemType.Step;
        /// <summary>
        /// Item and point-index pairs recorded by the two-item constructor, because no connectors
        /// exist yet; InitUpdateLineSourceData consumes and clears them.
        /// </summary>
        private readonly List<Tuple<SFCItemViewModelBase, int>> pendingLinks = new List<Tuple<SFCItemViewModelBase, int>>();

        /// <summary>
        /// Raised after every link made by AddLinkItem, carrying the new source data.
        /// </summary>
        public event Action<SFCLineSourceData> UpdateConnectData;
        /// <summary>
        /// Asked on selection whether the selected item is this line; only a true answer re-spreads
        /// the points.
        /// </summary>
        public event Func<LineViewModel, bool> CheckSelectItemIsSelfEvent;
        /// <summary>
        /// Lets the host report that it is already deleting this line, so the line does not request
        /// its own removal a second time.
        /// </summary>
        public event Func<LineViewModel, bool> CheckIsRemovingEvent;
        public event Action<LineViewModel> RemoveSelfEvent;

        /// <summary>
        /// A line drawn by a connector whose two ends are both branches.
        /// </summary>
        public LineViewModel(DevExpress.Xpf.Diagram.DiagramConnector connector)
            : this(connector.BeginItem.DataContext as SFCItemViewModelBase, connector.BeginItemPointIndex,
                  connector.EndItem.DataContext as SFCItemViewModelBase, connector.EndItemPointIndex,
                  (connector.BeginItem.DataContext as SFCItemViewModelBase).PointOffset)
        {
        }

        /// <summary>
        /// A line between two branch items of one kind: the kind gives selection (transitions) or
        /// simultaneous (steps), and the begin point gives convergence (its Out point, the branch
        /// stands above) or divergence (its In point).
        /// </summary>
        public LineViewModel(SFCItemViewModelBase beginitem, int beginindex, SFCItemViewModelBase enditem, int endindex, double offset)
            : base(null)
        {
            // A hybrid begin item defers to the end item's type; for example, a Hybrid begin and a
            // Transition end give a Transition line, and any kind other than Transition falls back
            // to Step.
            ItemType kind = beginitem.SFCItemType == ItemType.Hybrid ? enditem.SFCItemType : beginitem.SFCItemType;
            diversionLineItemType = kind == ItemType.Transition ? ItemType.Transition : ItemType.Step;
            // The begin point decides the direction: an Out point means the branches stand above,
            // so the line is a convergence.
            bool convergence = beginitem.GetTypeFromIndex(beginindex) == ConnectPointType.Out;
            if (diversionLineItemType == ItemType.Transition)
            {
                lineType = convergence ? DiversionLineType.SelectionConvergence : DiversionLineType.SelectionDivergence;
            }
            else
            {
                lineType = convergence ? DiversionLineType.SimultaneousConvergence : DiversionLineType.SimultaneousDivergence;
            }

            PointOffset = offset;
            double left = Math.Min(beginitem.Position.X, enditem.Position.X);
            // Example: begin at Y=100 and end at Y=120, both 40 high; a convergence gets y =
            // max(140, 160) + 10 = 170, and a divergence gets y = min(100, 120) - 10 = 90.
            double y = convergence ? Math.Max(beginitem.Position.Y + beginitem.UIHeight, enditem.Position.Y + enditem.UIHeight) + 10
                                   : Math.Min(beginitem.Position.Y, enditem.Position.Y) - 10;
            SetPosition(left, y);
            // Example: items at X=50 and X=200 with widths 80 and 60 give 150 + 80 = 230;
            // UpdatePointData recomputes this once links exist.
            UIWidth = Math.Abs(beginitem.Position.X - enditem.Position.X) + Math.Max(beginitem.UIWidth, enditem.UIWidth);
            // Runs after SetPosition, so the new graph object takes the line's current position
            // and ID.
            CreateGraphObject();
            // This constructor creates no connectors and subscribes no position handler; both are
            // left to InitUpdateLineSourceData.
            pendingLinks.Add(Tuple.Create(beginitem, beginindex));
            pendingLinks.Add(Tuple.Create(enditem, endindex));
        }

        /// <summary>
        /// A line read from the worksheet; its links are made by the canvas from the model's connections.
        /// </summary>
        public LineViewModel(BaseGraphObject graphobj)
            : base(null)
        {
            lineGraphObject = graphobj;
            // Anything that is not one of the first three types is treated as a simultaneous
            // convergence.
            if (graphobj is SelectionDivergence)
            {
                lineType = DiversionLineType.SelectionDivergence;
            }
            else if (graphobj is SelectionConvergence)
            {
                lineType = DiversionLineType.SelectionConvergence;
            }
            else if (graphobj is SimultaneousDivergence)
            {
                lineType = DiversionLineType.SimultaneousDivergence;
            }
            else
            {
                lineType = DiversionLineType.SimultaneousConvergence;
            }

            // Derived from lineType, so a selection line's branches are transitions and every
            // other line's branches are steps.
            diversionLineItemType = IsSelection ? ItemType.Transition : ItemType.Step;
            ID = graphobj.GlobalId;
            SetPosition(graphobj.GraphPosition.X, graphobj.GraphPosition.Y);
            // Creating the connector and subscribing here leaves InOrOutConnector non-null, so
            // InitUpdateLineSourceData skips both and does not subscribe twice.
            CreateInOrOutConnector();
            PropertyChanged += LineViewModel_PropertyChanged;
        }

        public override ItemType SFCItemType => ItemType.Line;

        public override IXMLObject GraphObject => lineGraphObject;

        public DiversionLineType LineType => lineType;

        /// <summary>
        /// Kind of the items on the branches.
        /// </summary>
        public ItemType DiversionLineItemType => diversionLineItemType;

        public bool IsStepType => diversionLineItemType == ItemType.Step;

        public bool IsTransitionType => diversionLineItemType == ItemType.Transition;

        /// <summary>
        /// The line's own point type on the in/out side.
        /// </summary>
        public ConnectPointType ConnectPointType => IsConvergence ? ConnectPointType.Out : ConnectPointType.In;

        /// <summary>
        /// A convergence meets its single item with the Out connector at the bottom, and a
        /// divergence with the In connector on top.
        /// </summary>
        public SFCConnectorBase InOrOutConnector => IsConvergence ? (SFCConnectorBase)connectorOut : connectorIn;

        /// <summary>
        /// Falls back to Guid.Empty while the in/out connector does not exist yet.
        /// </summary>
        public Guid InOrOutLineID => InOrOutConnector?.LinkItmeID ?? Guid.Empty;

        public SFCItemViewModelBase InOrOutItem => InOrOutConnector?.LinkItem;

        /// <summary>
        /// Gives -1 while the in/out connector does not exist yet.
        /// </summary>
        public int InOrOutItemIndex => InOrOutConnector?.OwnerLinkIndex ?? -1;

        /// <summary>
        /// Number of linked branches.
        /// </summary>
        public int ItemCount => BranchConnectors.Count(item => item.LinkSourceData != null);

        /// <summary>
        /// The last linked branch connector.
        /// </summary>
        public SFCConnectorBase LastConnector => BranchConnectors.LastOrDefault(item => item.LinkSourceData != null);

        private bool IsConvergence => lineType == DiversionLineType.SelectionConvergence || lineType == DiversionLineType.SimultaneousConvergence;

        private bool IsSelection => lineType == DiversionLineType.SelectionConvergence || lineType == DiversionLineType.SelectionDivergence;

        private IEnumerable<SFCConnectorBase> BranchConnectors
        {
            get
            {
                // Branches are the In connectors of a convergence or the Out connectors of a
                // divergence; before the connectors are created this yields an empty sequence.
                return IsConvergence ? (IEnumerable<SFCConnectorBase>)(connectorIns ?? Enumerable.Empty<SFCConnectorIn>())
                                     : (connectorOuts ?? Enumerable.Empty<SFCConnectorOut>());
            }
        }

        public IEnumerable<SFCItemViewModelBase> GetLinkSFCItemsWithoutInorOutItem()
        {
            // Returns a list built at once, so later changes to the branch collections do not
            // alter it.
            return BranchConnectors.Where(item => item.LinkSourceData != null).Select(item => item.LinkItem).ToList();
        }

        /// <summary>
        /// Links the items the line was created with; called once the canvas knows the line.
        /// </summary>
        public void InitUpdateLineSourceData()
        {
            // Only a line built from two items reaches this branch, because its constructor
            // created no connector.
            if (InOrOutConnector == null)
            {
                CreateInOrOutConnector();
                PropertyChanged += LineViewModel_PropertyChanged;
            }

            foreach (var link in pendingLinks)
            {
                AddLinkItem(link.Item1, link.Item2);
            }
            // Clearing the list means a second call links nothing again.
            pendingLinks.Clear();
        }

        /// <summary>
        /// Links a branch drawn by a connector.
        /// </summary>
        public void AddLinkItem(DevExpress.Xpf.Diagram.DiagramConnector connector)
        {
            var item = connector.BeginItem.DataContext as SFCItemViewModelBase;
            // Whichever end of the connector is not this line is linked, using that end's own
            // point index.
            if (item == this)
            {
                item = connector.EndItem.DataContext as SFCItemViewModelBase;
                AddLinkItem(item, connector.EndItemPointIndex);
            }
            else
            {
                AddLinkItem(item, connector.BeginItemPointIndex);
            }
        }

        /// <summary>
        /// An item of the line's kind (or a hybrid on a step line) becomes a new branch; another
        /// item joins the free in/out point.
        /// </summary>
        public void AddLinkItem(SFCItemViewModelBase item, int index)
        {
            // Example: on a step line a Hybrid item counts as a branch; on a transition line a
            // Hybrid item goes to the in/out point instead.
            bool isBranch = item.SFCItemType == diversionLineItemType || (IsStepType && item.SFCItemType == ItemType.Hybrid);
            SFCConnectorBase own;
            // A non-branch item also gets a new branch connector when the in/out point is already
            // linked, so an existing in/out link is never overwritten.
            if (isBranch || InOrOutConnector.LinkSourceData != null)
            {
                own = AddBranchConnector();
            }
            else
            {
                own = InOrOutConnector;
            }

            // Data flows from the upper item to the lower one.
            bool lineIsUpper = own.ConnectorType == ConnectPointType.Out;
            // When the line's connector is Out, the line is the upper end and is passed first with
            // its own point index; otherwise the item comes first.
            SFCLineSourceData data = lineIsUpper ? new SFCLineSourceData(this, item, own.OwnerLinkIndex, index)
                                                 : new SFCLineSourceData(item, this, index, own.OwnerLinkIndex);
            own.SetLineSourceData(data);
            // Branch items take the raw point index, while other items take the point type
            // resolved from that index.
            if (item.SFCItemType == ItemType.Branch)
            {
                item.SetConnectData(data, index);
            }
            else
            {
                item.SetConnectData(data, item.GetTypeFromIndex(index));
            }

            // The points are placed before listeners are told about the new link.
            UpdatePointData();
            UpdateConnectData?.Invoke(data);
            RaisePropertyChanged("ConnectPoints");
        }

        /// <summary>
        /// Places the points over the linked items and stretches the line across them.
        /// </summary>
        public void UpdatePointData()
        {
            // The in/out connector and the branch connectors are all included, as long as they
            // have a linked item.
            var items = ConnectorList.Where(item => item.LinkItem != null).ToList();
            if (items.Count == 0)
            {
                return;
            }

            double left = items.Min(item => item.LinkItem.Position.X);
            double right = items.Max(item => item.LinkItem.Position.X + item.LinkItem.UIWidth);
            // At least 1, so the division below never divides by zero.
            double width = Math.Max(right - left, 1);
            if (left != Position.X)
            {
                SetPosition(new Point(left, Position.Y), true);
            }
            UIWidth = width;
            foreach (var conn in items)
            {
                // Example: left=50, width=230, item X=200 with a point offset of 30 give x=180 and
                // a ratio of about 0.78; results are clamped to the range 0 to 1.
                double x = conn.LinkItem.Position.X + conn.LinkItem.PointOffset - left;
                conn.SetOwnerPointX(Math.Min(Math.Max(x / width, 0), 1));
            }
            RaisePropertyChanged("ConnectPoints");
        }

        private void CreateInOrOutConnector()
        {
            if (IsConvergence)
            {
                connectorOut = new SFCConnectorOut(this);
                connectorOut.PropertyChanged += Connector_PropertyChanged;
                // The opposite side starts with an empty branch collection that AddBranchConnector
                // fills.
                connectorIns = new System.Collections.ObjectModel.ObservableCollection<SFCConnectorIn>();
            }
            else
            {
                connectorIn = new SFCConnectorIn(this);
                connectorIn.PropertyChanged += Connector_PropertyChanged;
                connectorOuts = new System.Collections.ObjectModel.ObservableCollection<SFCConnectorOut>();
            }
            ResetConnectorList();
        }

        private SFCConnectorBase AddBranchConnector()
        {
            SFCConnectorBase conn;
            if (IsConvergence)
            {
                // A new branch starts at 0.5 until UpdatePointData moves it; the second value is 0
                // for an In branch and 1 for an Out branch.
                var c = new SFCConnectorIn(this, 0.5, 0);
                connectorIns.Add(c);
                conn = c;
            }
            else
            {
                var c = new SFCConnectorOut(this, 0.5, 1);
                connectorOuts.Add(c);
                conn = c;
            }
            // Subscribing here lets a later link removal on this branch drop it through
            // Connector_PropertyChanged.
            conn.PropertyChanged += Connector_PropertyChanged;
            ResetConnectorList();
            var unused = ConnectorList;
            return conn;
        }

        private void CreateGraphObject()
        {
            switch (lineType)
            {
                case DiversionLineType.SelectionDivergence:
                    lineGraphObject = new SelectionDivergence(0);
                    break;
                case DiversionLineType.SelectionConvergence:
                    lineGraphObject = new SelectionConvergence(0);
                    break;
                case DiversionLineType.SimultaneousDivergence:
                    lineGraphObject = new SimultaneousDivergence(0);
                    break;
                default:
                    lineGraphObject = new SimultaneousConvergence(0);
                    break;
            }
            lineGraphObject.GlobalId = ID;
            // The position is truncated to whole numbers; for example, 12.7 is stored as 12.
            lineGraphObject.GraphPosition = new Position((int)Position.X, (int)Position.Y);
        }

        private void LineViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Keeps the stored position in step whenever the view model moves.
            if (e.PropertyName == "Position" && lineGraphObject != null)
            {
                lineGraphObject.GraphPosition = new Position((int)Position.X, (int)Position.Y);
            }
        }

        /// <summary>
        /// A branch whose link was removed is dropped; a line left without branches removes itself,
        /// unless the canvas is deleting it already.
        /// </summary>
        private void Connector_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to link removals, and does nothing while the line is closing.
            if (IsClosing || e.PropertyName != "RemoveLinkSourceData")
            {
                return;
            }

            // The in/out connector is in neither branch collection, so its removal only refreshes
            // the list and the points.
            if (sender is SFCConnectorIn branchIn && connectorIns != null && connectorIns.Contains(branchIn))
            {
                branchIn.PropertyChanged -= Connector_PropertyChanged;
                connectorIns.Remove(branchIn);
            }
            else if (sender is SFCConnectorOut branchOut && connectorOuts != null && connectorOuts.Contains(branchOut))
            {
                branchOut.PropertyChanged -= Connector_PropertyChanged;
                connectorOuts.Remove(branchOut);
            }
            ResetConnectorList();
            RaisePropertyChanged("ConnectPoints");

            // Example: removing the last branch makes ItemCount 0, and unless the host reports
            // that it is already removing the line, the line asks to be removed.
            if (ItemCount == 0 && !(CheckIsRemovingEvent?.Invoke(this) ?? false))
            {
                RemoveSelfEvent?.Invoke(this);
            }
        }

        protected override void OnSelected()
        {
            base.OnSelected();
            // Re-spreads the points only when the host confirms the selected item is this line.
            if (CheckSelectItemIsSelfEvent?.Invoke(this) ?? false)
            {
                UpdatePointData();
            }
        }

        protected override void OnDispose()
        {
            // Unsubscribes every handler so a disposed line no longer reacts to position or link
            // changes.
            PropertyChanged -= LineViewModel_PropertyChanged;
            foreach (var conn in ConnectorList)
            {
                conn.PropertyChanged -= Connector_PropertyChanged;
            }
            lineGraphObject = null;
            base.OnDispose();
        }
    }
}
