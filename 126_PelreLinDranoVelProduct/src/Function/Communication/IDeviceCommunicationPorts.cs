/*
 * Exposes a device's ports as a list of DeviceCommunicationSinglePort items.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.Function.Communication
{
    public interface IDeviceCommunicationPorts
    {
        List<DeviceCommunicationSinglePort> PortsList { get; }
    }
}
