// Stand-in for WPF's shapes and canvas (PresentationFramework), at run time under Mono only: a shape
// keeps its brushes and its place on the canvas, so the ladder model's shapes can be made; nothing is drawn.
namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public System.Windows.Media.Brush Fill { get; set; }

        public System.Windows.Media.Brush Stroke { get; set; }

        public double StrokeThickness { get; set; }

        protected abstract System.Windows.Media.Geometry DefiningGeometry { get; }
    }
}

namespace System.Windows.Controls
{
    /// <summary>Keeps each element's place on the canvas (WPF's attached Left and Top; NaN until set).</summary>
    public class Canvas : Panel
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<UIElement, double[]> places =
            new System.Runtime.CompilerServices.ConditionalWeakTable<UIElement, double[]>();

        private static double[] Place(UIElement element) => places.GetValue(element, e => new[] { double.NaN, double.NaN });

        public static double GetLeft(UIElement element) => Place(element)[0];

        public static void SetLeft(UIElement element, double length) => Place(element)[0] = length;

        public static double GetTop(UIElement element) => Place(element)[1];

        public static void SetTop(UIElement element, double length) => Place(element)[1] = length;
    }

    public class Panel : FrameworkElement
    {
        public System.Collections.Generic.List<UIElement> Children { get; } = new System.Collections.Generic.List<UIElement>();
    }
}
