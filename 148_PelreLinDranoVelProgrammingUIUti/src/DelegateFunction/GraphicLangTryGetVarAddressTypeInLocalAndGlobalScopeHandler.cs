/*
 * Like the local-and-global address lookup, but also returns the variable's base type through out;
 * IsEditorMode is false when it is left out.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangTryGetVarAddressTypeInLocalAndGlobalScopeHandler(LocalVarWorkSheet localVarWorkSheet, string varName, out string address, out BaseType type, bool IsEditorMode = false);
}
