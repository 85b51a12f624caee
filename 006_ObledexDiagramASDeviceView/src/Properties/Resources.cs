using System.Drawing;

namespace Obledex.Diagram.AS.DeviceView.Properties
{
    // The view's images are not in the tree: each is a blank placeholder of its size under the code's name.
    internal static class Resources
    {
        internal static Bitmap PanelRight_16x16 => new Bitmap(16, 16);
        internal static Bitmap Zoom100_16x16 => new Bitmap(16, 16);
        internal static Bitmap apply_16x161 => new Bitmap(16, 16);
        internal static Bitmap cancel_16x16 => new Bitmap(16, 16);
        internal static Bitmap checkbox_16x16 => new Bitmap(16, 16);
        internal static Bitmap close_16x16 => new Bitmap(16, 16);
        internal static Bitmap editingdown_16x16 => new Bitmap(16, 16);
        internal static Bitmap editingup_16x16 => new Bitmap(16, 16);
        internal static Bitmap error_16x16 => new Bitmap(16, 16);
        internal static Bitmap gray_8x8 => new Bitmap(8, 8);
        internal static Bitmap green_8x8 => new Bitmap(8, 8);
        internal static Bitmap ioLink_16x16 => new Bitmap(16, 16);
        internal static Bitmap ioLink_32x32 => new Bitmap(32, 32);
        internal static Bitmap parameters_16x16 => new Bitmap(16, 16);
        internal static Bitmap pre_add_module_30x65 => new Bitmap(30, 65);
        internal static Bitmap red_8x8 => new Bitmap(8, 8);
        internal static Bitmap red_down_arrow_740x740 => new Bitmap(740, 740);
        internal static Bitmap refresh_16x16 => new Bitmap(16, 16);
        internal static Bitmap report_16x16 => new Bitmap(16, 16);
        internal static Bitmap show_product_16x16 => new Bitmap(16, 16);
        internal static Bitmap trash_16x16 => new Bitmap(16, 16);
        internal static Bitmap warning_16x16 => new Bitmap(16, 16);
        internal static Bitmap window_16x16 => new Bitmap(16, 16);
        internal static Bitmap zoomin_16x16 => new Bitmap(16, 16);
        internal static Bitmap zoomout_16x16 => new Bitmap(16, 16);
    }
}
