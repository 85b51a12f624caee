/*
 * Looks up a function block POU by name and returns it through out.
 */
using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangTryGetFbPouByNameHandler(string name, out POU fbPou);
}
