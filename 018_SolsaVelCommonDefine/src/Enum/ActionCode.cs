/*
 * Three action codes, 0 to 2; ACTION_IMPORT is the zero default.
 */
namespace SolsaVel.Define.Enum
{
    public enum ActionCode
    {
        ACTION_IMPORT = 0x00,
        ACTION_DELETE = 0x01,
        ACTION_IMAGE = 0x02,
    }
}
