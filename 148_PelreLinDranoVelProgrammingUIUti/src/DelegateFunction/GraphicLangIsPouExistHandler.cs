/*
 * Callback testing whether a POU exists for a global id passed as object.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate bool GraphicLangIsPouExistHandler(object globalId);
}
