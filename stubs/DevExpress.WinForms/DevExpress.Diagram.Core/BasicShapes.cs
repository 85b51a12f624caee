// Stand-in for DevExpress Diagram.Core: the outlines a diagram shape can have, and how an image fills its item.
namespace DevExpress.Diagram.Core
{
    public enum ShapeKind
    {
        Rectangle,
        RoundedRectangle,
        Ellipse
    }

    public class ShapeDescription
    {
        public ShapeDescription(string id, ShapeKind kind)
        {
            Id = id;
            Kind = kind;
        }

        public string Id { get; }
        public ShapeKind Kind { get; }
    }

    public static class BasicShapes
    {
        public static ShapeDescription Rectangle { get; } = new ShapeDescription(nameof(Rectangle), ShapeKind.Rectangle);
        public static ShapeDescription RoundedRectangle { get; } = new ShapeDescription(nameof(RoundedRectangle), ShapeKind.RoundedRectangle);
        public static ShapeDescription RoundCornerRectangle { get; } = new ShapeDescription(nameof(RoundCornerRectangle), ShapeKind.RoundedRectangle);
        public static ShapeDescription Ellipse { get; } = new ShapeDescription(nameof(Ellipse), ShapeKind.Ellipse);
    }

    public enum StretchMode
    {
        Stretch,
        Uniform,
        UniformToFill
    }
}
