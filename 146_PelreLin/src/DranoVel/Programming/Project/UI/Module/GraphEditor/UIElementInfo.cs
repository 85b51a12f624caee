/*
 * Pairs a diagram item with a position, for code that needs to record where an element sits.
 */
using DevExpress.Xpf.Diagram;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class UIElementInfo
    {
        public DiagramItem ControlElem { get; set; }

        public Point Position { get; set; }

        public UIElementInfo() { }

        public UIElementInfo(DiagramItem elem, Point position) {
            ControlElem = elem;
            Position = position;
        }
    }
}
