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

            public static Color SELECTED => Color.FromArgb(255, 236, 179);

            public static Color TEXT_WARNING => Color.FromArgb(214, 120, 0);

            // An edited value is shown in blue, as the parameter grid rows mark a changed value.
            public static Color HAS_EDITED => Color.Blue;

            // As the skin colours of 018's ColorDefine.
            public static Color TAB_HEADER_ACTIVE_COLOR => Color.LightSteelBlue;
        }
    }
}
