using System.Drawing;

namespace PelreLin.Component.Common.UI
{
    public static class ImageUtils
    {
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
