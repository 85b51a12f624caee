/*
 * Hardware configuration contract: exposes axis settings, returns a Corner device, and saves or
 * loads the configuration at a full file path.
 */
using PelreLin.DranoVel.Motion.Definition;



namespace PelreLin.DranoVel.Quamevik.Function.HWConfig
{
    public interface IQuamevikHardwareConfiguration
    {
        IAxisSettingResource AxisSettingResource { get;}

        Corner.Device GetHWCornerDevice();

        void SaveHardwareConfig(string fullPath);

        void LoadHardwareConfig(string fullPath);
    }
}
