/*
 * Device info extended with what hardware configuration needs: the device's parameter setting
 * object and the global variable manager.
 */
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Tag;

using PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter;
using PelreLin.DranoVel.Programming.Project.Instance;
using Corner;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig
{
    public interface IQuamevikHWConfigResource : IQuamevikDeviceInfo
    {
        IQuamevikParameterSetting ParameterSetting { get; }

        GlobalVarManager GlobalVarManager { get; }
    }
}
