using System.Drawing;

namespace PelreLin.Component.Common.UI
{
    public static class ImageUtils
    {
        /// <summary>
        /// The picture of the file, with the given colour (its background) made transparent; the
        /// file is not kept open.
        /// </summary>
        public static Image LoadImage(string path, Color transparentColor)
        {
            using (var image = Image.FromFile(path))
            {
                var bitmap = new Bitmap(image);
                bitmap.MakeTransparent(transparentColor);
                return bitmap;
            }
        }

        /// <summary>
        /// One image of the size of the first with the second drawn over it, so that the
        /// transparent parts of the second show the first; with one of them missing, the other.
        /// </summary>
        public static Image ImageMergeWithTransparency(Image background, Image foreground)
        {
            if (background == null || foreground == null)
                return background ?? foreground;
            var result = new Bitmap(background.Width, background.Height);
            using (var graphics = Graphics.FromImage(result))
            {
                graphics.DrawImage(background, 0, 0, background.Width, background.Height);
                graphics.DrawImage(foreground, 0, 0, background.Width, background.Height);
            }
            return result;
        }
    }
}
