/*
 * Holds the error and warning bitmaps for a vertical line, with no behaviour.
 */
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Model
{
    public class VerticalLineModel
    {
        public BitmapImage ErrorImage { get; set; }

        public BitmapImage WarningImage { get; set; }
    }
}
