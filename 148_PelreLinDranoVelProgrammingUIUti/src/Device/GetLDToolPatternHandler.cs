/*
 * Callback returning a long value for the LD tool pattern.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Device
{
    public delegate long GetLDToolPatternHandler();
}
