/*
 * Callback that receives a POU and returns nothing.
 */
using PelreLin.DranoVel.Programming.Project.Type;

namespace PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction
{
    public delegate void OnGraphicLangAddPouHandler(POU fbPou);
}
