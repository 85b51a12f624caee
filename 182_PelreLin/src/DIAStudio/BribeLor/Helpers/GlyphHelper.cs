using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.BribeLor.Helpers
{
    /// <summary>
    /// 字形类
    /// </summary>
    static class GlyphHelper
    {
        /// <summary>
        /// 获取字形
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns>返回位图图像</returns>
        public static BitmapImage GetGlyph(string path)
        {
            // The path must be an absolute URI; a relative or empty one makes the Uri constructor
            // throw.
            return new BitmapImage(new Uri(path));
        }
    }
}
