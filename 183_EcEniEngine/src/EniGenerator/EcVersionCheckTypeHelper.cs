/*
 * Extension methods that map EcVersionCheckType values to upper-case text codes and back, using
 * two matching tables over seven values.
 */
namespace EcEniEngine.EniGenerator
{
    internal static class EcVersionCheckTypeHelper
    {
        /// <summary>
        /// Values outside the seven cases become "UNDEF", which Parse does not recognise.
        /// </summary>
        public static string GetName(this EcVersionCheckType input)
        {
            switch (input)
            {
                case EcVersionCheckType.ENone:
                    return "NONE";

                case EcVersionCheckType.EEq:
                    return "EQ";

                case EcVersionCheckType.ELwEq:
                    return "LW_EQ";

                case EcVersionCheckType.EHwEq:
                    return "HW_EQ";

                case EcVersionCheckType.EEqOrG:
                    return "EQ_OR_G";

                case EcVersionCheckType.ELwEqHwEqOrG:
                    return "LW_EQ_HW_EQ_OR_G";

                case EcVersionCheckType.EHwEqLwEqOrG:
                    return "HW_EQ_LW_EQ_OR_G";

                default:
                    return "UNDEF";
            }
        }

        /// <summary>
        /// The receiver is ignored and only the string is matched, exactly and case-sensitively.
        /// Anything unknown, including null and "UNDEF", falls back to ENone, so an unlisted value
        /// passed through GetName and then Parse comes back as ENone.
        /// </summary>
        public static EcVersionCheckType Parse(this EcVersionCheckType input, string value)
        {
            switch (value)
            {
                case "NONE":
                    return EcVersionCheckType.ENone;

                case "EQ":
                    return EcVersionCheckType.EEq;

                case "LW_EQ":
                    return EcVersionCheckType.ELwEq;

                case "HW_EQ":
                    return EcVersionCheckType.EHwEq;

                case "EQ_OR_G":
                    return EcVersionCheckType.EEqOrG;

                case "LW_EQ_HW_EQ_OR_G":
                    return EcVersionCheckType.ELwEqHwEqOrG;

                case "HW_EQ_LW_EQ_OR_G":
                    return EcVersionCheckType.EHwEqLwEqOrG;

                default:
                    return EcVersionCheckType.ENone;
            }
        }
    }
}
