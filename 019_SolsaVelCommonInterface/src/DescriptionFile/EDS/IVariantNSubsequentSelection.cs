/*
 * Pairs an optional selection value with the parameter chosen for it.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IVariantNSubsequentSelection
    {
        ushort? Value { get; }

        IParamN Entry { get; }
    }
}
