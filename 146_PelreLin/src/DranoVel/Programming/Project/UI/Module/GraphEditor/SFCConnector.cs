/*
 * Models a connection point on a diagram item: the owning item, a point on it, and at most one
 * attached line. Each link-side query first checks whether the owner is the line's From end. If it
 * is, the answer comes from the To side; otherwise it comes from the From side. SetLineSourceData
 * subscribes to the line and announces AddLinkSourceData. When the line raises its removal event,
 * the connector unsubscribes, announces RemoveLinkSourceData and drops the line. The In and Out
 * subclasses fix the connector type and default the owner point to (0.5, 0) and (0.5, 1).
 */
using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public abstract class SFCConnectorBase : PelreLin.DranoVel.UIFramework.Mvvm.NotifyPropertyChangedModel, IDisposable
    {
        public SFCItemViewModelBase Owner { get; private set; }

        public PointData OwnerDiagramPoint
        {
            get
            {
                return ownerPoint;
            }
        }

        public int OwnerLinkIndex
        {
            get
            {
                return ownerLinkIndex;
            }
        }

        public SFCLineSourceData LinkSourceData { get; private set; }

        /// <summary>
        /// Guid.Empty when no line is attached. Example: whether the line runs from this owner to
        /// item B or from B to this owner, the result is B's ID.
        /// </summary>
        public Guid LinkItmeID
        {
            get
            {
                if (LinkSourceData != null)
                {
                    if (LinkSourceData.FromID.Equals(Owner.ID))
                    {
                        return LinkSourceData.ToID;
                    }
                    else
                    {
                        return LinkSourceData.FromID;
                    }
                }
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Null when no line is attached. It is also null when the other end is not an
        /// SFCItemViewModelBase, because of the 'as' cast.
        /// </summary>
        public SFCItemViewModelBase LinkItem
        {
            get
            {
                if (LinkSourceData != null)
                {
                    if (LinkSourceData.FromID.Equals(Owner.ID))
                    {
                        return LinkSourceData.To as SFCItemViewModelBase;
                    }
                    else
                    {
                        return LinkSourceData.From as SFCItemViewModelBase;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// -1 means no line is attached. Otherwise this is the point index on the other item: the
        /// End index when the owner is From, and the Begin index otherwise.
        /// </summary>
        public int LinkItemIndex
        {
            get
            {
                if (LinkSourceData != null)
                {
                    if (LinkSourceData.FromID.Equals(Owner.ID))
                    {
                        return LinkSourceData.EndPointIndex;
                    }
                    else
                    {
                        return LinkSourceData.BeginPointIndex;
                    }
                }
                return -1;
            }
        }

        public virtual ConnectPointType ConnectorType { get; } = ConnectPointType.None;

        public SFCConnectorBase(SFCItemViewModelBase owner)
        {
            this.Owner = owner;
        }

        /// <summary>
        /// The argument must not be null, since its events are subscribed before the field is set.
        /// The AddLinkSourceData notification lets listeners react to the new link.
        /// </summary>
        public void SetLineSourceData(SFCLineSourceData linesourceData)
        {
            linesourceData.RemoveLineSourceEvent += LinesourceData_RemoveLineSourceEvent;
            linesourceData.PropertyChanged += LinesourceData_PropertyChanged;
            LinkSourceData = linesourceData;
            RaisePropertyChanged("AddLinkSourceData");
        }

        /// <summary>
        /// Writes the index into the matching end of the line: Begin when the owner is From, End
        /// otherwise. The index is stored locally as well, even when no line is attached.
        /// </summary>
        public void SetOwnerIndex(int index)
        {
            if (LinkSourceData != null)
            {
                if (LinkSourceData.FromID.Equals(Owner.ID))
                {
                    LinkSourceData.SetBeginIndex(index);
                }
                else
                {
                    LinkSourceData.SetEndIndex(index);
                }
            }
            this.ownerLinkIndex = index;
        }

        /// <summary>
        /// Changes the shared PointData in place, so anyone bound to OwnerDiagramPoint is notified
        /// of the new X.
        /// </summary>
        public void SetOwnerPointX(double x)
        {
            ownerPoint.X = x;
        }

        public void SetOwnerPointY(double y)
        {
            ownerPoint.Y = y;
        }

        /// <summary>
        /// Only a line owner reacts. When the item at the other end of the link moves, the line
        /// owner re-raises Position on this connector, so the line can recompute its route.
        /// </summary>
        private void LinesourceData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsFromItemPositionChange")
            {
                if (Owner is LineViewModel)
                {
                    if (LinkSourceData.To.Equals(Owner))
                    {
                        RaisePropertyChanged("Position");
                    }
                }
            }
            else if (e.PropertyName == "IsToItemPositionChange")
            {
                if (Owner is LineViewModel)
                {
                    if (LinkSourceData.From.Equals(Owner))
                    {
                        RaisePropertyChanged("Position");
                    }
                }
            }
        }

        /// <summary>
        /// The notification is raised while LinkSourceData is still set, so listeners can still
        /// read the outgoing line before it is cleared.
        /// </summary>
        private void LinesourceData_RemoveLineSourceEvent(SFCLineSourceData obj)
        {
            LinkSourceData.RemoveLineSourceEvent -= LinesourceData_RemoveLineSourceEvent;
            LinkSourceData.PropertyChanged -= LinesourceData_PropertyChanged;
            RaisePropertyChanged("RemoveLinkSourceData");
            LinkSourceData = null;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Runs only once. OnDispose lets subclasses clean up first; then the line handlers are
        /// removed and both references are cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    OnDispose();
                    if (LinkSourceData != null)
                    {
                        this.LinkSourceData.RemoveLineSourceEvent -= LinesourceData_RemoveLineSourceEvent;
                        this.LinkSourceData.PropertyChanged -= LinesourceData_PropertyChanged;
                    }
                    LinkSourceData = null;
                    Owner = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        protected virtual void OnDispose()
        {
        }

        /// <summary>
        /// The point on the owner; each subclass constructor assigns it.
        /// </summary>
        protected PointData ownerPoint;

        protected int ownerLinkIndex;
    }

    public class SFCConnectorIn : SFCConnectorBase
    {
        public override ConnectPointType ConnectorType
        {
            get
            {
                return ConnectPointType.In;
            }

        }

        public SFCConnectorIn(SFCItemViewModelBase owner) :
            base(owner)
        {
            ownerPoint = new PointData(0.5, 0);
        }

        public SFCConnectorIn(SFCItemViewModelBase owner,double x, double y) :
            base(owner)
        {
            ownerPoint = new PointData(x, y);
        }
    }

    public class SFCConnectorOut : SFCConnectorBase
    {
        public override ConnectPointType ConnectorType
        {
            get
            {
                return ConnectPointType.Out;
            }

        }

        public SFCConnectorOut(SFCItemViewModelBase owner) :
            base(owner)
        {
            ownerPoint = new PointData(0.5, 1);
        }

        public SFCConnectorOut(SFCItemViewModelBase owner,double x, double y) :
            base(owner)
        {
            ownerPoint = new PointData(x, y);
        }
    }
}
