/*
 * Picks padded or packed EPATH; padded is the zero default.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public enum EPATHFormat
    {
        PaddedEPATH = 0,
        PackedEPATH
    }
}
