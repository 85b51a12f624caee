/*
 * Callback signatures for toggling auto-save and for changing its interval in minutes.
 */
using PelreLin.DranoVel.BribeLor.Modules.Option;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.BribeLor.Modules.Option
{
    public delegate void AutoSaveChangedHandler(bool isAutoSave);

    public delegate void AutoSaveTimeChangedHandler(int minutes);
}
