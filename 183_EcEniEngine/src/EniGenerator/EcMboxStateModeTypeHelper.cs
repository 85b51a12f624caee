/*
 * Provides extension methods that turn mailbox state modes into the strings "MBOXSTATE" and
 * "POLLING" and parse them back.
 */
namespace EcEniEngine.EniGenerator
{
    static class EcMboxStateModeTypeHelper
    {
        public static string GetName(this EcMboxStateModeType input)
        {
            switch (input)
            {
                case EcMboxStateModeType.EMboxState:
                    return "MBOXSTATE";
                case EcMboxStateModeType.EPolling:
                    return "POLLING";
            }
            // Reached for any value other than the two named modes.
            return "Undef";
        }

        /// <summary>
        /// The receiver value is ignored. Matching is case-sensitive, and unknown text, including
        /// "Undef", falls back to EMboxState.
        /// </summary>
        public static EcMboxStateModeType Parse(this EcMboxStateModeType input, string value)
        {
            EcMboxStateModeType parseResult = EcMboxStateModeType.EMboxState;
            switch (value)
            {
                case "MBOXSTATE":
                    parseResult = EcMboxStateModeType.EMboxState;
                    break;
                case "POLLING":
                    parseResult = EcMboxStateModeType.EPolling;
                    break;
            }

            return parseResult;
        }
    }
}
