/*
 * Resolves a variable name to its address within a source named by a string.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool TryGetVarAddressWithSource(string source, string varName, out string address);
}
