/*
 * Converts between LogLevel values and the three-letter codes used in formatted entries.
 */
namespace DraneZa.Logger
{
    public static class LogLevelHelper
    {
        public static string GetName(this LogLevel input)
        {
            switch (input)
            {
                case LogLevel.EDebug:
                    return "DBG";

                case LogLevel.EInfo:
                    return "INF";

                case LogLevel.EWarn:
                    return "WRN";

                // Any level not listed, EError included, is shown as "ERR".
                default:
                    return "ERR";
            }
        }

        public static LogLevel Parse(this LogLevel input, string value)
        {
            // The receiver value is ignored and serves only to make this an extension method. Any
            // string other than "DBG", "INF" or "WRN", null included, parses to EError.
            LogLevel e = LogLevel.EError;

            switch (value)
            {
                case "DBG":
                    e = LogLevel.EDebug;
                    break;

                case "INF":
                    e = LogLevel.EInfo;
                    break;

                case "WRN":
                    e = LogLevel.EWarn;
                    break;
            }

            return e;
        }
    }
}
