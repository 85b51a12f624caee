/*
 * Contract for an editor that exposes device info users can set.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.UI.Utility.Layout
{
    public interface IDutEditor
    {
        DeviceInfoObject DeviceInfoObject { get; set; }
    }
}
