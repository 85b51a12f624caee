/*
 * Adds read-only global variable and keyword managers to the device info from IQuamevikDeviceInfo.
 */
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.Instance;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.Ecam.Definition
{
    public interface IQuamevikECAMResource: IQuamevikDeviceInfo
    {
        GlobalVarManager GlobalVarManager { get; }
        KeyWordManager KeyWordManager { get; }
    }
}
