/*
 * Gives a unit a read-only method manager and a settable MethodOwner POU.
 */
namespace PelreLin.DranoVel.Programming.Project.Type
{
    public interface IObjectOrientedPOU
    {
        MethodManager MethodManager { get; }
        POU MethodOwner { get; set; }
    }
}
