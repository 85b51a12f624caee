/*
 * Finds a variable by name within a source named by a string, and returns it through out.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangTryGetVarWithSourceHandler(string source, string varName, out Variable variable);
}
