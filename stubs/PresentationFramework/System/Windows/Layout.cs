// Stand-in for WPF's layout types and content controls (PresentationFramework), at run time under
// Mono only: what the ladder model's objects and tooltips hold. Nothing is drawn.
namespace System.Windows
{
    public enum HorizontalAlignment { Left, Center, Right, Stretch }

    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public struct Thickness
    {
        public Thickness(double uniformLength)
        {
            Left = Top = Right = Bottom = uniformLength;
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class Label : ContentControl
    {
    }

    public class ToolTip : ContentControl
    {
        public bool IsOpen { get; set; }
    }
}

namespace System.Windows.Controls
{
    public static class ToolTipService
    {
        /// <summary>No tooltip is shown under Mono; the duration is not kept.</summary>
        public static void SetShowDuration(DependencyObject element, int value)
        {
        }
    }
}
