/*
 * Converts CheckType values to and from upper-case text tokens as extension methods, with GetName
 * and Parse using the same token set. An unlisted enum value is written as "UNDEF", but "UNDEF"
 * parses back to ENone, so that round trip does not restore the value.
 */
using SolsaVel.Network.ProjectConverter.ECAT.Struct;

namespace SolsaVel.Network.ProjectConverter
{
    internal static class CheckTypeHelper
    {
        public static string GetName(this CheckType input)
        {
            switch (input)
            {

                case CheckType.ENone:
                    return "NONE";
                case CheckType.EEq:
                    return "EQ";
                case CheckType.ELwEq:
                    return "LW_EQ";
                case CheckType.EHwEq:
                    return "HW_EQ";
                case CheckType.EEqOrG:
                    return "EQ_OR_G";
                case CheckType.ELwEqHwEqOrG:
                    return "LW_EQ_HW_EQ_OR_G";
                case CheckType.EHwEqLwEqOrG:
                    return "HW_EQ_LW_EQ_OR_G";

                // Reached by any value outside the named members, such as an integer cast to
                // CheckType.
                default:
                    return "UNDEF";
            }

        }


        /// <summary>
        /// The receiver is never read, so only the string decides the result. Matching is exact and
        /// case-sensitive, so "eq" or null falls through to ENone.
        /// </summary>
        public static CheckType Parse(this CheckType input, string value)
        {
            switch (value)
            {

                case "NONE":
                    return CheckType.ENone ;
                case "EQ":
                    return CheckType.EEq ;
                case "LW_EQ":
                    return CheckType.ELwEq ;
                case "HW_EQ" :
                    return CheckType.EHwEq ;
                case "EQ_OR_G" :
                    return CheckType.EEqOrG ;
                case "LW_EQ_HW_EQ_OR_G" :
                    return CheckType.ELwEqHwEqOrG ;
                case "HW_EQ_LW_EQ_OR_G" :
                    return CheckType.EHwEqLwEqOrG ;

                // An unmatched string gives ENone, the same result as "NONE", so callers cannot
                // tell bad input from an explicit NONE.
                default:
                    return CheckType.ENone;
            }

        }


    }
}
