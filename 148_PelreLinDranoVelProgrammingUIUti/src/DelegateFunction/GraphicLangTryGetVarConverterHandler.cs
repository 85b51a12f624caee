/*
 * Reverse lookup that maps an address to a variable name within a local worksheet.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangTryGetVarConverterHandler(LocalVarWorkSheet varWorkSheet, string address, out string varName);
}
