/*
 * Lowest tier of the parameter group tree, adding only an Id to IGroupBase.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface ISub2Group : IGroupBase
    {
        ushort Id { get; }

    }
}
