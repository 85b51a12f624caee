// Stand-in for WPF's controls (PresentationFramework), which Mono does not ship: the base classes
// of the chart's controls, so the models that hold a chart can be built and run; nothing is drawn.
namespace System.Windows
{
    public partial class FrameworkElement : UIElement
    {
        public virtual double Width { get; set; }

        public virtual double Height { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public object ToolTip { get; set; }

        public object DataContext { get; set; }

        public string Name { get; set; }

        public object Tag { get; set; }

        /// <summary>Nothing is laid out under Mono: the size an element gets is the one asked for.</summary>
        public double ActualWidth => double.IsNaN(Width) ? 0 : Width;

        public double ActualHeight => double.IsNaN(Height) ? 0 : Height;

        public double MaxWidth { get; set; } = double.PositiveInfinity;

        public double MaxHeight { get; set; } = double.PositiveInfinity;

        public event EventHandler Initialized;

        public event RoutedEventHandler Loaded;

        public event RoutedEventHandler Unloaded;

        protected virtual void OnContextMenuOpening(System.Windows.Controls.ContextMenuEventArgs e)
        {
        }
    }
}

namespace System.Windows
{
    public class FrameworkPropertyMetadata : UIPropertyMetadata
    {
        public FrameworkPropertyMetadata() { }

        public FrameworkPropertyMetadata(object defaultValue) : base(defaultValue) { }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public System.Windows.Media.Brush Background { get; set; }

        public System.Windows.Media.Brush Foreground { get; set; }

        public double FontSize { get; set; } = 12;

        public FontWeight FontWeight { get; set; }

        public event System.Windows.Input.MouseButtonEventHandler MouseDoubleClick;
    }

    public sealed class ContextMenuEventArgs : RoutedEventArgs
    {
    }
}
