/*
 * Provides extension methods that turn port numbers into the one-letter names A to D and parse
 * them back, as used by EcConfigPortConnection.ToString.
 */
namespace EcEniEngine.EniGenerator
{
    static class EcPortNumberHelper
    {
        public static string GetName(this EcPortNumber input)
        {
            switch (input)
            {
                case EcPortNumber.EPortA:
                    return "A";
                case EcPortNumber.EPortB:
                    return "B";
                case EcPortNumber.EPortC:
                    return "C";
                case EcPortNumber.EPortD:
                    return "D";
            }
            // Reached for EPortUndef and any other value outside A to D.
            return "Undef";
        }

        /// <summary>
        /// The receiver only selects the extension; its value is ignored. Matching is
        /// case-sensitive, so "b" or "Undef" yields EPortUndef. Unlike the mailbox helper, unknown
        /// text maps to the undefined value.
        /// </summary>
        public static EcPortNumber Parse(this EcPortNumber input, string value)
        {
            EcPortNumber parseResult = EcPortNumber.EPortUndef;
            switch (value)
            {
                case "A":
                    parseResult = EcPortNumber.EPortA;
                    break;
                case "B":
                    parseResult = EcPortNumber.EPortB;
                    break;
                case "C":
                    parseResult = EcPortNumber.EPortC;
                    break;
                case "D":
                    parseResult = EcPortNumber.EPortD;
                    break;
            }

            return parseResult;
        }
    }
}
