using System;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel
{
    public static class CollectionExtension
    {
        /// <summary>
        /// Index of the first item that matches, or -1, as List&lt;T&gt;.FindIndex gives it.
        /// </summary>
        public static int FindIndex<T>(this Collection<T> collection, Predicate<T> match)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                if (match(collection[i]))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
