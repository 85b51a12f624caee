/*
 * Holds WPF helpers for the IntelliSense controls. FindVisualChild walks the visual tree to find
 * the first descendant of a given type, and IntelliSenseComboBoxEdit uses it to locate its inner
 * ScrollViewer. RemoveRoutedEventHandlers uses reflection on UIElement's internal handler store to
 * read every handler registered for one routed event, then removes each one. A nested
 * LazySingleton class offers one instance that is created on first access.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.IntelliSense.Function
{
    public class IntelliSenseUtility
    {
        #region - Implementation of singleton pattern that supports delayed initialization (Lazy Initialization) -
        public sealed class LazySingleton
        {
            private LazySingleton() { }

            /// <summary>
            /// Lazy&lt;T&gt; in its default thread-safe mode runs the factory once, on the first
            /// read of Instance.
            /// </summary>
            private static readonly Lazy<LazySingleton> instance =
                new Lazy<LazySingleton>(() => new LazySingleton());

            public static LazySingleton Instance => instance.Value;
        }
        #endregion - Implementation of singleton pattern that supports delayed initialization (Lazy Initialization) -

        private IntelliSenseUtility()
        {
        }

        #region - Static Function -
        /// <summary>
        /// Depth-first search: each child is tested, then its whole subtree is searched before the
        /// next sibling. The visual passed in is never tested itself. The result is the first match
        /// in child order, or null when none is found.
        /// </summary>
        public static T FindVisualChild<T>(Visual visual) where T : Visual
        {
            int childCount = VisualTreeHelper.GetChildrenCount(visual);

            for (int i = 0; i < childCount; i++)
            {
                Visual child = VisualTreeHelper.GetChild(visual, i) as Visual;

                if (child == null)
                {
                    continue;
                }

                if (child is T targetChild)
                {
                    return targetChild;
                }

                T result = FindVisualChild<T>(child);

                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        public void RemoveRoutedEventHandlers(UIElement element, RoutedEvent routedEvent)
        {
            // Reads UIElement's non-public EventHandlersStore property. It is null when the
            // element has never had a handler added, and then there is nothing to remove.
            object eventHanlders = typeof(UIElement).GetProperty("EventHandlersStore", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(element, null);

            if (eventHanlders == null)
            {
                return;
            }

            // Looks up GetRoutedEventHandlers on the store's runtime type, using both public and
            // non-public flags, and invokes it to get the handlers for this one routed event.
            var method = eventHanlders.GetType().GetMethod("GetRoutedEventHandlers", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            RoutedEventHandlerInfo[] array = (RoutedEventHandlerInfo[])method.Invoke(eventHanlders, new object[] { routedEvent });

            if (array == null)
            {
                return;
            }

            // Each handler is removed through the public RemoveHandler. Handlers for other routed
            // events on the element stay in place.
            foreach (RoutedEventHandlerInfo d in array)
            {
                element.RemoveHandler(routedEvent, d.Handler);
            }
        }
        #endregion - Static Function -

    }
}
