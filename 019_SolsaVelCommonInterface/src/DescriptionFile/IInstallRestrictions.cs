/*
 * Where a module may be installed: rack support, position, support group and RTU mode support.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IInstallRestrictions
    {
        bool SupportRack { get; }
        ModulePosition Position { get; }
        ModuleSupportGroup SupportGroup { get; }
        bool SupportRTUMode { get; }
    }
}
