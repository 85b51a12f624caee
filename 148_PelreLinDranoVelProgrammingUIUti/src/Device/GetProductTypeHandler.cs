/*
 * Callback returning the product type as a string.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Device
{
    public delegate string GetProductTypeHandler();
}
