/*
 * Represents a line between two diagram items: its two ends, the point index on each end, whether
 * its route may change, and the brush used to draw it. The constructors subscribe to each end
 * item's PropertyChanged. When either end raises Position, the line raises
 * IsFromItemPositionChange or IsToItemPositionChange, and connectors listen for these.
 * LinkLineSourceData passes the line to both end items. RemoveLineSource tells subscribers the
 * line is going away, and Dispose unsubscribes from the ends and clears them. ItemColor depends on
 * DisplayColor and IsOnlineMode and is announced again when either one changes.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class SFCLineSourceData : NotifyPropertyChangedModel, IDisposable
    {
        public event Action<SFCLineSourceData> RemoveLineSourceEvent;

        /// <summary>
        /// The change notifications carry these events; this class never sets either flag, so
        /// listeners should react to the notification rather than read the value.
        /// </summary>
        public bool IsFromItemPositionChange { get; set; } = false;

        public bool IsToItemPositionChange { get; set; } = false;

        public string UIItemName
        {
            get
            {
                return GetProperty(() => UIItemName);
            }
            set
            {
                SetProperty(() => UIItemName, value);
            }
        }

        public object From
        {
            private set
            {
                SetProperty(ref fromobject, value);
            }
            get
            {
                return fromobject;
            }
        }

        /// <summary>
        /// Throws a NullReferenceException when From is null or not an SFCItemViewModelBase, for
        /// example after Dispose.
        /// </summary>
        public Guid FromID
        {
            get
            {
                return (fromobject as SFCItemViewModelBase).ID;
            }
        }

        public object To
        {
            private set
            {
                SetProperty(ref toobject, value);
            }
            get
            {
                return toobject;
            }
        }

        public Guid ToID
        {
            get
            {
                return (toobject as SFCItemViewModelBase).ID;
            }
        }

        public int BeginPointIndex
        {
            private set { SetProperty(ref beginindex, value); }
            get { return beginindex; }
        }

        public int EndPointIndex
        {
            private set { SetProperty(ref endindex, value); }
            get { return endindex; }
        }

        public bool CanChangeRoute
        {
            set
            {
                SetProperty(ref canChangeRoute, value);
            }

            get
            {
                return canChangeRoute;
            }
        }

        public SFCDisplayColor DisplayColor
        {
            get { return GetProperty(() => DisplayColor); }
            set
            {
                SetProperty(() => DisplayColor, value, OnChangedDisplayColor);
            }
        }

        public bool IsOnlineMode
        {
            get
            {
                return GetProperty(() => IsOnlineMode);
            }
            set
            {
                SetProperty(() => IsOnlineMode, value, OnChangedOnlineMode);
            }
        }

        /// <summary>
        /// Returns the online brush in online mode and the editor brush otherwise. Falls back to
        /// blue when no display colour is set.
        /// </summary>
        public Brush ItemColor
        {
            get
            {
                if (DisplayColor != null)
                {
                    if (IsOnlineMode)
                    {
                        return DisplayColor.OnlineBrush;
                    }
                    else
                    {
                        return DisplayColor.EditorBrush;
                    }
                }

                return Brushes.Blue;
            }
        }

        /// <summary>
        /// Takes raw point indices and accepts ends of any type, but subscribes only to ends that
        /// are SFCItemViewModelBase.
        /// </summary>
        public SFCLineSourceData(object from, object to, int beginPointIndex, int endPointindex)
        {
            From = from;
            To = to;
            if (from is SFCItemViewModelBase)
            {
                (from as SFCItemViewModelBase).PropertyChanged += new PropertyChangedEventHandler(ViewModel_PropertyChanged);
            }

            if (to is SFCItemViewModelBase)
            {
                (to as SFCItemViewModelBase).PropertyChanged += new PropertyChangedEventHandler(ViewModel_PropertyChanged);
            }
            BeginPointIndex = beginPointIndex;
            EndPointIndex = endPointindex;
            CanChangeRoute = true;
        }

        /// <summary>
        /// Both ends must be non-null. Each index is looked up on its item from the given connector
        /// type.
        /// </summary>
        public SFCLineSourceData(SFCItemViewModelBase from, SFCItemViewModelBase to, ConnectPointType beginType, ConnectPointType endType)
        {
            From = from;
            To = to;
            from.PropertyChanged += ViewModel_PropertyChanged;
            to.PropertyChanged += ViewModel_PropertyChanged;
            BeginPointIndex = from.GetIndexFromType(beginType);
            EndPointIndex = to.GetIndexFromType(endType);
            CanChangeRoute = true;
        }

        /// <summary>
        /// True only when both ends are set, so it turns false after Dispose clears them.
        /// </summary>
        public bool IsConnected()
        {
            if (From != null && To != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only raises the event. Subscribers such as connectors detach themselves, and this line
        /// stays subscribed to its ends until Dispose.
        /// </summary>
        public void RemoveLineSource()
        {
            RemoveLineSourceEvent?.Invoke(this);
        }

        /// <summary>
        /// Branch items receive the raw index, and other items receive the connector type mapped
        /// from that index. Both ends must be SFCItemViewModelBase; otherwise the casts yield null
        /// and the calls throw.
        /// </summary>
        public void LinkLineSourceData()
        {
            var fromitem = From as SFCItemViewModelBase;
            var toitem = To as SFCItemViewModelBase;

            if (fromitem.SFCItemType == ItemType.Branch)
            {
                fromitem.SetConnectData(this, BeginPointIndex);
            }
            else
            {
                fromitem.SetConnectData(this, fromitem.GetTypeFromIndex(BeginPointIndex));
            }

            if (toitem.SFCItemType == ItemType.Branch)
            {
                toitem.SetConnectData(this, EndPointIndex);
            }
            else
            {
                toitem.SetConnectData(this, toitem.GetTypeFromIndex(EndPointIndex));
            }
        }

        public void SetBeginIndex(int index)
        {
            BeginPointIndex = index;
        }

        public void SetEndIndex(int index)
        {
            EndPointIndex = index;
        }

        private void OnChangedDisplayColor()
        {
            RaisePropertyChanged("ItemColor");
        }

        private void OnChangedOnlineMode()
        {
            RaisePropertyChanged("ItemColor");
        }

        /// <summary>
        /// A sender equal to From raises the From flag, and any other sender is treated as To. When
        /// one item is both ends, only the From flag is raised.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Position")
            {
                if (sender.Equals(From))
                {
                    RaisePropertyChanged("IsFromItemPositionChange");
                }
                else
                {
                    RaisePropertyChanged("IsToItemPositionChange");
                }
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Unsubscribing before the ends are cleared stops the end items from holding
                    // this line through their events.
                    if (From is SFCItemViewModelBase)
                    {
                        (From as SFCItemViewModelBase).PropertyChanged -= new PropertyChangedEventHandler(ViewModel_PropertyChanged);
                    }

                    if (To is SFCItemViewModelBase)
                    {
                        (To as SFCItemViewModelBase).PropertyChanged -= new PropertyChangedEventHandler(ViewModel_PropertyChanged);
                    }
                    From = null;
                    To = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        private int endindex = 0;
        private int beginindex = 0;
        private object fromobject = null;
        private object toobject = null;
        private bool canChangeRoute = false;
    }
}
