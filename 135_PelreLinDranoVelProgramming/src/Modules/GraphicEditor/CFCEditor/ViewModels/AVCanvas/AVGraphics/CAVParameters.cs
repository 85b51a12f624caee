/*
 * Holds shared drawing constants for the canvas graphics: stroke widths, grid and selection sizes,
 * bit flags and the colors of each kind of graphic. The colors are computed properties, so each
 * read builds a new Color value from fixed alpha, red, green and blue bytes.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    using System.Drawing;

    public static class CAVParameters
    {
        /// <summary>
        /// Widths are uint and widen implicitly to float when assigned to a pen's Width, as the
        /// graphic constructors do.
        /// </summary>
        public const uint BOX_STROKE_WIDTH = 2;
        public const uint PIN_STROKE_WIDTH = 3;
        public const uint COMMENT_STROKE_WIDTH = 1;
        public const uint PEN_STROKE_WIDTH = 12;
        public const uint MONITOR_STROKE_WIDTH = 1;
        public const uint DRAW_SHADOW = 1;

        public const string UNKNOWN_STRING = "...";

        public const string UNKNOWN_STRING2 = "???";

        public const ushort GRID_WIDTH = 16;
        public const ushort SELECTION_MARGIN = 2;
        /// <summary>
        /// Kept at twice SELECTION_MARGIN by hand; changing one does not change the other, and
        /// RESIZE_POINT_RADIUSX2 works the same way.
        /// </summary>
        public const ushort SELECTION_MARGINX2 = 4;
        public const ushort PIN_BIT_NEGATE = 0x01;
        public const ushort PIN_BIT_POSITIVE = 0x02;
        public const ushort PIN_SET_NONE = 0;
        public const ushort PIN_SET_SET = 1;
        public const ushort PIN_SET_RESET = 2;
        public const ushort SEEK_BOX = 0;
        public const ushort SEEK_PIN = 1;
        public const ushort DIRECTION_UP = 0;
        public const ushort DIRECTION_DOWN = 1;
        public const ushort DIRECTION_LEFT = 2;
        public const ushort DIRECTION_RIGHT = 3;
        /// <summary>
        /// Subject and hit-test values are single bits meant to be combined with OR; CAVPenGraphic
        /// sends SUBJECT_UPDATE | SUBJECT_SELECT, which is 0x05.
        /// </summary>
        public const ushort SUBJECT_UPDATE = 0x01;
        public const ushort SUBJECT_FOCUS = 0x02;
        public const ushort SUBJECT_SELECT = 0x04;
        public const ushort SUBJECT_MONITOR = 0x08;
        public const ushort HITTEST_NONE = 0x00;
        public const ushort HITTEST_SELECTED = 0x01;
        public const ushort HITTEST_MONITOR = 0x02;
        public const int RESIZEMODE_NO = 0;
        public const int RESIZEMODE_CHANGEFONTSIZE = 1;
        public const int RESIZEMODE_CHANGEFRAMESIZE = 2;
        public const int RESIZE_POINT_RADIUS = 5;
        public const int RESIZE_POINT_RADIUSX2 = 10;
        public const int WALL = 65534;
        public const int PIN = 65535;
        public const int LINE_START_VALUE = 50000;
        public const string En = "En";

        /// <summary>
        /// Takes four bytes in alpha, red, green, blue order, so alpha 0x00 is fully transparent
        /// and 0xff is opaque.
        /// </summary>
        private static Color UIntToColor(byte a, byte r, byte g, byte b)
        {
            return Color.FromArgb(a, r, g, b);
        }

        public static Color BOX_STROKE_COLOR => UIntToColor(0xff, 0x00, 0x00, 0x00);

        public static Color BOX_BACKGROUND_COLOR => UIntToColor(0xff, 0xff, 0xff, 0xff);

        public static Color ORDER_STROKE_COLOR => UIntToColor(0xff, 0xcd, 0xcd, 0xa0);

        public static Color ORDER_BACKGROUND_COLOR => UIntToColor(0xff, 0xfa, 0xfa, 0xd2);

        public static Color ORDER_TITLE_COLOR => UIntToColor(0xff, 0x78, 0x46, 0x00);

        public static Color PIN_STROKE_COLOR => UIntToColor(0xff, 0x00, 0x00, 0x00);

        public static Color PIN_TITLE_COLOR => UIntToColor(0xff, 0x00, 0x00, 0x00);

        public static Color COMMENT_STROKE_COLOR => UIntToColor(0xff, 0x8D, 0xC4, 0xC4);

        /// <summary>
        /// Alpha 0xfe leaves the comment background just short of fully opaque.
        /// </summary>
        public static Color COMMENT_BACKGROUND_COLOR => UIntToColor(0xfe, 0xda, 0xFF, 0xFF);

        public static Color COMMENT_TITLE_COLOR => UIntToColor(0xff, 0x00, 0x60, 0x60);

        /// <summary>
        /// Alpha 0x3c is 60 of 255, about 24 percent opaque, so pen strokes show what lies under
        /// them.
        /// </summary>
        public static Color PEN_STROKE_COLOR => UIntToColor(0x3c, 0x00, 0xff, 0x00);

        public static Color MONITOR_STROKE_COLOR => UIntToColor(0xff, 0xb4, 0xa0, 0xff);

        public static Color MONITOR_BACKGROUND_COLOR => UIntToColor(0xfe, 0xff, 0xf0, 0xff);

        public static Color MONITOR_TITLE_COLOR => UIntToColor(0xff, 0x00, 0x00, 0xff);

        public static Color DISABLE_COLOR => UIntToColor(0x80, 0xC0, 0xC0, 0xC0);

        public static Color UNRESOLVED_COLOR => UIntToColor(0xff, 0xff, 0, 0);

        public static Color CONST_COLOR => UIntToColor(0xff, 0x00, 0x00, 0xff);

        public static Color LABEL_COLOR => UIntToColor(0xff, 0x78, 0x46, 0x00);

        /// <summary>
        /// Alpha 0x00 makes this color fully transparent whatever its red value.
        /// </summary>
        public static Color UNKNOWNSTR_COLOR => UIntToColor(0x00, 0xff, 0, 0);
    }
}
