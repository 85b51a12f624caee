/*
 * Assigns fixed ascending integer values to named fields of Eip tag data, from TAG_NAME at 0 up to
 * TAG_END.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.Eip
{
    public enum DATA
    {
        TAG_NAME = 0,
        TAG_RESERVE = 41,

        DATA_SIZE = 42,

        DEV_INDEX = 44,
        DEV_TYPE = 48,
        DATA_TYPE = 50,
        ARY_ELEMENT = 52,
        BIT_INDEX = 58,
        TAG_RESERVE1 = 60,
        TAG_END = 64
    }
}
