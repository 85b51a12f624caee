/*
 * Reverse of the enum lookup: it takes a type name and enumType, fills the integer value through
 * ref, and returns success.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangGetEnumValueHandler(string typeName, string enumType, ref int enumValue);
}
