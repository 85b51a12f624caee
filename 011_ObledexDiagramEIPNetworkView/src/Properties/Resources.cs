using System.Drawing;
using DevExpress.Utils.Svg;

namespace Obledex.Diagram.EIP.NetworkView.Properties
{
    /// <summary>
    /// The images of the view. The designer resources are not in the tree: each one is a blank
    /// placeholder of the size its name gives (16x16 when the name gives none).
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Blank(int width, int height) => new Bitmap(width, height);

        internal static Bitmap arrow_left_dark_16x16 => Blank(16, 16);
        internal static Bitmap arrow_left_dark_76x76 => Blank(76, 76);
        internal static Bitmap arrow_left_light_16x16 => Blank(16, 16);
        internal static Bitmap arrow_left_light_76x76 => Blank(76, 76);
        internal static Bitmap arrow_right_dark_16x16 => Blank(16, 16);
        internal static Bitmap arrow_right_dark_76x76 => Blank(76, 76);
        internal static Bitmap arrow_right_light_16x16 => Blank(16, 16);
        internal static Bitmap arrow_right_light_76x76 => Blank(76, 76);
        internal static Bitmap cell_row_delete_dark_32x32 => Blank(32, 32);
        internal static Bitmap delete_dark_32x32 => Blank(32, 32);
        internal static Bitmap download_16x16 => Blank(16, 16);
        internal static Bitmap error_32x32 => Blank(32, 32);
        internal static Bitmap etherNetIP => Blank(16, 16);
        internal static Bitmap load_from_16x16 => Blank(16, 16);
        internal static Bitmap open_16x16 => Blank(16, 16);
        internal static Bitmap panelRight_16x16 => Blank(16, 16);
        internal static Bitmap popup_add_dark_16x16 => Blank(16, 16);
        internal static Bitmap popup_add_light_16x16 => Blank(16, 16);
        internal static Bitmap popup_copy_dark_16x16 => Blank(16, 16);
        internal static Bitmap popup_copy_light_16x16 => Blank(16, 16);
        internal static Bitmap popup_delete_all_dark_16x16 => Blank(16, 16);
        internal static Bitmap popup_delete_all_light_16x16 => Blank(16, 16);
        internal static Bitmap popup_delete_dark_16x16 => Blank(16, 16);
        internal static Bitmap popup_delete_light_16x16 => Blank(16, 16);
        internal static Bitmap popup_down_dark_16x16 => Blank(16, 16);
        internal static Bitmap popup_down_light_16x16 => Blank(16, 16);
        internal static Bitmap popup_edit_dark_16x16 => Blank(16, 16);
        internal static Bitmap popup_edit_light_16x16 => Blank(16, 16);
        internal static Bitmap popup_sort_dark_16x16 => Blank(16, 16);
        internal static Bitmap popup_sort_light_16x16 => Blank(16, 16);
        internal static Bitmap popup_up_dark_16x16 => Blank(16, 16);
        internal static Bitmap popup_up_light_16x16 => Blank(16, 16);
        internal static Bitmap red_down_arrow_32x32 => Blank(32, 32);
        internal static Bitmap reset_16x16 => Blank(16, 16);
        internal static Bitmap show_product_16x16 => Blank(16, 16);
        internal static Bitmap swap_32x32 => Blank(32, 32);
        internal static Bitmap trash_16x16 => Blank(16, 16);
        internal static Bitmap unknown_30x65 => Blank(30, 65);
        internal static Bitmap upload_16x16 => Blank(16, 16);
        internal static Bitmap window_16x16 => Blank(16, 16);
        internal static Bitmap zoom100_16x16 => Blank(16, 16);
        internal static Bitmap zoom100_32x32 => Blank(32, 32);
        internal static Bitmap zoomin_16x16 => Blank(16, 16);
        internal static Bitmap zoomout_16x16 => Blank(16, 16);
        internal static SvgImage Select { get; } = new SvgImage(nameof(Select));
        internal static SvgImage HandTool { get; } = new SvgImage(nameof(HandTool));
    }
}
