/*
 * Callback carrying only the sender, for cancelling a value setting.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    public delegate void CancelValueSettingHandler(object sender);
}
