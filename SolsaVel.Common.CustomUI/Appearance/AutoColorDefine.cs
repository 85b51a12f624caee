using System.Drawing;

namespace SolsaVel.Common.CustomUI.Appearance
{
    /// <summary>
    /// The colours the configurator paints with, named by their use.
    /// </summary>
    public static class AutoColorDefine
    {
        /// <summary>
        /// The colours of the current skin.
        /// </summary>
        public static class FromSkin
        {
            public static Color CANNOT_EDIT_BACK => Color.FromArgb(235, 235, 235);

            // The colours the EtherNet/IP network view (011) paints with: disabled text, the RTU area's
            // header and border, the heading rows of its tables, the start of progress bars and the
            // bus connector lines.
            public static Color CANNOT_EDIT_FORE => Color.Gray;

            public static Color EIP_RTU_HEADER_TEXT_COLOR => Color.White;

            public static Color EIP_RTU_BORDER_COLOR => Color.SteelBlue;

            public static Color TREE_HEADING1_BACK => Color.SteelBlue;

            public static Color PROGRESS_BAR_START => Color.FromArgb(0, 120, 215);

            public static Color CONNECTOR_LINE => Color.DimGray;


            // The back colour of the PLC tag view's root rows (013); deeper levels are drawn more transparent.
            public static Color TagRootNode => Color.FromArgb(200, 220, 230, 241);

            public static Color SELECTED => Color.FromArgb(255, 236, 179);

            public static Color TEXT_WARNING => Color.FromArgb(214, 120, 0);

            // Text of an error (209 HWCONFIG's purchasing list marks wrong counts with it).
            public static Color TEXT_ERROR => Color.Red;

            // An edited value is shown in blue, as the parameter grid rows mark a changed value.
            public static Color HAS_EDITED => Color.Blue;

            // As the skin colours of 018's ColorDefine.
            public static Color TAB_HEADER_ACTIVE_COLOR => Color.LightSteelBlue;

            // The diagram colours that the device views (007) paint with, from 018's ColorDefine.
            public static Color TRANSPARENT => SolsaVel.Define.Appearance.ColorDefine.GetFromSkin.TRANSPARENT;

            public static Color BACKCOLOR => SolsaVel.Define.Appearance.ColorDefine.GetFromSkin.BACKCOLOR;

            public static Color TEXT_DEFAULT => SolsaVel.Define.Appearance.ColorDefine.GetFromSkin.TEXT_DEFAULT;

            public static Color MOVE_SELECTED => SolsaVel.Define.Appearance.ColorDefine.GetFromSkin.MOVE_SELECTED;

            public static Color DIAGRAM_SELECTED => SolsaVel.Define.Appearance.ColorDefine.GetFromSkin.DIAGRAM_SELECTED;

            public static Color PHYSICAL_PORT_BORDER => SolsaVel.Define.Appearance.ColorDefine.GetFromSkin.PHYSICAL_PORT_BORDER;

            // The EtherCAT network view (009): MII and E-Bus wiring and junctions, slave names and module boxes.
            public static Color ECAT_MII_COLOR => Color.FromArgb(0, 122, 204);

            public static Color ECAT_EBUS_COLOR => Color.FromArgb(214, 120, 0);

            public static Color ECAT_JUNCTION_COLOR => Color.DimGray;

            public static Color ECAT_DEVICE_NAME_COLOR => TEXT_DEFAULT;

            public static Color ECAT_MODULE_BACK_COLOR => Color.FromArgb(242, 242, 242);

            public static Color ECAT_MODULE_TEXT_COLOR => TEXT_DEFAULT;

            // The line between the main rack and its remote racks in the AS device view (006).
            public static Color RTU_LINE => SolsaVel.Define.Appearance.ColorDefine.GetFromSkin.RTU_LINE;
        }
    }
}
