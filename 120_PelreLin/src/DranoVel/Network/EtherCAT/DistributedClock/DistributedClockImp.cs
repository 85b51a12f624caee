// 120's version of 038's DistributedClockImp, on 120's own types.
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace PelreLin.DranoVel.Network.EtherCAT.DistributedClock
{
    /// <summary>
    /// The distributed-clock operation modes that the slave's ESI offers (name and description)
    /// and the one chosen; the first mode is chosen until another is set.
    /// </summary>
    public class DistributedClockImp : IDistributedClock
    {
        private List<KeyValuePair<string, string>> _supportOpModeList;

        public DistributedClockImp(IDevice deviceInfo)
        {
            _supportOpModeList = (deviceInfo?.Dc?.OpModeList ?? new List<IOpModeInfo>())
                .Select(x => new KeyValuePair<string, string>(x.Name, x.Desc)).ToList();
            OpMode = _supportOpModeList.Select(x => x.Key).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>A copy for a cloned device: the same modes and the same choice.</summary>
        public DistributedClockImp(IDistributedClock source, IDevice deviceInfo)
        {
            _supportOpModeList = source.SupportOpModeList.ToList();
            OpMode = source.OpMode;
        }

        public bool IsSupportDistributedClock => _supportOpModeList.Any();

        public string OpMode { get; private set; }

        public int OpModeIndex => _supportOpModeList.FindIndex(x => x.Key == OpMode);

        public IList<KeyValuePair<string, string>> SupportOpModeList => _supportOpModeList;

        /// <summary>Chooses the mode when the slave offers it; another name is ignored.</summary>
        public void SetOpMode(string opMode)
        {
            if (_supportOpModeList.Any(x => x.Key == opMode))
            {
                OpMode = opMode;
            }
        }

        /// <summary>
        /// Keeps only the named modes (a master's rules); the choice goes to the rules' default
        /// when the slave offers it, else stays, else falls back to the first left.
        /// </summary>
        public void SetSupportOpModeList(IEnumerable<string> supportOpModeList, string defaultOpMode)
        {
            var names = new HashSet<string>(supportOpModeList);
            _supportOpModeList = _supportOpModeList.Where(x => names.Contains(x.Key)).ToList();
            if (!string.IsNullOrEmpty(defaultOpMode) && _supportOpModeList.Any(x => x.Key == defaultOpMode))
            {
                OpMode = defaultOpMode;
            }
            else if (OpModeIndex < 0)
            {
                OpMode = _supportOpModeList.Select(x => x.Key).FirstOrDefault() ?? string.Empty;
            }
        }

        /// <summary>
        /// A master that forces free run leaves the slave no synchronised mode: only a free-run
        /// mode of the ESI stays (none when it names none, so the slave takes no distributed clock).
        /// </summary>
        public void SetForceFreeRun(bool forceFreeRun)
        {
            if (!forceFreeRun)
            {
                return;
            }
            _supportOpModeList = _supportOpModeList.Where(x => IsFreeRun(x.Key) || IsFreeRun(x.Value)).ToList();
            OpMode = _supportOpModeList.Select(x => x.Key).FirstOrDefault() ?? string.Empty;
        }

        private static bool IsFreeRun(string text)
        {
            return text != null && text.Replace(" ", string.Empty).IndexOf("FreeRun", System.StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
