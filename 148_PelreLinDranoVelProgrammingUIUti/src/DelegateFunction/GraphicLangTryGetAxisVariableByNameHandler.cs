/*
 * Looks up an axis variable by name and returns its axes worksheet through out.
 */
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangTryGetAxisVariableByNameHandler(string name, out AxesVarWorkSheet axesVarWorkSheet);
}
