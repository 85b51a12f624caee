/*
 * Enumerates four macro kinds; normal comes first, so it is the default value.
 */
namespace PelreLin.DranoVel.Programming.Project.GraphObject.LD
{
    public enum MacroType
    {
        normal,
        fb,
        mps,
        sfc
    }
}
