/*
 * Converts the EtherCAT state-transition enum to and from its two-letter code, such as EPs to
 * "PS", via two mirrored switch-based extension methods. The fourteen named transitions round-trip
 * exactly; unknown values map to "??" in one direction and to EUndef in the other.
 */
#region UsingDirectives


#endregion

namespace EcEniEngine
{
    static class EcTransitionTypeHelper
    {
        #region Helper methods

        /// <summary>
        /// Returns the code of init, pre-op, safe-op, op and bootstrap pairs in from-to order; any
        /// value without a case, including EUndef, gives "??".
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
        /// The result depends only on value; input serves just to make this an extension call and
        /// is not read. Matching is exact and case-sensitive, so "ps" or null gives EUndef.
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

        #endregion
    }
}
