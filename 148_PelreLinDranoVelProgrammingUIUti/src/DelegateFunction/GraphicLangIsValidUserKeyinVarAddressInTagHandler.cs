/*
 * Variant of the typed-in address check against tags; isRetain is false when it is left out.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangIsValidUserKeyinVarAddressInTagHandler(string addressString, bool isRetain = false);
}
