/*
 * Element data type on the HMI side, limited to BOOL or WORD.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.TagConfiguration
{
    public enum HmiElementType
    {
        BOOL,
        WORD
    }
}
