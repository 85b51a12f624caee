using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Common.Utility.Extension
{
    public static class CollectionExtension
    {
        /// <summary>True for a missing or empty collection.</summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source) => source == null || !source.Any();

        /// <summary>
        /// The next free Id of a table: one more than the greatest Id of its rows, 1 for an empty
        /// table. The rows carry their key in an int property named Id.
        /// </summary>
        public static int GetAutoId<T>(this IEnumerable<T> rows)
        {
            var idProperty = typeof(T).GetProperty("Id");
            return rows.Select(x => (int)idProperty.GetValue(x)).DefaultIfEmpty(0).Max() + 1;
        }
    }
}
