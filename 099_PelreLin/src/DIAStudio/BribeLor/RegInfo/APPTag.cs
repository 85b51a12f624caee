/*
 * Enumerates application identifiers with no assigned values, so members count up from zero.
 */
namespace PelreLin.DIAStudio.BribeLor.RegInfo
{
    public enum APPTag
    {
        APP_PRITERIX,
        APP_DIAPLANNER,
        APP_DIASCREEN,
        APP_BRIBELOR,
        APP_DIACOMMISSION,
        APP_DIACLOUD,
        APP_DIAINSTALLER,
        APP_COMMGR,
        APP_EREMOTE,
        APP_ESERVER
    }
}
