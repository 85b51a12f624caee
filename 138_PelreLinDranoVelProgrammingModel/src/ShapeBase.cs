using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// The WPF element that shows one drawn object of a network: it draws its rendering object and
    /// takes the mouse for it.
    /// </summary>
    public class ShapeBase : Shape, IObject, IBoundary, IRendering, IObjectParent, IDisposable
    {
        public IRendering RenderingObj { get; set; }

        // The object's values are copied onto the shape when it is made (DynamicCopy).
        public long ID { get; set; }

        public long UID => (RenderingObj as IObject)?.UID ?? 0;

        public OBJECT_TYPE ObjectType { get; set; }

        public bool IsReadOnly { get; set; }

        public SolidColorBrush SelectedBrush { get; set; }
        public SolidColorBrush UnSelectedBrush { get; set; }
        public SolidColorBrush EnabledForegroundBrush { get; set; }
        public SolidColorBrush DisabledForegroundBrush { get; set; }

        /// <summary>The shape stands on the network's canvas at the object's place.</summary>
        public double X
        {
            get { return System.Windows.Controls.Canvas.GetLeft(this); }
            set { System.Windows.Controls.Canvas.SetLeft(this, value); }
        }

        public double Y
        {
            get { return System.Windows.Controls.Canvas.GetTop(this); }
            set { System.Windows.Controls.Canvas.SetTop(this, value); }
        }

        public double XExtendEnd { get; set; }

        public Rect HighlightArea { get; set; }

        public INetwork ParentNetwork { get; set; }

        public OBJECT_TYPE ParentObjectType { get; set; }

        public ShapeBase(IRendering renderingObj)
        {
            RenderingObj = renderingObj;
            if (renderingObj is IObject)
            {
                ID = (renderingObj as IObject).ID;
                ObjectType = (renderingObj as IObject).ObjectType;
                IsReadOnly = (renderingObj as IObject).IsReadOnly;
            }
            if (renderingObj is ObjectBase obj)
            {
                obj.RenderingShape = this;
            }
        }

        /// <summary>The area of the rendering object is the area the shape takes hits in.</summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                IBoundary boundary = RenderingObj as IBoundary;
                return boundary == null ? Geometry.Empty : new RectangleGeometry(new Rect(boundary.X, boundary.Y, boundary.Width, boundary.Height));
            }
        }

        public virtual void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
            RenderingObj?.RenderCanvas(drawingContext, isRealtimeSynchronization);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            RenderCanvas(drawingContext);
        }

        public virtual void Dispose()
        {
            if (RenderingObj is ObjectBase obj && obj.RenderingShape == this)
            {
                obj.RenderingShape = null;
            }
            RenderingObj = null;
        }
        public event StartVerticalLineHandler OnStartVerticalLineEvent;
        public event EventHandler OnStopVerticalLineEvent;
        public event EventHandler OnShowAllowedHoverRectByVerticalLineEvent;
        public event GetColorsHandler GetColorsEvent;
        public event IsDragDropLibraryDataHandler OnIsDragDropLibraryDataEvent;
        public event HitOnArrowHandler OnHitOnArrowEvent;
        public int GetColorsEventCount => GetColorsEvent?.GetInvocationList().Length ?? 0;
        public int StartVerticalLineEventCount => OnStartVerticalLineEvent?.GetInvocationList().Length ?? 0;
        public int StopVerticalLineEventCount => OnStopVerticalLineEvent?.GetInvocationList().Length ?? 0;
        public int ShowAllowedHoverRectByVerticalLineEventCount => OnShowAllowedHoverRectByVerticalLineEvent?.GetInvocationList().Length ?? 0;
        public int IsDragDropLibraryDataEventCount => OnIsDragDropLibraryDataEvent?.GetInvocationList().Length ?? 0;
        public int HitOnArrowEventCount => OnHitOnArrowEvent?.GetInvocationList().Length ?? 0;
    }
}
