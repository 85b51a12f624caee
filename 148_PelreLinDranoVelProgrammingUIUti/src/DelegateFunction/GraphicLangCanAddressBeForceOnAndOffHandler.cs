/*
 * Callback asking whether the given address string can be forced on and off.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangCanAddressBeForceOnAndOffHandler(string addressString);
}
