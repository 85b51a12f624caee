/*
 * Creates a BitmapImage from a path that may be either a relative or an absolute URI.
 */
using System;
using System.Windows.Media.Imaging;



namespace PelreLin.DranoVel.UIFramework.Helpers
{
    public static  class ImageHelper
    {
        public static BitmapImage GetBitmapImage(string path)
        {
            return new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
        }
    }
}
