/*
 * Callback carrying only the sender, for cancelling a boolean setting.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    public delegate void CancelBooleanSettingHandler(object sender);
}
