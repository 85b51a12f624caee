/*
 * Monitor protocol generations 1.0 to 3.0, numbered from zero.
 */
namespace MNTR_Library
{
    public enum ProtocolVersion
    {
        MNTR1_0 = 0,
        MNTR2_0 = 1,
        MNTR3_0 = 2
    }
}
