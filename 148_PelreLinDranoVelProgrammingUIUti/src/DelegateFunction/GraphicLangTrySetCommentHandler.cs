/*
 * Callback that takes an address and a comment and returns nothing.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate void GraphicLangTrySetCommentHandler(string address, string comment);
}
