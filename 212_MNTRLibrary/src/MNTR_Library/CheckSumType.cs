/*
 * Selects the checksum a frame carries: LRC or CRC.
 */
namespace MNTR_Library
{
    public enum CheckSumType
    {
        LRC,
        CRC
    }
}
