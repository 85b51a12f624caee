/*
 * Wraps a device's mailbox settings; Coe stays null until a reader assigns it.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class DeviceMailboxInfo : IDeviceMailboxInfo
    {
        public DeviceMailboxInfo()
        {
        }

        public IDeviceCoeInfo Coe { get; set; }
    }
}
