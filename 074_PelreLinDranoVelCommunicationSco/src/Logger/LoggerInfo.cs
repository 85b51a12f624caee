/*
 * Pairs a logger state code with a record count in one settable holder, filled by the constructor.
 */
namespace PelreLin.DranoVel.Communication.ScopeProtocol.Logger
{
    public class LoggerInfo
    {
        public ActionOrState LoggerState { get; set;}

        public ushort RecordCount { get; set; }

        public LoggerInfo(ActionOrState state, ushort recordCount)
        {
            LoggerState = state;
            RecordCount = recordCount;
        }
    }
}
