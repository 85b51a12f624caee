// Stand-in for DevExpress Xpf.Core.Native: walks the visual tree.
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Core.Native
{
    public static class LayoutHelper
    {
        /// <summary>The topmost element above the element in the visual tree (its window, when shown).</summary>
        public static FrameworkElement GetRoot(FrameworkElement element)
        {
            DependencyObject current = element;
            DependencyObject parent;
            while (current != null && (parent = VisualTreeHelper.GetParent(current)) != null)
            {
                current = parent;
            }
            return current as FrameworkElement;
        }
    }
}
