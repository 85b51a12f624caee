/*
 * Adds to IQuamevikDeviceInfo the managers and project objects that axis setting code reads: the
 * module setting, the global variable, keyword and address managers, IntelliSense and
 * programming-project access, and device info. Every member is get-only, so users of this
 * interface can read these services but cannot replace them through it.
 */
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.IntelliSense.Function;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.AxisSetting
{
    public interface IQuamevikAxisSettingResource: IQuamevikDeviceInfo
    {
        IModuleSetting HWConfigModuleSetting { get; }
        GlobalVarManager GlobalVarManager { get; }
        KeyWordManager KeyWordManager { get; }
        AddressManager AddressManager { get; }
        IntelliSenseFunction IntelliSenseFunction { get; }
        ProgrammingProjectFunction ProgrammingProjectFunction { get; }
        ProgrammingProject ProgrammingProject { get; }
        DeviceInfoObject DeviceInfoObject { get; }
    }
}
