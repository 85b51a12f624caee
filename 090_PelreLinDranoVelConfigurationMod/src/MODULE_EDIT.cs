/*
 * Numbers edit actions explicitly, with zero as NO_ACTION, the default value.
 */
namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK
{
    #region 編輯動作的列舉定義
    public enum MODULE_EDIT
    {
        NO_ACTION = 0,
        CUT = 1,
        COPY = 2,
        DELETE = 3,
        PASTE = 4
    }
    #endregion
}
