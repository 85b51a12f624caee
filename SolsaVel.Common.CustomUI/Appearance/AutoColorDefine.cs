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

            // The back colour of the PLC tag view's root rows (013); deeper levels are drawn more transparent.
            public static Color TagRootNode => Color.FromArgb(200, 220, 230, 241);

            public static Color SELECTED => Color.FromArgb(255, 236, 179);

            public static Color TEXT_WARNING => Color.FromArgb(214, 120, 0);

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
