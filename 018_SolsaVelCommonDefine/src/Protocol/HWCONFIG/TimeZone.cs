using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Define.Protocol.HWCONFIG
{
    /// <summary>
    /// The time zones that a device can be set to, by the index that the device stores.
    /// </summary>
    public static class TimeZone
    {
        /// <summary>
        /// The English names of the time zones, in index order.
        /// </summary>
        public static IReadOnlyList<string> TimeZoneENGArray { get; } = System.TimeZoneInfo.GetSystemTimeZones().Select(x => x.DisplayName).ToList();

        /// <summary>
        /// The traditional and simplified Chinese names, in index order: the translated names are
        /// not in the tree, so the system's display names stand for them.
        /// </summary>
        public static IReadOnlyList<string> TimeZoneCHTArray => TimeZoneENGArray;

        public static IReadOnlyList<string> TimeZoneCHSArray => TimeZoneENGArray;
    }
}
