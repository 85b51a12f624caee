/*
 * Lists application tags as an enum whose members take implicit values from zero in declaration
 * order, so inserting one shifts later values.
 */
namespace PelreLin.DIAStudio.AppInfo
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
        APP_ESERVER,
        APP_DIAVIEW,
        APP_DIASIMU,
        APP_DIATWIN,
        APP_PLCSIMU_ADV
    }
}
