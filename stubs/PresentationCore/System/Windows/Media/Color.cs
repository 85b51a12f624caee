// Stand-in for WPF's colours (PresentationCore), which Mono does not ship: a colour is its alpha,
// red, green and blue bytes.
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public static Color FromRgb(byte r, byte g, byte b) => FromArgb(0xFF, r, g, b);

        public static bool operator ==(Color a, Color b) => a.A == b.A && a.R == b.R && a.G == b.G && a.B == b.B;

        public static bool operator !=(Color a, Color b) => !(a == b);

        public override bool Equals(object o) => o is Color c && c == this;

        public override int GetHashCode() => (A << 24) | (R << 16) | (G << 8) | B;
    }

    public static class Colors
    {
        public static Color Blue => Color.FromArgb(0xFF, 0x00, 0x00, 0xFF);

        public static Color Green => Color.FromArgb(0xFF, 0x00, 0x80, 0x00);

        public static Color YellowGreen => Color.FromArgb(0xFF, 0x9A, 0xCD, 0x32);

        public static Color AliceBlue => Color.FromArgb(0xFF, 0xF0, 0xF8, 0xFF);

        public static Color Black => Color.FromArgb(0xFF, 0x00, 0x00, 0x00);

        public static Color DarkGray => Color.FromArgb(0xFF, 0xA9, 0xA9, 0xA9);

        public static Color DarkGreen => Color.FromArgb(0xFF, 0x00, 0x64, 0x00);

        public static Color DimGray => Color.FromArgb(0xFF, 0x69, 0x69, 0x69);

        public static Color DodgerBlue => Color.FromArgb(0xFF, 0x1E, 0x90, 0xFF);

        public static Color Gray => Color.FromArgb(0xFF, 0x80, 0x80, 0x80);

        public static Color LightGray => Color.FromArgb(0xFF, 0xD3, 0xD3, 0xD3);

        public static Color LightGreen => Color.FromArgb(0xFF, 0x90, 0xEE, 0x90);

        public static Color LightSkyBlue => Color.FromArgb(0xFF, 0x87, 0xCE, 0xFA);

        public static Color LightSteelBlue => Color.FromArgb(0xFF, 0xB0, 0xC4, 0xDE);

        public static Color LightYellow => Color.FromArgb(0xFF, 0xFF, 0xFF, 0xE0);

        public static Color Lime => Color.FromArgb(0xFF, 0x00, 0xFF, 0x00);

        public static Color Red => Color.FromArgb(0xFF, 0xFF, 0x00, 0x00);

        public static Color SkyBlue => Color.FromArgb(0xFF, 0x87, 0xCE, 0xEB);

        public static Color Snow => Color.FromArgb(0xFF, 0xFF, 0xFA, 0xFA);

        public static Color White => Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);

        public static Color WhiteSmoke => Color.FromArgb(0xFF, 0xF5, 0xF5, 0xF5);

        public static Color Yellow => Color.FromArgb(0xFF, 0xFF, 0xFF, 0x00);

        public static Color Transparent => Color.FromArgb(0x00, 0xFF, 0xFF, 0xFF);
    }
}
