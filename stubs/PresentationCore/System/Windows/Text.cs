// Stand-in for WPF's text and font types (PresentationCore), at run time under Mono only. A formatted
// text measures its string as a fixed-pitch font of the given size would (0.6 em a character, 1.2 em a
// line): the ladder model only needs widths to lay blocks out. Nothing is drawn.
using System.Globalization;

namespace System.Windows
{
    public enum FlowDirection { LeftToRight, RightToLeft }

    public enum TextTrimming { None, CharacterEllipsis, WordEllipsis }

    public enum DragDropEffects { None = 0, Copy = 1, Move = 2, Link = 4, Scroll = -2147483648, All = -2147483645 }

    public struct FontStyle
    {
        internal int Value;
    }

    public struct FontWeight
    {
        internal int Value;

        public int ToOpenTypeWeight() => Value;
    }

    public struct FontStretch
    {
        internal int Value;
    }

    public static class FontStyles
    {
        public static FontStyle Normal => new FontStyle { Value = 0 };
        public static FontStyle Italic => new FontStyle { Value = 1 };
    }

    public static class FontWeights
    {
        public static FontWeight Thin => new FontWeight { Value = 100 };
        public static FontWeight Light => new FontWeight { Value = 300 };
        public static FontWeight Normal => new FontWeight { Value = 400 };
        public static FontWeight Regular => new FontWeight { Value = 400 };
        public static FontWeight Medium => new FontWeight { Value = 500 };
        public static FontWeight SemiBold => new FontWeight { Value = 600 };
        public static FontWeight DemiBold => new FontWeight { Value = 600 };
        public static FontWeight Bold => new FontWeight { Value = 700 };
        public static FontWeight UltraBold => new FontWeight { Value = 800 };
        public static FontWeight Black => new FontWeight { Value = 900 };
    }

    public static class FontStretches
    {
        public static FontStretch Normal => new FontStretch { Value = 5 };
    }

    public partial class DragEventArgs : RoutedEventArgs
    {
    }

    public delegate void DragEventHandler(object sender, DragEventArgs e);
}

namespace System.Windows.Media
{
    public enum TextFormattingMode { Ideal, Display }

    public class NumberSubstitution
    {
    }

    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; }
    }

    public class Typeface
    {
        public Typeface(string typefaceName)
        {
            FontFamily = new FontFamily(typefaceName);
        }

        public Typeface(FontFamily fontFamily, FontStyle style, FontWeight weight, FontStretch stretch)
        {
            FontFamily = fontFamily;
            Style = style;
            Weight = weight;
            Stretch = stretch;
        }

        public FontFamily FontFamily { get; }
        public FontStyle Style { get; }
        public FontWeight Weight { get; }
        public FontStretch Stretch { get; }
    }

    public class FormattedText
    {
        private readonly string text;
        private readonly double emSize;

        public FormattedText(string textToFormat, CultureInfo culture, FlowDirection flowDirection, Typeface typeface, double emSize, Brush foreground)
        {
            text = textToFormat ?? string.Empty;
            this.emSize = emSize;
        }

        public FormattedText(string textToFormat, CultureInfo culture, FlowDirection flowDirection, Typeface typeface, double emSize, Brush foreground, NumberSubstitution numberSubstitution, TextFormattingMode textFormattingMode)
            : this(textToFormat, culture, flowDirection, typeface, emSize, foreground)
        {
        }

        public FormattedText(string textToFormat, CultureInfo culture, FlowDirection flowDirection, Typeface typeface, double emSize, Brush foreground, double pixelsPerDip)
            : this(textToFormat, culture, flowDirection, typeface, emSize, foreground)
        {
        }

        public string Text => text;
        public double MaxTextWidth { get; set; }
        public double MaxTextHeight { get; set; }
        public TextTrimming Trimming { get; set; }

        private double FullWidth => text.Length * emSize * 0.6;

        public double Width => MaxTextWidth > 0 ? Math.Min(FullWidth, MaxTextWidth) : FullWidth;

        public double WidthIncludingTrailingWhitespace => FullWidth;

        public double Height => emSize * 1.2 * (MaxTextWidth > 0 && FullWidth > MaxTextWidth ? Math.Ceiling(FullWidth / MaxTextWidth) : 1);

        public double Baseline => emSize;

        public double Extent => Height;
    }
}

namespace System.Windows.Input
{
    public enum MouseButton { Left, Middle, Right, XButton1, XButton2 }

    public enum MouseButtonState { Released, Pressed }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}
