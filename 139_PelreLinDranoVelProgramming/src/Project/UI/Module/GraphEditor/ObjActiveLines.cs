using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// The vertical line drawn while the user drags a new vertical connection: it starts at the point where the
    /// drag began (AddFirstPoint) and follows the pointer's height (RefreshLine) until it is cleared (Initialization).
    /// </summary>
    public class ObjActiveLines : Shape
    {
        Point? firstPoint;
        Point lastPoint;

        public ObjActiveLines(SolidColorBrush stroke, double thickness)
        {
            Stroke = stroke;
            StrokeThickness = thickness;
            Visibility = Visibility.Collapsed;
        }

        public void AddFirstPoint(Point point)
        {
            firstPoint = point;
            lastPoint = point;
            Visibility = Visibility.Visible;
            InvalidateVisual();
        }

        /// <summary>True while a line has been started and not yet dropped.</summary>
        public bool IsWaitConnectingLine()
        {
            return firstPoint.HasValue;
        }

        public void RefreshLine(Point location)
        {
            if (!firstPoint.HasValue)
                return;
            lastPoint = new Point(firstPoint.Value.X, location.Y);
            InvalidateVisual();
        }

        public void Initialization()
        {
            firstPoint = null;
            Visibility = Visibility.Collapsed;
            InvalidateVisual();
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                return firstPoint.HasValue ? new LineGeometry(firstPoint.Value, lastPoint) : Geometry.Empty;
            }
        }
    }
}
