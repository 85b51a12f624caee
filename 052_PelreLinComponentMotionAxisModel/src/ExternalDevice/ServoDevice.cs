/*
 * An immutable record of a servo device's identifier, device name and GUID, which can look up its
 * descriptive object in the shared ServoDeviceDescription list.
 */
using System;
using System.Linq;

namespace PelreLin.Component.Motion.Axis.Model.ExternalDevice
{
    public class ServoDevice : IServoDevice
    {
        string _IdentifierName;
        string _deviceName;
        Guid _guidCode;
        public ServoDevice(string identifierName, string deviceName, Guid guidCode)
        {
            _IdentifierName = identifierName;
            _guidCode = guidCode;
            _deviceName = deviceName;
        }

        public string IdentifierName { get { return _IdentifierName; } }

        public string DevName { get { return _deviceName; } }

        public Guid GuidCode { get { return _guidCode; } }

        public DeviceObject GetDeviceInformationObject()
        {
            // Matching is by exact, case-sensitive device name; the first match wins, and null
            // comes back when no entry matches.
            return ServoDeviceDescription.GetInstance().GetList().FirstOrDefault(x => x.Name == DevName);
        }
    }
}
