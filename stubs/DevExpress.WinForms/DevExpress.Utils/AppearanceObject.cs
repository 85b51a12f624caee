// Stand-in for DevExpress Utils: colours and font of a painted element; Changed fires on each change.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    public partial class AppearanceObject : IDisposable
    {
        Color backColor = Color.Empty;
        Color foreColor = Color.Empty;
        Font font;
        Image image;

        public event EventHandler Changed;

        public AppearanceObject()
        {
            TextOptions.Changed += (s, e) => OnChanged();
        }

        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();

        public Color BackColor
        {
            get { return backColor; }
            set { if (backColor == value) return; backColor = value; Options.UseBackColor = true; OnChanged(); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { if (foreColor == value) return; foreColor = value; Options.UseForeColor = true; OnChanged(); }
        }

        /// <summary>The colour of the element's border, where the element draws one.</summary>
        public Color BorderColor
        {
            get { return borderColor; }
            set { if (borderColor == value) return; borderColor = value; Options.UseBorderColor = true; OnChanged(); }
        }
        Color borderColor;

        public Font Font
        {
            get { return font; }
            set { if (Equals(font, value)) return; font = value; Options.UseFont = true; OnChanged(); }
        }

        public Image Image
        {
            get { return image; }
            set { if (image == value) return; image = value; OnChanged(); }
        }

        public Font GetFont() => font ?? SystemFonts.DefaultFont;

        public Brush GetForeBrush(DevExpress.Utils.Drawing.GraphicsCache cache) => new SolidBrush(foreColor.IsEmpty ? SystemColors.ControlText : foreColor);

        public Brush GetBackBrush(DevExpress.Utils.Drawing.GraphicsCache cache) => new SolidBrush(backColor.IsEmpty ? SystemColors.Window : backColor);

        /// <summary>The size of the text in this appearance's font; width 0 means no wrapping width.</summary>
        public SizeF CalcTextSize(Graphics g, StringFormat format, string text, int width)
        {
            Font f = Font ?? SystemFonts.DefaultFont;
            return width > 0 ? g.MeasureString(text, f, width, format) : g.MeasureString(text, f, PointF.Empty, format);
        }

        /// <summary>The string layout that the text options ask for.</summary>
        public StringFormat GetStringFormat()
        {
            var format = new StringFormat();
            format.Alignment = TextOptions.HAlignment == HorzAlignment.Center ? StringAlignment.Center : TextOptions.HAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            format.LineAlignment = TextOptions.VAlignment == VertAlignment.Top ? StringAlignment.Near : TextOptions.VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
            if (TextOptions.WordWrap != WordWrap.Wrap) format.FormatFlags |= StringFormatFlags.NoWrap;
            return format;
        }

        public virtual void Assign(AppearanceObject source)
        {
            if (source == null) return;
            backColor = source.BackColor;
            foreColor = source.ForeColor;
            font = source.Font;
            borderColor = source.BorderColor;
            Options.Assign(source.Options);
            TextOptions.Assign(source.TextOptions);
            OnChanged();
        }

        protected virtual void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            Changed = null;
        }
    }
}
