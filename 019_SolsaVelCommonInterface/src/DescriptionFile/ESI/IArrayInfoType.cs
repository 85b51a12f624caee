/*
 * The lower bound and element count of one array bound.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IArrayInfoType
    {
        int LBound { get; }

        int Elements { get; }
    }
}
