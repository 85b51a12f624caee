// Stand-in for WPF's content element (PresentationCore), which Mono does not ship: the base of the
// grid columns that task and table view models hold, so those models load and run; nothing is drawn.
namespace System.Windows
{
    public class ContentElement : DependencyObject
    {
    }
}
