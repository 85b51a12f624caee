/*
 * Looks up a function POU by name and returns it through out.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangTryGetFunctionPouByNameHandler(string name, out POU fbPou);
}
