/*
 * Lets an implementer hand out its POU through one read-only property.
 */
using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.Library.Function
{
    public interface IGetPou
    {
        POU GetPou { get; }
    }
}
