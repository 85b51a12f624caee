/*
 * Pairs an id with module id text for one redundant mapping entry.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IMappingRedundant
    {
        ushort Id { get; }
        string ModuleId { get; }
    }
}
