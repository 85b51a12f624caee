// Stand-in for WPF's GridLength and Orientation (PresentationFramework), at run time under Mono only:
// what the shell's view model and the docking groups hold (their sizes, orientation, item templates). Nothing is laid out.
namespace System.Windows
{
    public enum GridUnitType { Auto, Pixel, Star }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }
    }
}

namespace System.Windows.Controls
{
    public enum Orientation { Horizontal, Vertical }
}

namespace System.Windows
{
    /// <summary>The element a template makes, with the values set on it; nothing is built from it here.</summary>
    public partial class FrameworkElementFactory
    {
        public FrameworkElementFactory(Type type) { Type = type; }

        public Type Type { get; }

        public Collections.Generic.Dictionary<DependencyProperty, object> Values { get; } = new Collections.Generic.Dictionary<DependencyProperty, object>();

        public void SetValue(DependencyProperty property, object value) => Values[property] = value;
    }
}

namespace System.Windows
{
    /// <summary>The logical tree: a content control's child is its content.</summary>
    public static class LogicalTreeHelper
    {
        public static Collections.IEnumerable GetChildren(DependencyObject current)
        {
            object content = ((object)current as Controls.ContentControl)?.Content;
            return content == null ? new object[0] : new[] { content };
        }
    }
}
