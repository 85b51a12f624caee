/*
 * Callback receiving the new theme name as a string.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    public delegate void ThemeChangedHandler(string theme);
}
