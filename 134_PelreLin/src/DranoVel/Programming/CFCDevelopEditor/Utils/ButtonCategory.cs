/*
 * Lists button categories, zero meaning no category.
 */
namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.Utils
{
    internal enum ButtonCategory
    {
        //None category
        Undefined = 0,
        GenericGraphic = 1,
    }
}
