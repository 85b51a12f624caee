/*
 * Walks up the visual tree from an element by recursing through VisualTreeHelper.GetParent. It
 * returns the first element of type T, including the starting element itself, or null on reaching
 * the root.
 */
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DIAStudio.UIFramework.Extension
{
    public static class DependencyObjectExtension
    {
        /// <summary>
        /// 获取当前元素的父级元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static T GetDependencyObjectParent<T>(this DependencyObject source) where T : DependencyObject
        {
            var sourceTem = source;
            if (sourceTem == null)
                return default(T);

            if (sourceTem is T)
                return sourceTem as T;

            var parentSource = VisualTreeHelper.GetParent(sourceTem);

            // Example: from a TextBlock inside a Button, T = Button returns that Button; with no
            // Button above, the walk returns null.
            if (parentSource == null)
                return default(T);
            else
                return GetDependencyObjectParent<T>(parentSource);
        }
    }
}
