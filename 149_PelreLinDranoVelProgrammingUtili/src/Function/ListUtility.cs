namespace PelreLin.DranoVel.Programming.Utility.Function
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The static list utility.
    /// </summary>
    public static class ListUtility
    {
        /// <summary>
        /// Compare list whether are exactly.
        /// </summary>
        /// <param name="list1"> The list1. </param>
        /// <param name="list2"> The list2. </param>
        /// <typeparam name="T"> The type parameter.</typeparam>
        /// <returns>bool, true: match; false; not match.</returns>
        public static bool CompareList<T>(IList<T> list1, IList<T> list2)
        {
            if (list1 == null || list2 == null)
            {
                return false;
            }

            // Except works on distinct values, so duplicates and order are ignored: {1,1,2} and
            // {2,1} compare as equal.
            var differenceInList1 = list1.Except(list2).ToList();
            var differenceInList2 = list2.Except(list1).ToList();

            return !differenceInList1.Any() && !differenceInList2.Any();
        }
    }
}
