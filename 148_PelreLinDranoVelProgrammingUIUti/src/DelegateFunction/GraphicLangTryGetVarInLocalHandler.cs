/*
 * Finds a variable by name in the given local worksheet alone, and returns it through out.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangTryGetVarInLocalHandler(LocalVarWorkSheet localVarWorkSheet, string varName, out Variable variable);
}
