using System.Drawing;

namespace SolsaVel.Define.Appearance
{
    /// <summary>
    /// The colors of the color scheme. GetFromSkin gives the scheme of the default skin.
    /// </summary>
    public static class ColorDefine
    {
        public static IColorDefine GetFromSkin { get; } = new DefaultSkinColorDefine();

        private sealed class DefaultSkinColorDefine : IColorDefine
        {
            public Color BACKCOLOR => SystemColors.Window;
            public Color TRANSPARENT => Color.Transparent;
            public Color MOVE_SELECTED => Color.DodgerBlue;
            public Color SELECTED => Color.RoyalBlue;
            public Color DIAGRAM_SELECTED => Color.CornflowerBlue;
            public Color HOVERED => Color.LightSkyBlue;
            public Color PHYSICAL_PORT_BORDER => Color.DimGray;
            public Color RTU_LINE => Color.DarkOrange;
            public Color CONNECTOR_LINE => Color.Gray;
            public Color HAS_EDITED => Color.LightYellow;
            public Color CANNOT_EDIT => SystemColors.Control;
            public Color TEXT_DEFAULT => SystemColors.WindowText;
            public Color TEXT_SUCCESS => Color.Green;
            public Color TEXT_ERROR => Color.Red;
            public Color TEXT_WARNING => Color.DarkOrange;
            public Color PROGRESS_BAR_START => Color.LightGreen;
            public Color PROGRESS_BAR_END => Color.Green;
            public Color PROTOCOL_MODBUS => Color.SteelBlue;
            public Color PROTOCOL_MODBUS_TCP => Color.Teal;
            public Color PROTOCOL_ETHERNETIP => Color.SeaGreen;
            public Color PROTOCOL_DEVICENET => Color.Olive;
            public Color PROTOCOL_ETHERCAT => Color.Purple;
            public Color PROTOCOL_CANOPEN => Color.Sienna;
            public Color PROTOCOL_IOLINK => Color.MediumVioletRed;
            public Color LIGHT_ERROR => Color.Red;
            public Color LIGHT_RUN => Color.LimeGreen;
            public Color LIGHT_OFFLINE => Color.Gray;
            public Color SYNCHRONIZED_IOLINK => Color.LightGreen;
            public Color TAB_HEADER_ACTIVE_COLOR => Color.LightSteelBlue;
            public Color TREELIST_HIGHLIGHT_HOVER => Color.AliceBlue;
        }
    }
}
