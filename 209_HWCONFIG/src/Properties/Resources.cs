using System.Collections.Generic;
using System.Drawing;

namespace HWCONFIG.Properties
{
    /// <summary>
    /// The ribbon and dialog images of the program. The pictures are not in the tree: each is a
    /// blank placeholder under the name the code uses.
    /// </summary>
    internal static class Resources
    {
        private static readonly Dictionary<string, Bitmap> _images = new Dictionary<string, Bitmap>();

        private static Bitmap Blank(string name)
        {
            if (!_images.TryGetValue(name, out Bitmap image))
            {
                int size = name.EndsWith("_16x16") ? 16 : 32;
                _images[name] = image = new Bitmap(size, size);
            }
            return image;
        }

        public static Bitmap DHCPServer => Blank("DHCPServer");
        public static Bitmap IPManager => Blank("IPManager");
        public static Bitmap PingTest => Blank("PingTest");
        public static Bitmap about_32x32 => Blank("about_32x32");
        public static Bitmap add_32x32 => Blank("add_32x32");
        public static Bitmap align_horizontal_bottom_32x32 => Blank("align_horizontal_bottom_32x32");
        public static Bitmap align_vertical_left_32x32 => Blank("align_vertical_left_32x32");
        public static Bitmap align_vertical_right_32x32 => Blank("align_vertical_right_32x32");
        public static Bitmap article_32x32 => Blank("article_32x32");
        public static Bitmap buy_32x32 => Blank("buy_32x32");
        public static Bitmap close_32x32 => Blank("close_32x32");
        public static Bitmap colors_32x32 => Blank("colors_32x32");
        public static Bitmap comment_32x32 => Blank("comment_32x32");
        public static Bitmap copy_32x32 => Blank("copy_32x32");
        public static Bitmap cut_32x32 => Blank("cut_32x32");
        public static Bitmap database_32x32 => Blank("database_32x32");
        public static Bitmap delete_32x32 => Blank("delete_32x32");
        public static Bitmap download_32x32 => Blank("download_32x32");
        public static Bitmap help_32x32 => Blank("help_32x32");
        public static Bitmap issue_32x32 => Blank("issue_32x32");
        public static Bitmap load_old_file_32x32 => Blank("load_old_file_32x32");
        public static Bitmap new_32x32 => Blank("new_32x32");
        public static Bitmap online_32x32 => Blank("online_32x32");
        public static Bitmap open_32x32 => Blank("open_32x32");
        public static Bitmap paste_32x32 => Blank("paste_32x32");
        public static Bitmap print_16x16 => Blank("print_16x16");
        public static Bitmap print_32x32 => Blank("print_32x32");
        public static Bitmap project_avatar_32x32 => Blank("project_avatar_32x32");
        public static Bitmap properties_32x32 => Blank("properties_32x32");
        public static Bitmap radio_enable_32x32 => Blank("radio_enable_32x32");
        public static Bitmap radio_normal_32x32 => Blank("radio_normal_32x32");
        public static Bitmap redo_32x32 => Blank("redo_32x32");
        public static Bitmap revision_history_32x32 => Blank("revision_history_32x32");
        public static Bitmap save_32x32 => Blank("save_32x32");
        public static Bitmap save_as_32x32 => Blank("save_as_32x32");
        public static Bitmap scan_32x32 => Blank("scan_32x32");
        public static Bitmap tablelayout_32x32 => Blank("tablelayout_32x32");
        public static Bitmap undo_32x32 => Blank("undo_32x32");
        public static Bitmap upload_32x32 => Blank("upload_32x32");
    }
}
