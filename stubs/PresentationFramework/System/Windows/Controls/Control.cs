// Stand-in for WPF's controls (PresentationFramework), which Mono does not ship: the base classes
// of the chart's controls, so the models that hold a chart can be built and run; nothing is drawn.
namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
        public virtual double Width { get; set; }

        public virtual double Height { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public object ToolTip { get; set; }

        public object DataContext { get; set; }

        public string Name { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }
}
