// Stand-in for WPF's text block (PresentationFramework), at run time under Mono only: the base of
// the drive views' labels, so the view plug-in assemblies load when scanned. Nothing is drawn.
namespace System.Windows.Controls
{
    public partial class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }
}
