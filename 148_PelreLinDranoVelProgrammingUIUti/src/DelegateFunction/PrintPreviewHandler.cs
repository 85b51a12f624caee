/*
 * Callback type for the print preview action; it takes no parameters and returns nothing.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate void PrintPreviewHandler();//打印预览
}
