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
    }
}
