// Stand-in for DevExpress XtraDiagram: the look of a diagram item: colours, font, text placement and border.
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraDiagram
{
    public class DiagramAppearanceObject : AppearanceObject
    {
        Color borderColor = Color.Empty;
        int borderSize = 1;

        public Color BorderColor
        {
            get { return borderColor; }
            set { if (borderColor == value) return; borderColor = value; OnChanged(); }
        }

        public int BorderSize
        {
            get { return borderSize; }
            set { if (borderSize == value) return; borderSize = value; OnChanged(); }
        }
        /// <summary>Dash and gap lengths of the border line; null draws it solid.</summary>
        public DevExpress.Diagram.Core.DiagramDoubleCollection BorderDashPattern { get; set; }

        public override void Assign(AppearanceObject source)
        {
            var diagram = source as DiagramAppearanceObject;
            if (diagram != null) { borderSize = diagram.BorderSize; BorderDashPattern = diagram.BorderDashPattern; }
            base.Assign(source);
        }

        /// <summary>Styles added to the font's own style (bold on the default font, for example).</summary>
        public FontStyle FontStyleDelta
        {
            get { return Font == null ? FontStyle.Regular : Font.Style & ~SystemFonts.DefaultFont.Style; }
            set { Font = new Font(GetFont(), GetFont().Style | value); }
        }
    }
}
