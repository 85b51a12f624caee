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
    }

    public static class Colors
    {
        public static Color Blue => Color.FromArgb(0xFF, 0x00, 0x00, 0xFF);

        public static Color Green => Color.FromArgb(0xFF, 0x00, 0x80, 0x00);

        public static Color YellowGreen => Color.FromArgb(0xFF, 0x9A, 0xCD, 0x32);
    }
}
