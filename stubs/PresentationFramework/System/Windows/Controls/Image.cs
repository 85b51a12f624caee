// Stand-in for WPF's image control (PresentationFramework), which Mono does not ship: it holds its
// source, so the models that wrap an image in one can be built and run; nothing is drawn.
namespace System.Windows.Controls
{
    public class Image : FrameworkElement
    {
        public Media.ImageSource Source { get; set; }
    }
}
