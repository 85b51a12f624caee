/*
 * The access type, plus optional read and write restrictions.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IFlagAccess
    {
        AccessType Value { get; }

        AccessRestriction? ReadRestriction { get; }

        AccessRestriction? WriteRestriction { get; }
    }
}
