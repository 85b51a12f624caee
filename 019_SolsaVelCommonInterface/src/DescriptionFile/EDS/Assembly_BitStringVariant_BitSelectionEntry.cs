/*
 * Kinds of entry a bit selection may point to; Empty is zero.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public enum Assembly_BitStringVariant_BitSelectionEntry
    {
        Empty = 0,
        ParamN,
        AssemN,
        AssemExaN,
        ArrayN,
        ConstructedParamN    
    }
}
