using System.Collections.Generic;

namespace SolsaVel.Common.Utility.Extension
{
    public static class SwapReplaceExtension
    {
        /// <summary>Exchanges the items at two positions of a list.</summary>
        public static void Swap<T>(this IList<T> list, int indexA, int indexB)
        {
            T item = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = item;
        }

        /// <summary>Replaces every occurrence of each of the given texts.</summary>
        public static string ReplaceAll(this string text, IEnumerable<string> oldValues, string newValue)
        {
            foreach (string oldValue in oldValues)
                text = text.Replace(oldValue, newValue);
            return text;
        }
    }
}
