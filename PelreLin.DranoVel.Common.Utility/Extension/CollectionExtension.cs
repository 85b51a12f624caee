using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Common.Utility.Extension
{
    public static class CollectionExtension
    {
        /// <summary>
        /// True when the sequence is not null and holds at least one element.
        /// </summary>
        public static bool IsAny<T>(this IEnumerable<T> source)
        {
            return source != null && source.Any();
        }
    }
}
