/*
 * Converts EcEsiVersionCheckType values to and from upper-case text names, with the same seven
 * pairs in both directions, so Parse on GetName of a listed value returns that value, e.g. ELwEq
 * gives "LW_EQ" and back.
 */
using DraneZa.Logger;

namespace EcEniEngine.Xml.Esi
{
    public static class EcEsiVersionCheckTypeHelper
    {
        public static string GetName(this EcEsiVersionCheckType input)
        {
            switch(input)
            {
                case EcEsiVersionCheckType.ENone:
                    return "NONE";
                case EcEsiVersionCheckType.EEq:
                    return "EQ";
                case EcEsiVersionCheckType.ELwEq:
                    return "LW_EQ";
                case EcEsiVersionCheckType.EHwEq:
                    return "HW_EQ";
                case EcEsiVersionCheckType.EEqOrG:
                    return "EQ_OR_G";
                case EcEsiVersionCheckType.ELwEqHwEqOrG:
                    return "LW_EQ_HW_EQ_OR_G";
                case EcEsiVersionCheckType.EHwEqLwEqOrG:
                    return "HW_EQ_LW_EQ_OR_G";
                // Unlisted values give "UNDEF", but Parse has no case for it, so Parse("UNDEF")
                // returns ENone rather than the original value.
                default:
                    return "UNDEF";
            }
        }

        /// <summary>
        /// The receiver is ignored; only value decides the result.
        /// </summary>
        public static EcEsiVersionCheckType Parse(this EcEsiVersionCheckType input, string value)
        {
            switch (value)
            {
                case "NONE":
                    return EcEsiVersionCheckType.ENone;
                case "EQ":
                    return EcEsiVersionCheckType.EEq;
                case "LW_EQ":
                    return EcEsiVersionCheckType.ELwEq;
                case "HW_EQ":
                    return EcEsiVersionCheckType.EHwEq;
                case "EQ_OR_G":
                    return EcEsiVersionCheckType.EEqOrG;
                case "LW_EQ_HW_EQ_OR_G":
                    return EcEsiVersionCheckType.ELwEqHwEqOrG;
                case "HW_EQ_LW_EQ_OR_G":
                    return EcEsiVersionCheckType.EHwEqLwEqOrG;
                // An unknown, misspelled, lower-case or null string gives ENone, so the result
                // cannot tell such input from an explicit "NONE".
                default:
                    return EcEsiVersionCheckType.ENone;
            }
        }
    }
}
