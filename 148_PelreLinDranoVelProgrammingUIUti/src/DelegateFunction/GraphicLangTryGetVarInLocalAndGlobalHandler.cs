/*
 * Finds a variable by name across local and global scope; IsEditorMode is false unless it is
 * passed.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangTryGetVarInLocalAndGlobalHandler(LocalVarWorkSheet localVarWorkSheet, string varName, out Variable variable, bool IsEditorMode = false);
}
