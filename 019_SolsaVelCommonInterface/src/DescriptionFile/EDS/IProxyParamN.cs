/*
 * Extends the base parameter with IsModule flags for its minimum, maximum and default values.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IProxyParamN : IParamNBase
    {
        bool IsModuleMinimumValue { get; }

        bool IsModuleMaximumValue { get; }

        bool IsModuleDefaultValue { get; }
    }
}
