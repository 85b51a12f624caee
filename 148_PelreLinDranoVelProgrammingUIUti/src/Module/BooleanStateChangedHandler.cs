/*
 * Callback carrying the sender and the new boolean state.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    public delegate void BooleanStateChangedHandler(object sender, bool state);
}
