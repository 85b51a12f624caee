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
    public class ShapeBase : Shape, IDisposable
    {
        public IRendering RenderingObj { get; private set; }

        public long ID => (RenderingObj as IObject)?.ID ?? 0;

        public OBJECT_TYPE ObjectType => (RenderingObj as IObject)?.ObjectType ?? default(OBJECT_TYPE);

        public bool IsReadOnly => (RenderingObj as IObject)?.IsReadOnly ?? false;

        public ShapeBase(IRendering renderingObj)
        {
            RenderingObj = renderingObj;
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
    }
}
