/*
 * Callback that answers for an address and also sets isCanEdit through ref.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangIsCommentAvailableHandler(string address, ref bool isCanEdit);
}
