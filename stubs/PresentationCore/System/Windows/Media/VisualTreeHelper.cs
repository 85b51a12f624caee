// Stand-in for WPF's visual tree (PresentationCore), at run time under Mono only: no window is shown,
// so no element stands in a visual tree and none has a parent there.
namespace System.Windows.Media
{
    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference) => null;
    }
}
