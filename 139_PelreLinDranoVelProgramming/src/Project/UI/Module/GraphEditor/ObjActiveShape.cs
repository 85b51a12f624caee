/*
 * Draws a rectangle, hidden by default, that marks a focused block or an active line in the graph
 * editor, using its own Thickness rather than the shape's StrokeThickness. The constructors differ
 * only in fill, stroke and thickness. A left press asks the OnConnectVerticalLineEvent handler,
 * given this shape, its ID and HitType, whether a vertical-line connection should start. If it
 * should, the shape runs a copy drag that carries itself under the VerticalLineCommand format.
 * Once the drag finishes, it raises OnHideAllDraggingArrowEvent with true.
 */
using System;
using PelreLin.DranoVel.Programming.Model;
using System.Windows;
using System.Windows.Media;
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class ObjActiveShape : ShapeBase
    {
        public long NetworkID = 0;
        public Utility.GraphicDefition.HIT_TYPE HitType { get; set; }
        public bool IsReadOnly = false;
        public int Condition = 0;
        /// <summary>
        /// Pen width used by OnRender. The parameterless constructor keeps this focus-stroke
        /// default, and the other constructors replace it.
        /// </summary>
        public double Thickness = DrawPattern.FocusStrokeThickness;

        public event ConnectVerticalLineHandler OnConnectVerticalLineEvent;
        public string ReferenceName = string.Empty;
        /// <summary>The shape is the focus highlight (a stroke round the focused block), not the area selection.</summary>
        public bool IsHighlightRect { get; set; }
        public int ConnectVerticalLineCount
        {
            get
            {
                return OnConnectVerticalLineEvent == null ? 0 : OnConnectVerticalLineEvent.GetInvocationList().Length;
            }
        }

        public event HideAllDraggingArrowHandler OnHideAllDraggingArrowEvent;
        public int HideAllDraggingArrowCount
        {
            get
            {
                return OnHideAllDraggingArrowEvent == null ? 0 : OnHideAllDraggingArrowEvent.GetInvocationList().Length;
            }
        }

        public ObjActiveShape() : base(null)
        {
            base.Visibility = Visibility.Hidden;
            base.Stroke = ColorPattern.OnlineStroke;
            base.Fill = ColorPattern.ActiveShape;
        }
        public ObjActiveShape(double Thickness) : base(null)
        {
            base.Visibility = Visibility.Hidden;
            base.Stroke = ColorPattern.OnlineStroke;
            base.Fill = ColorPattern.ActiveShape;
            this.Thickness = Thickness;
        }

        /// <summary>
        /// The active line, drawn in the line-dragging colour of the editor's colour settings.
        /// </summary>
        public ObjActiveShape(System.Collections.Generic.Dictionary<int, System.Drawing.Color> colors, double Thickness) : this(Thickness)
        {
            System.Drawing.Color color;
            // Uses the line-dragging entry of the given colour map when it is present, copying
            // alpha, red, green and blue into a WPF brush, so ARGB 255,0,128,255 stays
            // 255,0,128,255. A null map or a missing key falls back to the default pattern colour.
            base.Stroke = colors != null && colors.TryGetValue((int)PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.C_LineDragging, out color)
                ? new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B))
                : PelreLin.DranoVel.Programming.Model.ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.C_LineDragging);
        }

        public ObjActiveShape(SolidColorBrush fillColor, double Thickness) : base(null)
        {
            base.Visibility = Visibility.Hidden;
            base.Stroke = ColorPattern.OnlineStroke;
            base.Fill = fillColor;
            this.Thickness = Thickness;
        }

        public ObjActiveShape(SolidColorBrush filllColor, SolidColorBrush strokeColor, double Thickness) : base(null)
        {
            base.Visibility = Visibility.Hidden;
            base.Stroke = strokeColor;
            base.Fill = filllColor;
            this.Thickness = Thickness;
        }

        private void RaiseEvent(EventHandler notification)
        {
            if (notification != null) notification(this, EventArgs.Empty);
        }

        protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);

            // The short-circuit means no call is made when nothing has subscribed. A false answer
            // leaves the click unhandled and starts no drag.
            if (OnConnectVerticalLineEvent != null && OnConnectVerticalLineEvent(this, ID, HitType))
            {
                DataObject data = new DataObject("VerticalLineCommand", this);
                // DoDragDrop blocks until the drop or cancel, so the arrows are hidden only after
                // the drag ends.
                DragDrop.DoDragDrop(this, data, DragDropEffects.Copy);
                e.Handled = true;

                OnHideAllDraggingArrowEvent(this, EventArgs.Empty, true);
            }
        }

        protected override Geometry DefiningGeometry
        {
            // An empty geometry leaves Shape's own drawing empty, and the visible outline comes
            // from OnRender instead.
            get { return Geometry.Empty; }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The pen uses Thickness, not StrokeThickness, and the rectangle comes from X, Y,
            // Width and Height.
            Pen p = new Pen(Stroke, Thickness);
            drawingContext.DrawRectangle(Fill, p, new Rect(X, Y, Width, Height));
        }
    }
}
