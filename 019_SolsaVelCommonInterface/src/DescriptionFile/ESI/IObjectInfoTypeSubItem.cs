/*
 * Names a sub-item and holds its info.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IObjectInfoTypeSubItem
    {
        string Name { get; }

        IObjectInfoType Info { get; }
    }
}
