/*
 * Gives access to the device mailbox's CoE settings.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IDeviceMailboxInfo
    {
        IDeviceCoeInfo Coe { get; }
    }
}
