/*
 * Stores one localized name with its locale id, and resolves a single display text from a list of
 * such names.
 */
namespace SolsaVel.DescriptionFile.Structure.ESI
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using SolsaVel.Common.Interface.DescriptionFile.ESI;

    public sealed class NameType : INameType
    {
        /// <summary>
        /// 1033 is the en-US locale id, so a name created without an explicit id is matched by the
        /// 1033 fallback in GetDisplayName.
        /// </summary>
        public int LcId { get; set; } = 1033;

        public NameType()
        {

        }

        public string Value { get; set; }
    }

    public static class NameTypeExtend
    {
        /// <summary>
        /// Tries the LCID of the current UI culture first, then 1033, then the first entry. For
        /// example, with entries for 1028 and 1033, a zh-TW UI yields the 1028 text and a de-DE UI
        /// yields the 1033 text. An empty list gives null.
        /// </summary>
        public static string GetDisplayName(this IEnumerable<INameType> value)
        {
            if (!value.Any())
            {
                return null;
            }

            string result;

            result = value.GetDisplayName(CultureInfo.CurrentUICulture.LCID);

            if (result != null)
            {
                return result;
            }

            result = value.GetDisplayName(1033);

            if (result != null)
            {
                return result;
            }

            return value.First().Value;
        }


        /// <summary>
        /// Returns the Value of the first entry with that id, or null when no entry matches or the
        /// matching Value is null.
        /// </summary>
        public static string GetDisplayName(this IEnumerable<INameType> value, int lcId)
        {
            return value.FirstOrDefault(x => x.LcId == lcId)?.Value;
        }

    }
}
