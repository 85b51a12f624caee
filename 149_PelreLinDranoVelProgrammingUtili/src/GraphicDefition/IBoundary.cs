/*
 * Gives a drawn element's position and size in doubles, with an extra X end and a WPF highlight
 * Rect.
 */
using System.Windows;

namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    public interface IBoundary
    {
        double X { get; set; }
        double Y { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        double XExtendEnd { get; set; }
        Rect HighlightArea { get; set; }
    }
}
