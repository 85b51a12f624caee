/*
 * Holds a font family name with integer size and height.
 */
namespace PelreLin.DranoVel.Programming.Utility.Option
{
    public class FontInfo
    {
        public string FontFamily { get; set; }
        public int FontSize { get; set; }
        public int FontHeight { get; set; }
    }
}
