/*
 * Gives access to the IO-Link master, its port count and the device range that holds process data.
 */
namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// IoLink功能資訊介面。
    /// </summary>
    public interface IIoLinkInfo
    {
        IOLinkMaster IoLinkMaster { get; }

        int PortCount { get; }

        FunctionCardDeviceRange ProcessDataDeviceRange { get; }
    }
}
