/*
 * Looks up a global variable by name and returns it through out.
 */
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangTryGetVarInGlobalHandler(string varName, out Variable variable);
}
