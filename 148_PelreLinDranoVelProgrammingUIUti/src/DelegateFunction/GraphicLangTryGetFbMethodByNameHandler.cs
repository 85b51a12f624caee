/*
 * Looks up a function block method by name and returns it through out.
 */
using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangTryGetFbMethodByNameHandler(string name, out Method fbPou);
}
