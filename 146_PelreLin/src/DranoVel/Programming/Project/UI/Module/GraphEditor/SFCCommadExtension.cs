/*
 * Settable flags that the toolbar template selector reads to choose the drag or split templates.
 */
using PelreLin.DranoVel.UIFramework.Extension;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class SFCCommadExtension : ICommandExtension
    {
        public bool AllowDrag { get; set; }
        public bool IsSpltiItem { get; set; }
    }
}
