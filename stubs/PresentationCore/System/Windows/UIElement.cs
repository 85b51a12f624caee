// Stand-in for WPF's elements (PresentationCore), which Mono does not ship: an element keeps whether
// it is shown, so the models that hold a chart can be built and run; nothing is drawn.
namespace System.Windows
{
    public enum Visibility
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2,
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
    }
}
