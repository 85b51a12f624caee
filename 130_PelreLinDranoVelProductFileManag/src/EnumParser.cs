using System;

namespace PelreLin.DranoVel.Product.FileManager
{
    /// <summary>
    /// Define <c>ProductClass</c> and <c>ProductSeries</c>'s utility class.
    /// </summary>
    internal static class EnumParser
    {
        /// <summary>
        /// Parse a string into an enum value.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <returns>An enum value by type <c>ProductClass</c>.</returns>
        public static ProductClass ParseProductClass(string str)
        {
            // Hyphens become underscores so names like "A-B" can match enum members; matching
            // ignores case, and null or no match gives UNKNOWN.
            if (!Enum.TryParse(str?.Replace("-", "_"), true, out ProductClass result))
            {
                return ProductClass.UNKNOWN;
            }

            return result;
        }

        /// <summary>
        /// Parse a string into an enum value.
        /// </summary>
        /// <param name="str">The string</param>
        /// <returns>An enum value by type <c>ProductSeries</c>.</returns>
        public static ProductSeries ParseProductSeries(string str)
        {
            // Spaces map to a double underscore, e.g. "C2000 Plus" is looked up as C2000__Plus; a
            // null string gives Unknown.
            if (!Enum.TryParse(str?.Replace("-", "_")?.Replace(" ", "__"), true, out ProductSeries result))
            {
                return ProductSeries.Unknown;
            }

            return result;
        }

        public static ProductSubseries ParseProductSubseries(string str)
        {
            if (!Enum.TryParse(str?.Replace("-", "_")?.Replace(" ", "__"), true, out ProductSubseries result))
            {
                return ProductSubseries.Unknown;
            }

            return result;
        }
    }
}
