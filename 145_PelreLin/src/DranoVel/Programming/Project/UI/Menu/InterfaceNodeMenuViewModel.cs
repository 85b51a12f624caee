/*
 * Declares InterfaceNodeMenuViewModel, a class with no members or base type.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    public class InterfaceNodeMenuViewModel
    {
    }
}
