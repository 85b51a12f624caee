// Stand-in for DevExpress LookAndFeel: the skin's named colors, as fixed colors of the default skin.
using System.Drawing;

namespace DevExpress.LookAndFeel
{
    public static class DXSkinColors
    {
        public static class FillColors
        {
            public static Color Primary => Color.FromArgb(0x51, 0x7E, 0xCA);
            public static Color Success => Color.FromArgb(0x3B, 0x9E, 0x4F);
            public static Color Warning => Color.FromArgb(0xF2, 0xA5, 0x2D);
            public static Color Danger => Color.FromArgb(0xDA, 0x4A, 0x3B);
            public static Color Question => Color.FromArgb(0x7E, 0x5E, 0xC9);
        }
    }
}
