/*
 * Translates EcEsiTransitionType values to and from two-letter text codes. GetName and Parse hold
 * the same fourteen pairs, so for a listed value Parse undoes GetName: Parse("SO") gives ESo, and
 * GetName on ESo gives "SO" again.
 */
namespace EcEniEngine.Xml.Esi
{
    public static class EcEsiTransitionTypeHelper
    {
        /// <summary>
        /// Returns the code of a listed member; no code repeats, so each code names exactly one
        /// member.
        /// </summary>
        public static string GetName(this EcEsiTransitionType input)
        {
            switch (input)
            {
                case EcEsiTransitionType.EIp:
                    return "IP";
                case EcEsiTransitionType.EPs:
                    return "PS";
                case EcEsiTransitionType.EPi:
                    return "PI";
                case EcEsiTransitionType.ESp:
                    return "SP";
                case EcEsiTransitionType.ESo:
                    return "SO";
                case EcEsiTransitionType.ESi:
                    return "SI";
                case EcEsiTransitionType.EOs:
                    return "OS";
                case EcEsiTransitionType.EOp:
                    return "OP";
                case EcEsiTransitionType.EOi:
                    return "OI";
                case EcEsiTransitionType.EIb:
                    return "IB";
                case EcEsiTransitionType.EBi:
                    return "BI";
                case EcEsiTransitionType.EIi:
                    return "II";
                case EcEsiTransitionType.EPp:
                    return "PP";
                case EcEsiTransitionType.ESs:
                    return "SS";
                // Any value outside the fourteen cases, such as an integer cast to the type, gives
                // "??", which Parse has no case for and so turns into EUndef.
                default:
                    return "??";
            }
        }

        /// <summary>
        /// The receiver is not read; it only lets the call be written as an extension on a value of
        /// the type, and the result depends on value alone.
        /// </summary>
        public static EcEsiTransitionType Parse(this EcEsiTransitionType input, string value)
        {
            // String matching here is exact and case-sensitive, so "ip" or " IP" match no case; a
            // null value also matches no case.
            switch (value)
            {
                case "IP":
                    return EcEsiTransitionType.EIp;
                case "PS":
                    return EcEsiTransitionType.EPs;
                case "PI":
                    return EcEsiTransitionType.EPi;
                case "SP":
                    return EcEsiTransitionType.ESp;
                case "SO":
                    return EcEsiTransitionType.ESo;
                case "SI":
                    return EcEsiTransitionType.ESi;
                case "OS":
                    return EcEsiTransitionType.EOs;
                case "OP":
                    return EcEsiTransitionType.EOp;
                case "OI":
                    return EcEsiTransitionType.EOi;
                case "IB":
                    return EcEsiTransitionType.EIb;
                case "BI":
                    return EcEsiTransitionType.EBi;
                case "II":
                    return EcEsiTransitionType.EIi;
                case "PP":
                    return EcEsiTransitionType.EPp;
                case "SS":
                    return EcEsiTransitionType.ESs;
            }
            // Unknown strings fall through to EUndef here instead of throwing.
            return EcEsiTransitionType.EUndef;
        }
    }
}
