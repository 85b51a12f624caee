// Stand-in for WPF's PresentationFramework (run time under Mono): the scrolling contract of a panel,
// the type of a view model's field; nothing scrolls here.
namespace System.Windows.Controls.Primitives
{
    public interface IScrollInfo
    {
    }
}
