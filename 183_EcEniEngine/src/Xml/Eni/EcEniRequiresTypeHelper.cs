/*
 * Converts EcEniRequiresType values to the lowercase words "frame" and "cycle" and back; anything
 * else maps to "undefined" or EUndefined.
 */
namespace EcEniEngine.Xml.Eni
{
    public static class EcEniRequiresTypeHelper
    {
        public static string GetName(this EcEniRequiresType input)
        {
            switch (input)
            {
                case EcEniRequiresType.EFrame:
                    return "frame";
                case EcEniRequiresType.ECycle:
                    return "cycle";
            }
            return "undefined";
        }

        /// <summary>
        /// The receiver is ignored, and matching is case sensitive, so "Frame" gives EUndefined.
        /// </summary>
        public static EcEniRequiresType Parse(this EcEniRequiresType input, string value)
        {
            switch (value)
            {
                case "frame":
                    return EcEniRequiresType.EFrame;
                case "cycle":
                    return EcEniRequiresType.ECycle;
            }
            return EcEniRequiresType.EUndefined;
        }
    }
}
