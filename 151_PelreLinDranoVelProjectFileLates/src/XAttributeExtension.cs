/*
 * Extension methods that read a typed number or boolean from an XAttribute that may be null. Each
 * TryParse overload passes the attribute's text, or null, to the type's own TryParse. Each To
 * method returns the parsed value, or the type's zero or false on failure.
 */
using System.Xml.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public static class XAttributeExtension
    {
        /// <summary>
        /// Only "true" or "false" text parses, in any letter case. "1", "yes" or a missing
        /// attribute gives false, the same as a real false.
        /// </summary>
        public static bool ToBoolean(this XAttribute attribute)
        {
            if (TryParse(attribute, out bool result))
            {
                return result;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Out-of-range text also falls back to zero: "300" gives 0 here, and "-1" gives 0 from
        /// ToUInt and ToUShort. A result of 0 therefore cannot be told apart from a failed read.
        /// </summary>
        public static byte ToByte(this XAttribute attribute)
        {
            if (TryParse(attribute, out byte result))
            {
                return result;
            }
            else
            {
                return 0;
            }
        }

        public static int ToInt(this XAttribute attribute)
        {
            if (TryParse(attribute, out int result))
            {
                return result;
            }
            else
            {
                return 0;
            }
        }

        public static uint ToUInt(this XAttribute attribute)
        {
            if (TryParse(attribute, out uint result))
            {
                return result;
            }
            else
            {
                return 0;
            }
        }

        public static ushort ToUShort(this XAttribute attribute)
        {
            if (TryParse(attribute, out ushort result))
            {
                return result;
            }
            else
            {
                return 0;
            }
        }

        public static long ToLong(this XAttribute attribute)
        {
            if (TryParse(attribute, out long result))
            {
                return result;
            }
            else
            {
                return 0;
            }
        }

        public static bool TryParse(this XAttribute attribute, out bool result)
        {
            // A null attribute yields a null string, for which TryParse returns false and sets
            // result to the type's default.
            return bool.TryParse(attribute?.Value, out result);
        }

        public static bool TryParse(this XAttribute attribute, out byte result)
        {
            return byte.TryParse(attribute?.Value, out result);
        }

        public static bool TryParse(this XAttribute attribute, out int result)
        {
            return int.TryParse(attribute?.Value, out result);
        }

        public static bool TryParse(this XAttribute attribute, out uint result)
        {
            return uint.TryParse(attribute?.Value, out result);
        }

        public static bool TryParse(this XAttribute attribute, out ushort result)
        {
            return ushort.TryParse(attribute?.Value, out result);
        }

        public static bool TryParse(this XAttribute attribute, out long result)
        {
            return long.TryParse(attribute?.Value, out result);
        }

    }
}
