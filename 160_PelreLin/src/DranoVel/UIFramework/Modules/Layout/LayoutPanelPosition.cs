/*
 * Names the places a layout panel can sit; each member's Description attribute gives the host name
 * for that region.
 */
using System.ComponentModel;

namespace PelreLin.DranoVel.UIFramework.Modules.Layout
{
    public enum LayoutPanelPosition
    {
        [Description("LeftHost")]
        Left,

        [Description("DocumentHost")]
        Document,

        [Description("RightHost")]
        Right,

        [Description("BottomHost")]
        Bottom,

        [Description("CenterHost")]
        Center,

        [Description("")]
        None
    }
}
