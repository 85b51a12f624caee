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
    }
}
