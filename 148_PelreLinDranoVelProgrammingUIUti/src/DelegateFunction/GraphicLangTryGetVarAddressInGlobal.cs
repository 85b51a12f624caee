/*
 * Resolves a variable name to its address in global scope only.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangTryGetVarAddressInGlobal(string varName, out string address);
}
