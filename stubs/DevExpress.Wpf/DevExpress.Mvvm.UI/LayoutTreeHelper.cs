// Stand-in for DevExpress Mvvm.UI: walks the visual tree below an element.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Mvvm.UI
{
    public static class LayoutTreeHelper
    {
        /// <summary>All visual descendants, parents before their children.</summary>
        public static IEnumerable<DependencyObject> GetVisualChildren(this DependencyObject parent)
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                yield return child;
                foreach (DependencyObject descendant in GetVisualChildren(child)) yield return descendant;
            }
        }
    }
}
