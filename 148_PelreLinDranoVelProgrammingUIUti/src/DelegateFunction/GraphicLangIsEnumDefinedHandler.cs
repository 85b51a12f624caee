/*
 * Callback testing whether enumType is defined for the named type.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangIsEnumDefinedHandler(string typeName, string enumType);
}
