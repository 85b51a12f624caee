/*
 * Declares a four-value enum of action flags, in which Default is the zero value.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    public enum ActionFlag
    {
        Default,
        Other,
        ReDirection,
        Install,
    };
}
