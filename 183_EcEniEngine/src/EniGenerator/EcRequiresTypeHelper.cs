using System.Linq;
using EcEniEngine.Xml.Eni;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Extends <see cref="EcRequiresType"/> enumeration with methods to retrieve arbitrary information
    /// about its entries.
    /// </summary>
    internal static class EcRequiresTypeHelper
    {
        /// <summary>
        /// Gets a human readable name of type.
        /// </summary>
        public static string GetName(this EcRequiresType input)
        {
            // Round-trips with Parse for frame and cycle. Every other value maps to "undefined".
            switch (input)
            {
                case EcRequiresType.EFrame: return ("frame");
                case EcRequiresType.ECycle: return ("cycle");
            }

            return ("undefined");
        }

        /// <summary>
        /// Parses requires type from text.
        /// </summary>
        public static EcRequiresType Parse(this EcRequiresType input, string value)
        {
            // The match is exact and case-sensitive. Any other text, including null, gives
            // EUndefined. The input value itself is ignored.
            switch (value)
            {
                case "frame": return EcRequiresType.EFrame;
                case "cycle": return EcRequiresType.ECycle;
            }

            return EcRequiresType.EUndefined;
        }
    }
}
