/*
 * Callback checking whether an address string that the user typed in is valid.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangIsValidUserKeyinVarAddressHandler(string addressString);
}
