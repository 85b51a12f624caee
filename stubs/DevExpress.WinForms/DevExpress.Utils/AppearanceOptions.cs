// Stand-in for DevExpress Utils: which settings of an appearance are in force; and the text placement settings.
using System;

namespace DevExpress.Utils
{
    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseBorderColor { get; set; }

        internal void Assign(AppearanceOptions source)
        {
            UseBackColor = source.UseBackColor;
            UseForeColor = source.UseForeColor;
            UseFont = source.UseFont;
            UseTextOptions = source.UseTextOptions;
            UseBorderColor = source.UseBorderColor;
        }
    }

    public enum WordWrap
    {
        Default,
        Wrap,
        NoWrap
    }

    public class TextOptions
    {
        HorzAlignment hAlignment;
        VertAlignment vAlignment;
        WordWrap wordWrap;

        internal event EventHandler Changed;

        public HorzAlignment HAlignment { get { return hAlignment; } set { hAlignment = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public VertAlignment VAlignment { get { return vAlignment; } set { vAlignment = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public WordWrap WordWrap { get { return wordWrap; } set { wordWrap = value; Changed?.Invoke(this, EventArgs.Empty); } }

        internal void Assign(TextOptions source)
        {
            hAlignment = source.HAlignment;
            vAlignment = source.VAlignment;
            wordWrap = source.WordWrap;
        }
    }
}
