/*
 * Describes a servo device by identifier name, device name and GUID, and yields its device
 * information object.
 */
using System;

namespace PelreLin.Component.Motion.Axis.Model.ExternalDevice
{
    public interface IServoDevice
    {
        String IdentifierName { get; }
        String DevName { get; }
        Guid GuidCode { get; }

        DeviceObject GetDeviceInformationObject();
    }
}
