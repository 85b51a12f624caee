using System;

namespace PelreLin.Component.Common.Utils
{
    /// <summary>
    /// Makes identifiers that the given check accepts as free.
    /// </summary>
    public static class IdentifierUtils
    {
        /// <summary>
        /// The position of the last member separator ('.') of an identifier path; -1 without one.
        /// </summary>
        public static int GetLastPointPosition(string identifier)
        {
            return string.IsNullOrEmpty(identifier) ? -1 : identifier.LastIndexOf('.');
        }

        /// <summary>
        /// The prefix followed by the lowest number from 1 that is free.
        /// </summary>
        public static string GenerateNewIdentifier(string prefix, Func<string, bool> isFree)
        {
            for (int i = 1; ; i++)
            {
                string candidate = prefix + i.ToString();
                if (isFree(candidate))
                    return candidate;
            }
        }

        /// <summary>
        /// The name of a copy: name_Copy, else name_Copy followed by the lowest free number.
        /// </summary>
        public static string GenerateNewIdentifierWithCopy(string name, Func<string, bool> isFree)
        {
            string candidate = name + "_Copy";
            if (isFree(candidate))
                return candidate;
            return GenerateNewIdentifier(candidate, isFree);
        }
    }
}
