using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.UI.Utility.Extension
{
    /// <summary>
    /// Walks up the visual tree from the child, excluding the child itself. Returns the nearest
    /// ancestor of type T, or null at the root.
    /// </summary>
    public static class FindVisualParentExtension
    {
        /// <summary>
        /// Finds the parent.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="child">The child.</param>
        /// <returns></returns>
        public static T FindParent<T>(this DependencyObject child)
            where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            if (parentObject is T parent)
                return parent;
            else 
                return FindParent<T>(parentObject);
        }
    }
}
