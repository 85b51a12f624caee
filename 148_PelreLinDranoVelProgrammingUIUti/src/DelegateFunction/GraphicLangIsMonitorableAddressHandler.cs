/*
 * Callback testing whether the given address string can be monitored.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangIsMonitorableAddressHandler(string addressString);
}
