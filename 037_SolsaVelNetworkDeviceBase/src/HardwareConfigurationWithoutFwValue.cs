/*
 * Loads the description entries for a device id, selects the one with the lowest firmware version,
 * and lets callers switch to any other version in the list.
 */
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.DescriptionFile.Manager;

namespace SolsaVel.Network.DeviceBase
{
    public sealed class HardwareConfigurationWithoutFwValue
    {
        public HardwareConfigurationWithoutFwValue(int deviceId)
        {
            DdfInfos = DiaReader.GetDdfInfos(deviceId, true);
            CurrentDdfVersion = GetMinimumVersion();
            DdfInfo = DdfInfos.FirstOrDefault(x => x.Basic.FWVer == CurrentDdfVersion);
            FunctionCardDeviceRange = new FunctionCardDeviceRange();
        }

        /// <summary>
        /// Leaves DdfInfos, DdfInfo and CurrentDdfVersion null, so ChangeDdfVersion needs the other
        /// constructor.
        /// </summary>
        public HardwareConfigurationWithoutFwValue()
        {
            FunctionCardDeviceRange = new FunctionCardDeviceRange();
        }

        public IEnumerable<IDdfInfo> DdfInfos { get; private set; }

        public IDdfInfo DdfInfo { get; private set; }

        public string CurrentDdfVersion { get; set; }

        public FunctionCardDeviceRange FunctionCardDeviceRange { get; set; }

        public bool ChangeDdfVersion(string version)
        {
            // Matches by exact string; an unknown version returns false and keeps the current
            // selection.
            if (DdfInfos.Any(x => x.Basic.FWVer == version))
            {
                DdfInfo = DdfInfos.FirstOrDefault(x => x.Basic.FWVer == version);
                CurrentDdfVersion = version;
                return true;
            }

            return false;
        }

        private string GetMinimumVersion()
        {
            // Compared as System.Version, not as text: "1.9" is lower than "1.10". Each FWVer must
            // parse as a version, or the constructor throws; with no entries, Min gives null and
            // the index lookup throws.
            var strlist = DdfInfos.Select(x => x.Basic.FWVer).ToList();
            var versionlist = new List<System.Version>();
            foreach (var version in strlist)
            {
                var t = new System.Version(version);
                versionlist.Add(t);
            }
            var minindex = versionlist.IndexOf(versionlist.Min());
            // Returns the original string, so the exact-string lookup in the constructor finds its
            // entry.
            return strlist[minindex];
        }
    }
}
