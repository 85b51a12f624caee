/*
 * Models a drawable diagram object: its position and size live in one Rect, read and written
 * through X, Y, Width and Height, and each write is also copied into the matching plain
 * XProperty-style values. Default brushes come from ColorPattern and are cached the first time
 * they are read. A selection flag is kept here, and each change of it asks the attached
 * RenderingShape to redraw. Colors are fetched through the GetColorsEvent handler, and the
 * standard Dispose pattern drops the references to the stroke, the fill and the parent network.
 */
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PelreLin.DranoVel.Programming.Model
{
    public class ObjectBase : IObject, IBoundary, IColorProperty, IObjectParent, IDisposable
    {
        #region - Private Member Variables -

        /// <summary>
        /// Backing field for ID. The setter only writes when the value differs, and it raises no
        /// notification, so the result is the same as a plain assignment.
        /// </summary>
        protected long _id;
        protected Rect ce;
        /// <summary>
        /// These brush caches start null and are filled by their property getters on first read.
        /// Because the matching public setters do nothing, only a derived class can put a different
        /// brush here.
        /// </summary>
        protected SolidColorBrush selectedBrush;
        protected SolidColorBrush unSelectedBrush;
        protected SolidColorBrush disabledBrush;

        protected SolidColorBrush enabledForegroundBrush;
        protected SolidColorBrush disabledForegroundBrush;

        protected HIT_TYPE currHitType;
        protected SolidColorBrush hitBrush;

        /// <summary>
        /// Reused Point buffers for ConnectStart and ConnectEnd; Point is a struct, so each getter
        /// hands back a copy, not a reference to this field.
        /// </summary>
        protected Point connectStart;
        protected Point connectEnd;

        /// <summary>
        /// Single store for X, Y, Width and Height. Rect is a struct, so the property setters
        /// change its fields in place instead of replacing it.
        /// </summary>
        protected Rect objRect;
        /// <summary>
        /// Kept apart from objRect, so changing it does not move or resize the object's rectangle.
        /// </summary>
        protected double xExtendEnd;
        protected double yOffset;

        protected bool isSelected;
        protected bool _isDisposed;

        #endregion

        #region - Private SHAPE Properties -

        /// <summary>
        /// Plain shape-style auto-properties; nothing in this class reads them, and Dispose clears
        /// Stroke and Fill.
        /// </summary>
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
        public Brush Fill { get; set; }
        public System.Windows.VerticalAlignment VerticalAlignment { get; set; }
        public System.Windows.HorizontalAlignment HorizontalAlignment { get; set; }
        public bool AllowDrop { get; set; }
        public bool Focusable { get; set; }
        public System.Windows.Media.DoubleCollection StrokeDashArray { get; set; }
        #endregion - Private SHAPE Properties -

        #region - Public Events -

        public event System.Windows.Input.MouseEventHandler MouseMove;
        public event System.Windows.Input.MouseButtonEventHandler PreviewMouseLeftButtonDown;
        public event System.Windows.Input.MouseButtonEventHandler PreviewMouseRightButtonDown;
        public event System.Windows.Input.MouseButtonEventHandler PreviewMouseDown;
        public event System.Windows.Input.MouseEventHandler PreviewMouseMove;
        public event System.Windows.DragEventHandler PreviewDrop;

        #endregion - Public Events -

        #region - Public Properties -

        #region  <<new>> add implement IObject
        /// <summary>
        /// 取得或設定對象
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// X位置
        /// </summary>
        public double XProperty { get; set; }

        /// <summary>
        /// 延伸點X位置
        /// </summary>
        public double XExtendEndProperty { get; set; }

        /// <summary>
        /// Y位置
        /// </summary>
        public double YProperty { get; set; }

        /// <summary>
        /// 寬度
        /// </summary>
        public double WidthProperty { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        public double HeightProperty { get; set; }

        #endregion

        public virtual Visibility Visibility { get; set; }
        #region - Parent Network -
        public INetwork ParentNetwork { get; set; }
        #endregion - Parent Network -

        #region - ShapeParent -

        public Shape RenderingShape { get; set; }
        #endregion - ShapeParent -

        #region - UID -

        /// <summary>
        /// Assigned once from Utilities.GetUUID when the instance is built and read-only after
        /// that, unlike ID, which can be changed.
        /// </summary>
        public long UID { get; } = Utilities.GetUUID();
        #endregion - UID -

        #region - Parent -

        public virtual OBJECT_TYPE ParentObjectType { get; set; }
        #endregion - Parent -

        #region - CheckID -

        public virtual System.Guid CheckID { get; set; }
        #endregion - CheckID -

        #region - ID -

        public long ID
        {
            get
            {
                return this._id;
            }
            set
            {
                if (this._id != value)
                {
                    this._id = value;
                }
            }
        }
        #endregion - ID -

        #region - ObjectType -

        public virtual OBJECT_TYPE ObjectType { get; set; }
        #endregion - ObjectType -

        #region - IsValidUsage -

        /// <summary>
        /// Starts as true, so a new object counts as valid until someone sets it false.
        /// </summary>
        public virtual bool IsValidUsage { get; set; } = true;
        #endregion - IsValidUsage -

        #region - IsReadOnly -

        public bool IsReadOnly { get; set; }
        #endregion - IsReadOnly -

        #region - HighlightArea -

        /// <summary>
        /// Public backing field for HighlightArea, so callers can change the highlight either here
        /// or through the virtual property.
        /// </summary>
        public Rect highlightArea;

        public virtual Rect HighlightArea
        {
            get { return highlightArea; }
            set { highlightArea = value; }
        }
        #endregion - HighlightArea -

        #region - SelectedBrush -

        /// <summary>
        /// Falls back to the light-gray ColorPattern brush on first read. The setter throws away
        /// the value it is given, so a different brush needs an override or a derived class writing
        /// selectedBrush.
        /// </summary>
        public virtual System.Windows.Media.SolidColorBrush SelectedBrush
        {
            get
            {
                if (this.selectedBrush == null)
                {
                    this.selectedBrush = ColorPattern.SolidBrushLightGray;
                }

                return this.selectedBrush;
            }
            set
            {
            }
        }
        #endregion - SelectedBrush -

        #region - UnSelectedBrush -

        /// <summary>
        /// Same lazy fallback as SelectedBrush, using the ColorPattern.SolidBrushWhile brush, and
        /// its setter is also a no-op.
        /// </summary>
        public virtual System.Windows.Media.SolidColorBrush UnSelectedBrush
        {
            get
            {
                if (this.unSelectedBrush == null)
                {
                    this.unSelectedBrush = ColorPattern.SolidBrushWhile;
                }

                return this.unSelectedBrush;
            }
            set
            {
            }
        }
        #endregion - UnSelectedBrush -

        #region - DisableBrush -
        /// <summary>
        /// Get-only, with no virtual override point; the gray default is cached on first read.
        /// </summary>
        public System.Windows.Media.SolidColorBrush DisabledBrush
        {
            get
            {
                if (this.disabledBrush == null)
                {
                    this.disabledBrush = ColorPattern.SolidBrush_195_195_195;
                }

                return this.disabledBrush;
            }
        }
        #endregion - DisableBrush - 

        #region - EnableForegroundBrush -

        /// <summary>
        /// The enabled and disabled foreground brushes follow the same lazy caching, and both
        /// setters discard their value.
        /// </summary>
        public virtual System.Windows.Media.SolidColorBrush EnabledForegroundBrush
        {
            get
            {
                if (this.enabledForegroundBrush == null)
                {
                    this.enabledForegroundBrush = ColorPattern.ActiveText;
                }

                return this.enabledForegroundBrush;
            }

            set
            {
            }
        }
        #endregion - EnabledForegroundBrush -

        #region - DisabledForegroundBrush -

        public virtual System.Windows.Media.SolidColorBrush DisabledForegroundBrush
        {
            get
            {
                if (this.disabledForegroundBrush == null)
                {
                    this.disabledForegroundBrush = ColorPattern.DisabledText;
                }

                return this.disabledForegroundBrush;
            }

            set
            {
            }
        }
        #endregion - DisabledForegroundBrush -

        #region - HitType -

        public virtual HIT_TYPE HitType { get; set; }
        #endregion - HitType -

        #region - HitBrush -

        /// <summary>
        /// Get-only; the light-yellow default is cached on first read, apart from the HitType
        /// value.
        /// </summary>
        public virtual System.Windows.Media.SolidColorBrush HitBrush
        {
            get
            {
                if (this.hitBrush == null)
                {
                    this.hitBrush = ColorPattern.SolidBrushLightYellow;
                }

                return this.hitBrush;
            }
        }
        #endregion - HitBrush - 

        #region - ConnectStart -

        /// <summary>
        /// Midpoint of the left edge, worked out again on each read from the current rectangle.
        /// Example: X=10, Y=20, Height=40 gives (10, 20 + 40/2) = (10, 40).
        /// </summary>
        public virtual Point ConnectStart
        {
            get
            {
                double posY = this.Y + (this.Height / 2.0);
                this.connectStart.X = this.X;
                this.connectStart.Y = posY;

                return this.connectStart;
            }
        }
        #endregion - ConnectStart -

        #region - ConnectEnd -

        /// <summary>
        /// Midpoint of the right edge. With the same X=10, Y=20, Height=40 and Width=100 it gives
        /// (110, 40), so a link drawn from ConnectEnd to another object's ConnectStart runs edge to
        /// edge.
        /// </summary>
        public virtual Point ConnectEnd
        {
            get
            {
                double posY = this.Y + (this.Height / 2.0);
                this.connectEnd.X = this.X + this.Width;
                this.connectEnd.Y = posY;

                return this.connectEnd;
            }
        }
        #endregion - ConnectEnd -

        #region - ObjRect -

        /// <summary>
        /// The getter returns a copy of the struct, so changing the returned Rect leaves the object
        /// as it was. The setter copies each part into the stored rectangle, and it skips the
        /// XProperty, YProperty, WidthProperty and HeightProperty mirrors.
        /// </summary>
        public virtual Rect ObjRect
        {
            get
            {
                return this.objRect;
            }
            set
            {
                this.objRect.X = value.X;
                this.objRect.Y = value.Y;
                this.objRect.Width = value.Width;
                this.objRect.Height = value.Height;
            }
        }

        #region - X -
        /// <summary>
        /// The setter always writes XProperty, even when the value is unchanged, so the mirror
        /// follows every X assignment.
        /// </summary>
        public virtual double X
        {
            get
            {
                return this.objRect.X;
            }
            set
            {
                this.XProperty = value;
                if (this.objRect.X != value)
                {
                    this.objRect.X = value;
                }
            }
        }

        #endregion - X -

        #region - XExtendEnd -

        /// <summary>
        /// XExtendEndProperty is updated on each assignment, before the backing field is compared.
        /// </summary>
        public virtual double XExtendEnd
        {
            get
            {
                return this.xExtendEnd;
            }
            set
            {
                this.XExtendEndProperty = value;
                if (this.xExtendEnd != value)
                {
                    this.xExtendEnd = value;
                }
            }
        }

        #endregion - XExtendEnd -

        #region - Y -
        /// <summary>
        /// Same pattern as X: YProperty is always written, and objRect.Y only when the value
        /// differs.
        /// </summary>
        public virtual double Y
        {
            get
            {
                return this.objRect.Y;
            }
            set
            {
                this.YProperty = value;
                if (this.objRect.Y != value)
                {
                    this.objRect.Y = value;
                }
            }
        }

        #endregion - Y -

        #region - YOffset -
        /// <summary>
        /// Has no Property mirror and does not touch objRect; it is stored only when it changes.
        /// </summary>
        public virtual double YOffset
        {
            get
            {
                return this.yOffset;
            }
            set
            {
                if (this.yOffset != value)
                {
                    this.yOffset = value;
                }
            }
        }

        #endregion - YOffset -

        #region - Width -
        /// <summary>
        /// Only a positive value that differs is stored, and WidthProperty is updated only then.
        /// Example: Width = 0 leaves both WidthProperty and objRect.Width unchanged.
        /// </summary>
        public virtual double Width
        {
            get
            {
                return this.objRect.Width;
            }
            set
            {
                if (this.objRect.Width != value && value > 0)
                {
                    this.WidthProperty = value;
                    this.objRect.Width = value;
                }
            }
        }

        #endregion - Width -

        #region - Height -
        /// <summary>
        /// Unlike Width, HeightProperty is written before the check. Example: Height = 0 sets
        /// HeightProperty to 0 but keeps the old objRect.Height, so the two can disagree.
        /// </summary>
        public virtual double Height
        {
            get
            {
                return this.objRect.Height;
            }
            set
            {
                this.HeightProperty = value;
                if (this.objRect.Height != value && value > 0)
                {
                    this.objRect.Height = value;
                }
            }
        }

        #endregion - Height -

        #endregion - ObjRect -

        #endregion - Public Properties -

        #region - Constructors and Destructors -

        public ObjectBase() { }

        #region - Destructors -

        /// <summary>
        /// Runs only if Dispose() was never called, since Dispose() removes the object from the
        /// finalization queue.
        /// </summary>
        ~ObjectBase()
        {
            // Call Dispose with false.  Since we're in the
            // destructor call, the managed resources will be
            // disposed of anyways.
            Dispose(false);
        }
        #endregion Destructors


        #endregion - Constructors and Destructors -

        #region - Private and Protected Methods -

        /// <summary>
        /// Reports the flag set by OnSelected and OnUnselected; it is independent of the
        /// SelectedBrush value.
        /// </summary>
        public virtual bool IsSelected()
        {
            return this.isSelected;
        }

        /// <summary>
        /// The flag is set before the redraw request, so any rendering that reads IsSelected sees
        /// the new state.
        /// </summary>
        public virtual void OnSelected()
        {
            this.isSelected = true;
            this.InvalidateVisual();
        }


        public virtual void OnUnselected()
        {
            this.isSelected = false;
            this.InvalidateVisual();
        }


        /// <summary>
        /// With no RenderingShape attached, this does nothing instead of throwing.
        /// </summary>
        public virtual void InvalidateVisual()
        {
            this.RenderingShape?.InvalidateVisual();
        }

        /// <summary>
        /// Stroke and fill brushes are virtual methods so that derived object types can pick their
        /// own colors; the base returns fixed ColorPattern brushes.
        /// </summary>
        public virtual System.Windows.Media.SolidColorBrush EnableStrokeBrush()
        {
            return ColorPattern.EnabledStroke;
        }

        /// <summary>
        /// 取得顏色
        /// </summary>
        /// <returns>顏色陣列</returns>
        public virtual Dictionary<int, System.Drawing.Color> GetColors()
        {
            // Returns null when no handler is attached. With several handlers, the multicast
            // delegate returns only the last handler's dictionary.
            return GetColorsEvent?.Invoke();
        }

        public virtual System.Windows.Media.SolidColorBrush DisableStrokeBrush()
        {
            return ColorPattern.ToMediaColorBrush(ColorPattern.ENUM_LD_COLOR.ActiveHL);
        }

        /// <summary>
        /// In the base class, each fill variant returns the same InactiveBlock brush, so the
        /// active, inactive and disabled states look the same unless a derived class overrides
        /// them.
        /// </summary>
        public virtual System.Windows.Media.SolidColorBrush FillBrush()
        {
            return ColorPattern.InactiveBlock;
        }

        public virtual System.Windows.Media.SolidColorBrush ActiveFillBrush()
        {
            return ColorPattern.InactiveBlock;
        }

        public virtual System.Windows.Media.SolidColorBrush InactiveFillBrush()
        {
            return ColorPattern.InactiveBlock;
        }

        public virtual System.Windows.Media.SolidColorBrush DisableActiveFillBrush()
        {
            return ColorPattern.InactiveBlock;
        }

        public virtual System.Windows.Media.SolidColorBrush DisableInactiveFillBrush()
        {
            return ColorPattern.InactiveBlock;
        }
        #endregion

        #region - Color Changed Event -
        /// <summary>
        /// The color source that GetColors relies on; the owner must attach a handler before colors
        /// can be read.
        /// </summary>
        public event GetColorsHandler GetColorsEvent;
        #endregion - Color Changed Event -

        #region IDisposable Members
        /// <summary>
        /// 實作 IDisposable.
        /// Do not make this method virtual.
        /// A derived class should not be able to override this method.
        /// </summary>
        public void Dispose()
        {
            // Called with true so managed references are released before finalization is
            // suppressed.
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// If disposing equals false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (this._isDisposed)
            {
                // A second call to Dispose, or the finalizer after a manual dispose, returns here
                // and does nothing.
                return;
            }

            // If disposing equals true, dispose all managed
            // and unmanaged resources.
            if (disposing)
            {
                // Dispose managed resources.
                Stroke = null;
                // Only references are cleared here; nothing else is disposed, and the attached
                // RenderingShape is kept.
                Fill = null;
                // Cutting the link to the parent network lets this object stop holding that
                // network alive.
                ParentNetwork = null;
            }
            // Set on both the direct-call path and the finalizer path, so later calls skip the
            // cleanup.
            this._isDisposed = true;
        }
        #endregion IDisposable Members
    }
}
