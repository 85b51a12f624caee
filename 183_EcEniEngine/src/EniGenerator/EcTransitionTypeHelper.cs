/*
 * Extension methods that turn EcTransitionType values into two-letter codes and back. GetName and
 * Parse are inverse tables over the same fourteen values, so a listed value passed through GetName
 * and then Parse comes back unchanged.
 */
namespace EcEniEngine.EniGenerator
{
    internal static class EcTransitionTypeHelper
    {
        /// <summary>
        /// Any value outside the fourteen cases, EUndef included, becomes "??".
        /// </summary>
        public static string GetName(this EcTransitionType input)
        {
            switch (input)
            {
                case EcTransitionType.EIp:
                    return "IP";

                case EcTransitionType.EPs:
                    return "PS";

                case EcTransitionType.EPi:
                    return "PI";

                case EcTransitionType.ESp:
                    return "SP";

                case EcTransitionType.ESo:
                    return "SO";

                case EcTransitionType.ESi:
                    return "SI";

                case EcTransitionType.EOs:
                    return "OS";

                case EcTransitionType.EOp:
                    return "OP";

                case EcTransitionType.EOi:
                    return "OI";

                case EcTransitionType.EIb:
                    return "IB";

                case EcTransitionType.EBi:
                    return "BI";

                case EcTransitionType.EIi:
                    return "II";

                case EcTransitionType.EPp:
                    return "PP";

                case EcTransitionType.ESs:
                    return "SS";

                default:
                    return "??";
            }
        }

        /// <summary>
        /// The receiver is ignored and only the string decides the result, so
        /// EcTransitionType.EUndef.Parse("OP") gives EOp. Matching is exact and case-sensitive; a
        /// null, lowercase or unknown string, "??" included, returns EUndef.
        /// </summary>
        public static EcTransitionType Parse(this EcTransitionType input, string value)
        {
            switch (value)
            {
                case "IP":
                    return EcTransitionType.EIp;

                case "PS":
                    return EcTransitionType.EPs;

                case "PI":
                    return EcTransitionType.EPi;

                case "SP":
                    return EcTransitionType.ESp;

                case "SO":
                    return EcTransitionType.ESo;

                case "SI":
                    return EcTransitionType.ESi;

                case "OS":
                    return EcTransitionType.EOs;

                case "OP":
                    return EcTransitionType.EOp;

                case "OI":
                    return EcTransitionType.EOi;

                case "IB":
                    return EcTransitionType.EIb;

                case "BI":
                    return EcTransitionType.EBi;

                case "II":
                    return EcTransitionType.EIi;

                case "PP":
                    return EcTransitionType.EPp;

                case "SS":
                    return EcTransitionType.ESs;

                default:
                    return EcTransitionType.EUndef;
            }
        }
    }
}
