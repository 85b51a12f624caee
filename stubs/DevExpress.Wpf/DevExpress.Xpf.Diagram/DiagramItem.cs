// Stand-in for DevExpress Xpf.Diagram: the items of a diagram: shapes, images, containers, content items and connectors.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Diagram.Core;

namespace DevExpress.Xpf.Diagram
{
    public partial class DiagramItem : Control
    {
        public DiagramBindingCollection Bindings { get; } = new DiagramBindingCollection();
        public bool IsSelected { get; set; }
        public bool CanSelect { get; set; } = true;
        public bool CanMove { get; set; } = true;
        public bool CanResize { get; set; } = true;
        public bool CanDelete { get; set; } = true;
        public bool CanRotate { get; set; } = true;
        public bool CanCopyWithoutParent { get; set; }
        public bool CanDeleteWithoutParent { get; set; }
        public Point Position { get; set; }
        public CollapseButtonVisibilityMode CollapseButtonVisibilityMode { get; set; }
        /// <summary>The id of the style (from the diagram's theme) the item is drawn with.</summary>
        public string CustomStyleId { get; set; }
        /// <summary>Where connectors attach, relative to the item's bounds ((0,0) top left, (1,1) bottom right).</summary>
        public DiagramPointCollection ConnectionPoints { get; set; }
    }

    public partial class DiagramShape : DiagramItem
    {
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register(nameof(Stroke), typeof(Brush), typeof(DiagramShape));
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register(nameof(StrokeThickness), typeof(double), typeof(DiagramShape), new PropertyMetadata(1.0));

        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }

        public string Content { get; set; }
    }

    public class DiagramImage : DiagramItem
    {
        public ImageSource Image { get; set; }
    }

    public class DiagramContainer : DiagramItem
    {
        /// <summary>The items the container holds; their positions are relative to it.</summary>
        public DiagramItemCollection Items { get; } = new DiagramItemCollection();

        /// <summary>The items put into the container get it as their ParentItem; removed ones lose it.</summary>
        public DiagramContainer()
        {
            Items.CollectionChanged += (sender, e) =>
            {
                foreach (DiagramItem item in e.OldItems ?? new DiagramItem[0]) { if (item.ParentItem == this) item.ParentItem = null; }
                foreach (DiagramItem item in e.NewItems ?? new DiagramItem[0]) { item.ParentItem = this; }
            };
        }
    }

    public class DiagramContentItem : DiagramItem
    {
        public object Content { get; set; }

        public System.Windows.DataTemplate ContentTemplate { get; set; }

        public System.Windows.Controls.DataTemplateSelector ContentTemplateSelector { get; set; }
    }

    public partial class DiagramConnector : DiagramItem
    {
        public string Content { get; set; }
        public Point BeginPoint { get; set; }
        public Point EndPoint { get; set; }
        public bool CanDragBeginPoint { get; set; } = true;
        public bool CanDragEndPoint { get; set; } = true;
        public bool CanEdit { get; set; } = true;
        public bool CanChangeRoute { get; set; } = true;
        public ConnectorType Type { get; set; } = ConnectorType.RightAngle;
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; } = 1;
        public Size EndArrowSize { get; set; }
        public Size BeginArrowSize { get; set; }
        public DevExpress.Diagram.Core.ArrowDescription EndArrow { get; set; }
        public DoubleCollection StrokeDashArray { get; set; }
    }

    public class ScaleCanvas : Canvas
    {
    }
}
