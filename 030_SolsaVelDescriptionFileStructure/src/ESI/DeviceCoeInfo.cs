/*
 * Holds the init commands for the Coe part of a device mailbox; InitCmd starts as an empty list,
 * never null.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class DeviceCoeInfo : IDeviceCoeInfo
    {
        public DeviceCoeInfo()
        {
            InitCmd = new List<IDeviceInitCmdInfo>();
        }

        public IReadOnlyList<IDeviceInitCmdInfo> InitCmd { get; set; }
    }
}
