// Stand-in for WPF's brush converter and named brushes (PresentationCore), at run time under Mono only:
// "#AARRGGBB" and "#RRGGBB" texts become solid brushes (the network topology colours its lines so).
using System.ComponentModel;
using System.Globalization;

namespace System.Windows.Media
{
    public class BrushConverter : TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string hex = ((string)value).TrimStart('#');
            uint argb = uint.Parse(hex, NumberStyles.HexNumber) | (hex.Length == 6 ? 0xFF000000 : 0);
            return new SolidColorBrush(Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb));
        }
    }

    public static class Brushes
    {
        public static SolidColorBrush Gray { get; } = new SolidColorBrush(Color.FromRgb(0x80, 0x80, 0x80));

        public static SolidColorBrush Black { get; } = new SolidColorBrush(Colors.Black);

        public static SolidColorBrush DimGray { get; } = new SolidColorBrush(Colors.DimGray);

        public static SolidColorBrush Gold { get; } = new SolidColorBrush(Color.FromRgb(0xFF, 0xD7, 0x00));

        public static SolidColorBrush LightPink { get; } = new SolidColorBrush(Color.FromRgb(0xFF, 0xB6, 0xC1));

        public static SolidColorBrush LimeGreen { get; } = new SolidColorBrush(Color.FromRgb(0x32, 0xCD, 0x32));

        public static SolidColorBrush Orange { get; } = new SolidColorBrush(Color.FromRgb(0xFF, 0xA5, 0x00));

        public static SolidColorBrush Red { get; } = new SolidColorBrush(Colors.Red);

        public static SolidColorBrush Transparent { get; } = new SolidColorBrush(Colors.Transparent);
    }
}
