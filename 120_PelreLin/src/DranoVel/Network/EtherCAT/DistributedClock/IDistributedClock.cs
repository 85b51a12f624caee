/*
 * Distributed clock settings of a device: whether DC is supported, the selected operation mode by
 * name and index, the list of offered modes as key/value pairs, and a force free-run switch.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Network.EtherCAT.DistributedClock
{
    public interface IDistributedClock
    {
        bool IsSupportDistributedClock { get; }

        string OpMode { get; }

        int OpModeIndex { get; }

        IList<KeyValuePair<string, string>> SupportOpModeList { get; }

        void SetOpMode(string opMode);

        /// <summary>
        ///     依網路找到的從站動態產生
        /// </summary>
        void SetSupportOpModeList(IEnumerable<string> supportOpModeList, string defaultOpMode);

        void SetForceFreeRun(bool forceFreeRun);
    }
}
