// Stand-in for DevExpress XtraCharts: text boxes placed on a chart; a visible one is drawn at its free position.
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    public class Annotation : System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        public string Name { get; set; } = string.Empty;
        public bool Visible { get; set; } = true;
        public bool AutoHeight { get; set; } = true;
        public bool AutoWidth { get; set; } = true;
        public int ShapeFillet { get; set; }
        public DefaultBoolean EnableAntialiasing { get; set; } = DefaultBoolean.Default;
        public BorderOptions Border { get; } = new BorderOptions();
        public AnnotationAnchorPoint AnchorPoint { get; set; } = new ChartAnchorPoint();
        public AnnotationShapePosition ShapePosition { get; set; } = new FreePosition();
    }

    public class TextAnnotation : Annotation
    {
        public string Text { get; set; } = string.Empty;
    }

    public class AnnotationAnchorPoint
    {
    }

    public class ChartAnchorPoint : AnnotationAnchorPoint
    {
        public int X { get; set; }
        public int Y { get; set; }
    }

    public class AnnotationShapePosition
    {
    }

    public class FreePosition : AnnotationShapePosition
    {
        public RectangleIndents InnerIndents { get; } = new RectangleIndents();
    }

    public class AnnotationRepository : System.Collections.ObjectModel.Collection<Annotation>
    {
        public void AddRange(Annotation[] annotations)
        {
            foreach (Annotation annotation in annotations) Add(annotation);
        }
    }
}
