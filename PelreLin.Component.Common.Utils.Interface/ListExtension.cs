using System.Collections.Generic;
using System.ComponentModel;

namespace PelreLin.Component.Common.Utils
{
    public static class ListExtension
    {
        /// <summary>
        /// The item before the given one, or the default when it is the first or not in the list.
        /// </summary>
        public static T GetPrevious<T>(this IList<T> list, T item)
        {
            int index = list.IndexOf(item);
            return index > 0 ? list[index - 1] : default(T);
        }

        /// <summary>
        /// The item after the given one, or the default when it is the last or not in the list.
        /// </summary>
        public static T GetNext<T>(this IList<T> list, T item)
        {
            int index = list.IndexOf(item);
            return index >= 0 && index < list.Count - 1 ? list[index + 1] : default(T);
        }

        /// <summary>
        /// Replaces the content of the list with the given items, raising one reset at the end.
        /// </summary>
        public static void ReplaceAll<T>(this BindingList<T> list, IEnumerable<T> items)
        {
            bool raise = list.RaiseListChangedEvents;
            list.RaiseListChangedEvents = false;
            list.Clear();
            foreach (T item in items)
                list.Add(item);
            list.RaiseListChangedEvents = raise;
            list.ResetBindings();
        }
    }
}
