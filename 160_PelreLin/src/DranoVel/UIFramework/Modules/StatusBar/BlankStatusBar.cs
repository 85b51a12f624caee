/*
 * Status bar item that adds no members; all behaviour comes from StatusBarItem.
 */
namespace PelreLin.DranoVel.UIFramework.Modules.StatusBar
{
    public class BlankStatusBar : StatusBarItem
    {
        public BlankStatusBar()
            : base()
        {

        }
    }
}
