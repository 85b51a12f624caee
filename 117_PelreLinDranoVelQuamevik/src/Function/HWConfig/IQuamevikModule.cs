using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig
{
    /// <summary>
    /// A module of the hardware configuration as the module, communication and I/O-mapping
    /// managers list it.
    /// </summary>
    public interface IQuamevikModule
    {
        IModule Module { get; }
    }
}
