using System.Drawing;

namespace Obledex.Diagram.AH.DeviceView.Properties
{
    // The view's images are not in the tree: each is a blank placeholder of its size under the code's name.
    internal static class Resources
    {
        internal static Bitmap Zoom100_16x16 => new Bitmap(16, 16);
        internal static Bitmap ah_green_16x16 => new Bitmap(16, 16);
        internal static Bitmap ah_red_16x16 => new Bitmap(16, 16);
        internal static Bitmap arrow_left_dark_16x16 => new Bitmap(16, 16);
        internal static Bitmap arrow_left_light_16x16 => new Bitmap(16, 16);
        internal static Bitmap arrow_right_dark_16x16 => new Bitmap(16, 16);
        internal static Bitmap arrow_right_light_16x16 => new Bitmap(16, 16);
        internal static Bitmap checkbox_16x16 => new Bitmap(16, 16);
        internal static Bitmap clear_16x16 => new Bitmap(16, 16);
        internal static Bitmap close_16x16 => new Bitmap(16, 16);
        internal static Bitmap error_32x32 => new Bitmap(32, 32);
        internal static Bitmap parameters_16x16 => new Bitmap(16, 16);
        internal static Bitmap rack_318x65 => new Bitmap(318, 65);
        internal static Bitmap red_down_arrow_32x32 => new Bitmap(32, 32);
        internal static Bitmap refresh_16x16 => new Bitmap(16, 16);
        internal static Bitmap report_16x16 => new Bitmap(16, 16);
        internal static Bitmap show_product_16x16 => new Bitmap(16, 16);
        internal static Bitmap show_rack_version_16x16 => new Bitmap(16, 16);
        internal static Bitmap swap_32x32 => new Bitmap(32, 32);
        internal static Bitmap tag_16x16 => new Bitmap(16, 16);
        internal static Bitmap trash_16x16 => new Bitmap(16, 16);
        internal static Bitmap warning_32x32 => new Bitmap(32, 32);
        internal static Bitmap window_16x16 => new Bitmap(16, 16);
        internal static Bitmap zoomin_16x16 => new Bitmap(16, 16);
        internal static Bitmap zoomout_16x16 => new Bitmap(16, 16);
    }
}
