/*
 * Callback asking whether the given address string can be triggered.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangCanAddressBeTriggerHandler(string addressString);
}
