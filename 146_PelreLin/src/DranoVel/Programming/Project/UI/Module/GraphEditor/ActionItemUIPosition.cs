/*
 * Pairs an action adapter item with a WPF point that starts at the origin, so each item can carry
 * its own position.
 */
using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class ActionItemUIPosition
    {
        public ActionAdapterItem item { get; private set; }
        public Point Position { get; set; } = new Point(0,0);

        public ActionItemUIPosition(ActionAdapterItem item)
        {
            this.item = item;
        }
    }
}
