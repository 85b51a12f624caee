/*
 * Exposes a slave's distributed-clock support and selected operation mode, with the supported
 * modes held as key/value pairs built from mode names.
 */
using System.Collections.Generic;

namespace SolsaVel.Network.EtherCAT.DistributedClock
{
    public interface IDistributedClock
    {
        bool IsSupportDistributedClock { get; }

        string OpMode { get; }

        int OpModeIndex { get; }

        IList<KeyValuePair<string, string>> SupportOpModeList { get; }

        void SetOpMode(string opMode);

        void SetSupportOpModeList(IEnumerable<string> supportOpModeList);
    }
}
