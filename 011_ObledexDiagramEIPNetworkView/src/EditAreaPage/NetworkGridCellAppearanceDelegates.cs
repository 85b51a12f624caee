using Obledex.Diagram.Base.NetworkView.Properties;
using SolsaVel.Network.Structure;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System.Drawing;
using SolsaVel.Network;

namespace Obledex.Diagram.EIP.NetworkView.EditAreaPage
{
    public enum CellForeColor
    {
        [FontInfo(Color = "Black")]
        Normal,
        [FontInfo(Color = "Maroon")]
        Edited,
        None,
    }

    /// <summary>
    /// Colours are read from the attributes by name, so renaming a colour changes how the cells
    /// look.
    /// </summary>
    public enum CellBackColor
    {
        //Heading1
        [BackColorInfo(Color = "SteelBlue")]
        Heading1,

        //The cell cannot select, but style is like the cell can select.
        [BackColorInfo(Color = "HotTrack")]
        LeafDisabled,

        //The cell can select
        [BackColorInfo(Color = "White")]
        LeafEnabled,

        //The cell can interact but cannot select
        //For example: mouse click to expand node.
        [BackColorInfo(Color = "HotTrack")]
        LeafDisabledButInteractive,
    }
}
