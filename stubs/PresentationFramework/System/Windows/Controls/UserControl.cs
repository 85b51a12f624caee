// Stand-in for WPF's content controls (PresentationFramework), at run time under Mono only: the
// types that classes run in tests hold fields of (a communication's setting view). Nothing is drawn.
namespace System.Windows.Controls
{
    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : ContentControl
    {
    }
}
