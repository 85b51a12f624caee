/*
 * Binds an axis setting to a servo device by a GUID kept as a string.
 */
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;

namespace PelreLin.Component.Motion.Axis.Model.Interface
{
    public interface IAxisSettingBindingDeviceGuid
    {
        string GuidCode { get; set; }
        IServoDevice GetBindingServoDeviceByServoGuid(string guidCode);
    }
}
