/*
 * Names the two variant kinds. Each carries its section keyword through a PrimaryKeyword
 * attribute.
 */
using static SolsaVel.Common.Utility.Extension.EnumExtension;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public enum VariantType : int
    {
        [PrimaryKeyword("Variant")]
        VariantN = 0,

        [PrimaryKeyword("VariantExa")]
        VariantExaN = 1,
    }
}
