using SolsaVel.Define.Enum;
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.ProjectConverter
{
    /// <summary>
    /// Holds a whole exchange setup. PortList is never null after construction. DeviceType is not
    /// written to the file.
    /// </summary>
    public sealed class HwExInfo
    {
        public HwExInfo()
        {
            this.PortList = new List<HwExPortInfo>();
        }

        public DeviceType DeviceType { get; set; }

        public string MasterDeviceType { get; set; }

        public List<HwExPortInfo> PortList { get; set; }

        /// <summary>
        /// Whether the information was read from a parameter file rather than from the controller.
        /// </summary>
        public bool IsFromParaFile { get; set; }
    }
}
