namespace PelreLin.DranoVel.Programming.Utility.ExtensionMethod
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// The static ObservableCollection extensions.
    /// </summary>
    public static class ObservableCollectionExtension
    {
        /// <summary>
        /// Remove the matched items.
        /// </summary>
        /// <typeparam name="T">Generic.</typeparam>
        /// <param name="coll">The ObservableCollection</param>
        /// <param name="condition">The condition.</param>
        /// <returns>Return the number of matched items.</returns>
        public static int Remove<T>(this ObservableCollection<T> coll, Func<T, bool> condition)
        {
            // Matches are copied to a list first so the collection is not changed while it is
            // being enumerated. Each remove raises its own change notification.
            var toRemove = coll.Where(condition).ToList();
            foreach (var item in toRemove)
            {
                coll.Remove(item);
            }

            return toRemove.Count;
        }
    }
}
