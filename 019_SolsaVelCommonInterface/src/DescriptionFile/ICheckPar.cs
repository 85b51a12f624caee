/*
 * Exposes only the name of a parameter's check entry.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface ICheckPar
    {
        string Name { get; }

    }
}
