/*
 * Outcome of a device update conversion: not converted, converted, or failed.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.UpdateDevice
{
    public enum UpdateDeviceConvertResult
    {
        NotConvert,
        Converted,
        ConvertFail
    }
}
