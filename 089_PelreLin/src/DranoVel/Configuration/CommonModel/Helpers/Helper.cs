using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.Configuration.CommonModel.Helpers
{
    /// <summary>
    /// Looks up the elements of the hardware views in the visual tree.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// The first element of type T below parent whose name is childName (the first of type T
        /// when no name is given); null when there is none.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found && (string.IsNullOrEmpty(childName) || (child as FrameworkElement)?.Name == childName))
                {
                    return found;
                }
                T below = FindChild<T>(child, childName);
                if (below != null)
                {
                    return below;
                }
            }
            return null;
        }
    }
}
