/*
 * Holds the shared WPF brushes the editors paint with, as public static fields named by their use,
 * and maps ladder colour codes to them. The fields start with their declared colours.
 * ResetSolidColorBrush assigns fresh brush objects of the same colours to all of them except
 * OnlineStroke and ActiveShape. ToMediaColorBrush hands back one of these shared objects for most
 * codes, so what it returns can differ after a reset. IsSameColor compares brushes by colour value
 * rather than by reference, so a brush still compares equal to its fresh counterpart after a
 * reset.
 */
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.Model
{

    public static class ColorPattern
    {
        /// <summary>
        /// Replaces each brush object rather than recolouring it. Anything already holding an old
        /// reference keeps that object, and only code that reads the field again sees the new one.
        /// The colours match the field initialisers below, so a reset brings back the declared
        /// palette after fields were reassigned or their brushes recoloured. OnlineStroke and
        /// ActiveShape are not touched here.
        /// </summary>
        public static void ResetSolidColorBrush()
        {
            SolidBrushWhile = new SolidColorBrush(Colors.White);
            SolidBrush_1_255_255_255 = new SolidColorBrush(Color.FromArgb(1,255,255,255));
            SolidBrush_195_195_195 = new SolidColorBrush(Color.FromRgb(195,195,195));
            SolidBrushDodgerBlue = new SolidColorBrush(Colors.DodgerBlue);
            SolidBrushBlue = new SolidColorBrush(Colors.Blue);
            SolidBrushSnow = new SolidColorBrush(Colors.Snow);
            SolidBrushAliceBlue = new SolidColorBrush(Colors.AliceBlue);
            SolidBrushTransparent = new SolidColorBrush(Colors.Transparent);
            SolidBrushBlack = new SolidColorBrush(Colors.Black);
            SolidBrushLightGray = new SolidColorBrush(Colors.LightGray);
            SolidBrushLightYellow = new SolidColorBrush(Colors.LightYellow);
            SolidBrushDarkGreen = new SolidColorBrush(Colors.DarkGreen);

            NetworkBorder = new SolidColorBrush(Colors.WhiteSmoke);

            FoldingArrowStrock = new SolidColorBrush(Colors.Black);
            FoldingArrowBackground = new SolidColorBrush(Colors.White);

            ActiveToolTip = new SolidColorBrush(Colors.LightYellow);
            ActiveToolTipBorder = new SolidColorBrush(Colors.LightGray);

            ActiveBlock = new SolidColorBrush(Colors.LightYellow);
            InactiveBlock = new SolidColorBrush(Colors.Transparent);
            ActiveText = new SolidColorBrush(Colors.Black);
            ActiveCommentText = new SolidColorBrush(Colors.DarkGreen);
            InactiveText = new SolidColorBrush(Colors.Gray);
            OnlineEditorBorder = new SolidColorBrush(Colors.DimGray);
            ActiveEditor = new SolidColorBrush(Colors.White);
            InactiveEditor = new SolidColorBrush(Colors.LightGray);
            ActiveBorder = new SolidColorBrush(Colors.Gray);
            InactiveBorder = new SolidColorBrush(Colors.Transparent);
            ActiveLine = new SolidColorBrush(Colors.Gray);
            InactiveLine = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));

            EnabledText = new SolidColorBrush(Colors.Black);
            DisabledText = new SolidColorBrush(Colors.DarkGreen);
            DefaultStroke = new SolidColorBrush(Colors.Black);
            EnabledStroke = new SolidColorBrush(Colors.Black);

            HitArrowStrock = new SolidColorBrush(Colors.Black);
            HitArrowFillHighlight = new SolidColorBrush(Colors.Yellow);
            HitArrowFill = new SolidColorBrush(Colors.LightSteelBlue);

            MonitoredStroke = new SolidColorBrush(Colors.Black);
            MonitoredFill = new SolidColorBrush(Color.FromRgb(195, 195, 195));
            ValueDesc_Text = new SolidColorBrush(Colors.Black);
            ValueDesc_BG2 = new SolidColorBrush(Colors.LightYellow);
            BooleanDesc_Border = new SolidColorBrush(Colors.DimGray);
            CounterOff_BG = new SolidColorBrush(Colors.LightGray);
            CounterOn_BG = new SolidColorBrush(Colors.LightGreen);

            InvalidStroke = new SolidColorBrush(Colors.Red);

            InactiveObjectBackground = new SolidColorBrush(Color.FromArgb(1,255,255,255));
            MouseEnterFill = new SolidColorBrush(Color.FromArgb(30, 0, 0, 255));
            SolidBrushToggleON = new SolidColorBrush(Colors.SkyBlue);
            SolidBrushToggleOFF = new SolidColorBrush(Colors.DarkGray);

        }

        /// <summary>
        /// These are the initial values, which ResetSolidColorBrush assigns again. The fields are
        /// writable, so any code can swap a brush. An unfrozen SolidColorBrush can also be
        /// recoloured by whoever holds it, and every user of that field then sees the change.
        /// </summary>
        public static SolidColorBrush SolidBrushWhile = new SolidColorBrush(Colors.White);
        /// <summary>
        /// Alpha 1 of 255 makes this nearly invisible white, but its colour value differs from
        /// Transparent (alpha 0), so IsSameColor tells the two apart.
        /// </summary>
        public static SolidColorBrush SolidBrush_1_255_255_255 = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
        public static SolidColorBrush SolidBrush_195_195_195 = new SolidColorBrush(Color.FromRgb(195, 195, 195));
        public static SolidColorBrush SolidBrushDodgerBlue = new SolidColorBrush(Colors.DodgerBlue);
        public static SolidColorBrush SolidBrushBlue = new SolidColorBrush(Colors.Blue);
        public static SolidColorBrush SolidBrushSnow = new SolidColorBrush(Colors.Snow);
        public static SolidColorBrush SolidBrushAliceBlue = new SolidColorBrush(Colors.AliceBlue);
        public static SolidColorBrush SolidBrushTransparent = new SolidColorBrush(Colors.Transparent);
        public static SolidColorBrush SolidBrushBlack = new SolidColorBrush(Colors.Black);
        public static SolidColorBrush SolidBrushLightGray = new SolidColorBrush(Colors.LightGray);
        public static SolidColorBrush SolidBrushLightYellow = new SolidColorBrush(Colors.LightYellow);
        public static SolidColorBrush SolidBrushDarkGreen = new SolidColorBrush(Colors.DarkGreen);

        public static SolidColorBrush NetworkBorder = new SolidColorBrush(Colors.WhiteSmoke);

        public static SolidColorBrush FoldingArrowStrock = new SolidColorBrush(Colors.Black);
        public static SolidColorBrush FoldingArrowBackground = new SolidColorBrush(Colors.White);

        public static SolidColorBrush ActiveToolTip = new SolidColorBrush(Colors.LightYellow);
        public static SolidColorBrush ActiveToolTipBorder = new SolidColorBrush(Colors.LightGray);

        public static SolidColorBrush ActiveBlock = new SolidColorBrush(Colors.LightYellow);
        // The ladder's active (selected) shape: an online-coloured outline over a light fill.
        public static SolidColorBrush OnlineStroke = new SolidColorBrush(Colors.DodgerBlue);
        /// <summary>
        /// Alpha 64 of 255, about a quarter opaque, over the RGB of DodgerBlue (30, 144, 255), so
        /// the fill has the same hue as OnlineStroke.
        /// </summary>
        public static SolidColorBrush ActiveShape = new SolidColorBrush(Color.FromArgb(64, 30, 144, 255));
        public static SolidColorBrush InactiveBlock = new SolidColorBrush(Colors.Transparent);
        public static SolidColorBrush ActiveText = new SolidColorBrush(Colors.Black);
        public static SolidColorBrush ActiveCommentText = new SolidColorBrush(Colors.DarkGreen);
        public static SolidColorBrush InactiveText = new SolidColorBrush(Colors.Gray);
        public static SolidColorBrush OnlineEditorBorder = new SolidColorBrush(Colors.DimGray);
        public static SolidColorBrush ActiveEditor = new SolidColorBrush(Colors.White);
        public static SolidColorBrush InactiveEditor = new SolidColorBrush(Colors.LightGray);
        public static SolidColorBrush ActiveBorder = new SolidColorBrush(Colors.Gray);
        public static SolidColorBrush InactiveBorder = new SolidColorBrush(Colors.Transparent);
        public static SolidColorBrush ActiveLine = new SolidColorBrush(Colors.Gray);
        public static SolidColorBrush InactiveLine = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));

        public static SolidColorBrush EnabledText = new SolidColorBrush(Colors.Black);
        public static SolidColorBrush DisabledText = new SolidColorBrush(Colors.DarkGreen);
        public static SolidColorBrush DefaultStroke = new SolidColorBrush(Colors.Black);
        public static SolidColorBrush EnabledStroke = new SolidColorBrush(Colors.Black);

        public static SolidColorBrush HitArrowStrock = new SolidColorBrush(Colors.Black);
        public static SolidColorBrush HitArrowFillHighlight = new SolidColorBrush(Colors.Yellow);
        public static SolidColorBrush HitArrowFill = new SolidColorBrush(Colors.LightSteelBlue);

        public static SolidColorBrush MonitoredStroke = new SolidColorBrush(Colors.Black);
        public static SolidColorBrush MonitoredFill = new SolidColorBrush(Color.FromRgb(195, 195, 195));
        // The value boxes the text editor shows behind monitored names: text, background and
        // border, and the background of a counter whose contact is off or on.
        public static SolidColorBrush ValueDesc_Text = new SolidColorBrush(Colors.Black);
        public static SolidColorBrush ValueDesc_BG2 = new SolidColorBrush(Colors.LightYellow);
        public static SolidColorBrush BooleanDesc_Border = new SolidColorBrush(Colors.DimGray);
        public static SolidColorBrush CounterOff_BG = new SolidColorBrush(Colors.LightGray);
        public static SolidColorBrush CounterOn_BG = new SolidColorBrush(Colors.LightGreen);

        public static SolidColorBrush InvalidStroke = new SolidColorBrush(Colors.Red);

        /// <summary>
        /// Same colour as InactiveLine and SolidBrush_1_255_255_255, but a separate object, so only
        /// IsSameColor and not reference equality treats them as equal.
        /// </summary>
        public static SolidColorBrush InactiveObjectBackground = new SolidColorBrush(Color.FromArgb(1,255,255,255));
        /// <summary>
        /// Alpha 30 of 255 gives about 12 percent opaque blue; ToMediaColorBrush returns it for
        /// both selection codes.
        /// </summary>
        public static SolidColorBrush MouseEnterFill = new SolidColorBrush(Color.FromArgb(30, 0, 0, 255));
        public static SolidColorBrush SolidBrushToggleON = new SolidColorBrush(Colors.SkyBlue);
        public static SolidColorBrush SolidBrushToggleOFF = new SolidColorBrush(Colors.DarkGray);

        /// <summary>
        /// The colours of the ladder editor by their use; a name _200H_r_g_b is that colour.
        /// </summary>
        public enum ENUM_LD_COLOR
        {
            /// <summary>
            /// As the first member this has value 0, the default of the type, and ToMediaColorBrush
            /// maps it to Transparent.
            /// </summary>
            RGB_NONE,
            LD_CLR_BLACK,
            GREEN,
            ACTIVE_FILL,
            INACTIVE_FILL,
            DISABLE_ACTIVE_FILL,
            DISABLE_INACTIVE_FILL,
            ActiveHL,
            RGB_SELECTION,
            C_BackgroundSelection,
            C_DrawingHighlight,
            C_LineDragging,
            RGB_ASG_FALLING,
            _200H_63_133_255,
            _200H_255_78_0,
        }

        /// <summary>
        /// An extension method on the enum. Most codes return the shared field instance, so a
        /// caller that changes the returned brush's colour changes it for every user of that field.
        /// GREEN and the two _200H codes get a new brush on each call instead. Example: ACTIVE_FILL
        /// and ActiveHL both return ActiveBlock, which is light yellow.
        /// </summary>
        public static SolidColorBrush ToMediaColorBrush(this ENUM_LD_COLOR color)
        {
            switch (color)
            {
                case ENUM_LD_COLOR.LD_CLR_BLACK:
                    return SolidBrushBlack;
                case ENUM_LD_COLOR.GREEN:
                    return new SolidColorBrush(Colors.Green);
                case ENUM_LD_COLOR.ACTIVE_FILL:
                case ENUM_LD_COLOR.ActiveHL:
                    return ActiveBlock;
                case ENUM_LD_COLOR.DISABLE_ACTIVE_FILL:
                    // The disabled active fill borrows the light grey of InactiveEditor.
                    return InactiveEditor;
                case ENUM_LD_COLOR.RGB_SELECTION:
                case ENUM_LD_COLOR.C_BackgroundSelection:
                    return MouseEnterFill;
                case ENUM_LD_COLOR.C_DrawingHighlight:
                    return HitArrowFillHighlight;
                case ENUM_LD_COLOR.C_LineDragging:
                    return ActiveLine;
                case ENUM_LD_COLOR.RGB_ASG_FALLING:
                    return InvalidStroke;
                case ENUM_LD_COLOR._200H_63_133_255:
                    // The name encodes the RGB; the brush is fully opaque, because FromRgb sets
                    // alpha to 255.
                    return new SolidColorBrush(Color.FromRgb(63, 133, 255));
                case ENUM_LD_COLOR._200H_255_78_0:
                    return new SolidColorBrush(Color.FromRgb(255, 78, 0));
                // RGB_NONE, INACTIVE_FILL, DISABLE_INACTIVE_FILL and any integer cast to the enum
                // outside its members all land here.
                default:
                    return SolidBrushTransparent;
            }
        }

        /// <summary>
        /// Both brushes paint the same colour (two nulls count as the same).
        /// </summary>
        public static bool IsSameColor(SolidColorBrush brush1, SolidColorBrush brush2)
        {
            // When either brush is null, the result is true only if both are null.
            if (brush1 == null || brush2 == null)
                return brush1 == brush2;
            // Compares the Color struct, alpha included. InactiveLine and
            // InactiveObjectBackground, both (1, 255, 255, 255), match although they are distinct
            // objects. SolidBrushWhile, at alpha 255, matches neither.
            return brush1.Color == brush2.Color;
        }
    }
}
