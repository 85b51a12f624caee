/*
 * Callback type for the print action; it takes no parameters and returns nothing.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate void PrintHandler();//打印
}
