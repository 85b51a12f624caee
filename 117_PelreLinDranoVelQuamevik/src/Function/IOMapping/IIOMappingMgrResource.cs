using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Quamevik.Function.EtherCAT;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;

namespace PelreLin.DranoVel.Quamevik.Function.IOMapping
{
    /// <summary>
    /// Gathers the services the I/O mapping feature needs, on top of the device info from
    /// IQuamevikDeviceInfo.
    /// </summary>
    public interface IIOMappingMgrResource: IQuamevikDeviceInfo
    {
        VarTypeChecker VarTypeChecker { get; }
        KeyWordManager KeyWordManager { get; }
        GlobalVarManager GlobalVarManager { get; }
        DeviceInfoObject DeviceInfoObject { get; }
        IQuamevikEtherCAT EtherCAT { get; }
        IModuleSetting HWConfigModuleSetting { get; }
    }
}
