/*
 * Callback that returns the comment string for an address directly, rather than a bool.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate string GraphicLangTryGetCommentByAddressHandler(string address);
}
