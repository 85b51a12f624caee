/*
 * Enumerates five region logic command kinds; np comes first, so it is the default value.
 */
namespace PelreLin.DranoVel.Programming.Project.GraphObject.LD
{
    public enum RegionLogicCommandType
    {
        np,
        pn,
        inv,
        fb_np,
        fb_pn
    }
}
