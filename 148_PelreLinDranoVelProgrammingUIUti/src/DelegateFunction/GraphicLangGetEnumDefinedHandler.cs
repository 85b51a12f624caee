/*
 * Callback that takes a type name and an integer enum value, fills enumType through ref, and
 * returns success.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangGetEnumDefinedHandler(string typeName, int enumValue, ref string enumType);
}
