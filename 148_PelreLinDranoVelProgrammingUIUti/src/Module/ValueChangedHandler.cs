/*
 * Callback carrying the sender and a changed value string.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    public delegate void ValueChangedHandler(object sender, string value);
}
