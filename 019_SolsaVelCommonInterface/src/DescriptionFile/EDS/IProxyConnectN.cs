/*
 * Extends the shared connection entry with thirteen IsModule flags, one per connection field.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// The flags cover the RPI, size and format for each direction, the proxy and target config
    /// size and format, the name, the help string and the path.
    /// </summary>
    public interface IProxyConnectN : IConnectionNBase
    {
        bool IsModuleOtoTRPI { get; }

        bool IsModuleOtoTSize { get; }

        bool IsModuleOtoTFormat { get; }

        bool IsModuleTtoORPI { get; }

        bool IsModuleTtoOSize { get; }

        bool IsModuleTtoOFormat { get; }

        bool IsModuleProxyConfigSize { get; }

        bool IsModuleProxyConfigFormat { get; }

        bool IsModuleTargetConfigSize { get; }

        bool IsModuleTargetConfigFormat { get; }

        bool IsModuleConnectionNameString { get; }

        bool IsModuleHelpString { get; }

        bool IsModulePath { get; }
    }
}
