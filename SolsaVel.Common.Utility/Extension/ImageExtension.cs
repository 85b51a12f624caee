using System.Drawing;
using System.IO;

namespace SolsaVel.Common.Utility.Extension
{
    public static class ImageExtension
    {
        /// <summary>
        /// The bitmap held in the bytes of an image file.
        /// </summary>
        public static Bitmap GetImage(this byte[] imageData)
        {
            using (var stream = new MemoryStream(imageData))
            {
                return new Bitmap(stream);
            }
        }

        /// <summary>
        /// The bitmap of the image file at the path, read without keeping the file open.
        /// </summary>
        public static Bitmap GetImage(this string filePath)
        {
            return File.ReadAllBytes(filePath).GetImage();
        }

        /// <summary>
        /// A copy of the image drawn into a square of the given side, e.g. 16 for a list icon.
        /// </summary>
        public static Bitmap ResizeImage(this Image image, int size)
        {
            var bitmap = new Bitmap(size, size);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, size, size);
            }
            return bitmap;
        }

        /// <summary>
        /// A copy of the image drawn with this opacity (0 transparent, 1 opaque).
        /// </summary>
        public static Bitmap TransparentImage(this Bitmap image, float opacity)
        {
            var result = new Bitmap(image.Width, image.Height);
            using (var graphics = Graphics.FromImage(result))
            {
                var matrix = new System.Drawing.Imaging.ColorMatrix { Matrix33 = opacity };
                using (var attributes = new System.Drawing.Imaging.ImageAttributes())
                {
                    attributes.SetColorMatrix(matrix);
                    graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                }
            }
            return result;
        }
    }
}
