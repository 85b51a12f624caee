/*
 * IMPORT_FILES is 0 and the default; IMPORT_FROM_DIR is 1.
 */
namespace SolsaVel.Define.Enum
{
    public enum ImportCode
    {
        IMPORT_FILES = 0x00,
        IMPORT_FROM_DIR = 0x01,
    }
}
