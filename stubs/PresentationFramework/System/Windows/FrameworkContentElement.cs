// Stand-in for WPF's framework content element (PresentationFramework), which Mono does not ship:
// the base of the grid columns that task and table view models hold; nothing is drawn.
namespace System.Windows
{
    public class FrameworkContentElement : ContentElement
    {
        public string Name { get; set; }

        public object DataContext { get; set; }
    }
}
