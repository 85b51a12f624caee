/*
 * Finds a variable by address across a local worksheet and global scope, and returns it through
 * out.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangTryGetVarInLocalAndGlobalByAddressHandler(LocalVarWorkSheet localVarWorkSheet, string address, out Variable variable);
}
