/*
 * Resolves a variable name to its address across a local worksheet and global scope; IsEditorMode
 * is false when it is left out.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangTryGetVarAddressInLocalAndGlobalScopeHandler(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, bool IsEditorMode = false);
}
