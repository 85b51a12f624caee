using System;
using System.Collections.Generic;
using System.Windows.Media;
using LdColorPattern = PelreLin.DranoVel.Programming.Model.ColorPattern;

namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    /// <summary>
    /// The editors' colour tables: the sample colours the option pages edit (keyed by the int value
    /// of ENUM_LD_COLOR or ENUM_TEXTEDITOR_COLOR), the brushes kept in step with them, and the
    /// notification that tells open editors to repaint.
    /// </summary>
    public class ColorPattern
    {
        private static volatile ColorPattern instance;

        private static readonly object lockHelper = new object();

        private static readonly Dictionary<int, SolidColorBrush> syncedBrushes = new Dictionary<int, SolidColorBrush>();

        /// <summary>
        /// The text editor's colours; the numbers follow the ladder colours.
        /// </summary>
        public enum ENUM_TEXTEDITOR_COLOR
        {
            NONE = -1,
            GENERAL_TEXT_COLOR = 37,
            SPECIAL_TEXT_BASIC = 38,
            SPECIAL_TEXT_GLOBAL_VAR = 39,
            SPECIAL_TEXT_API = 40,
            SPECIAL_TEXT_COMMENT = 41,
            EDIT_AREA_ACTIVELINE_BACKGROUND = 42,
            EDIT_AREA_BACKGROUND = 43,
            EDIT_AREA_SELECT_BACKGROUND = 44,
            SPECIAL_TEXT_OPERATOR = 45,
            EDIT_AREA_SIMILAR_WORD_BACKGROUND = 46,
        }

        /// <summary>
        /// Raised when the colours changed; each handler repaints and returns whether it did.
        /// </summary>
        public event Func<bool> ColorAllChangedEvent;

        public Dictionary<int, System.Drawing.Color> LDSampleColors { get; } = new Dictionary<int, System.Drawing.Color>();

        public Dictionary<int, System.Drawing.Color> TextEditorSampleColors { get; } = new Dictionary<int, System.Drawing.Color>();

        private ColorPattern()
        {
            SetColorList(DefaultLDColors(), LDSampleColors);
            SetColorList(DefaultTextEditorColors(), TextEditorSampleColors);
        }

        public static ColorPattern Instance()
        {
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        instance = new ColorPattern();
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// The ladder colours as the editor paints them out of the box.
        /// </summary>
        public static Dictionary<int, System.Drawing.Color> DefaultLDColors()
        {
            var colors = new Dictionary<int, System.Drawing.Color>();
            foreach (LdColorPattern.ENUM_LD_COLOR key in Enum.GetValues(typeof(LdColorPattern.ENUM_LD_COLOR)))
            {
                Color c = LdColorPattern.ToMediaColorBrush(key).Color;
                colors[(int)key] = System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
            }
            return colors;
        }

        /// <summary>
        /// The text editor colours out of the box.
        /// </summary>
        public static Dictionary<int, System.Drawing.Color> DefaultTextEditorColors()
        {
            return new Dictionary<int, System.Drawing.Color>
            {
                [(int)ENUM_TEXTEDITOR_COLOR.GENERAL_TEXT_COLOR] = System.Drawing.Color.Black,
                [(int)ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_BASIC] = System.Drawing.Color.Blue,
                [(int)ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_GLOBAL_VAR] = System.Drawing.Color.Purple,
                [(int)ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_API] = System.Drawing.Color.DarkCyan,
                [(int)ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_COMMENT] = System.Drawing.Color.Green,
                [(int)ENUM_TEXTEDITOR_COLOR.EDIT_AREA_ACTIVELINE_BACKGROUND] = System.Drawing.Color.FromArgb(232, 242, 255),
                [(int)ENUM_TEXTEDITOR_COLOR.EDIT_AREA_BACKGROUND] = System.Drawing.Color.White,
                [(int)ENUM_TEXTEDITOR_COLOR.EDIT_AREA_SELECT_BACKGROUND] = System.Drawing.Color.FromArgb(173, 214, 255),
                [(int)ENUM_TEXTEDITOR_COLOR.SPECIAL_TEXT_OPERATOR] = System.Drawing.Color.DarkBlue,
                [(int)ENUM_TEXTEDITOR_COLOR.EDIT_AREA_SIMILAR_WORD_BACKGROUND] = System.Drawing.Color.FromArgb(255, 230, 160),
            };
        }

        /// <summary>
        /// Copies every colour of source into target (same keys overwritten, others kept).
        /// </summary>
        public void SetColorList(Dictionary<int, System.Drawing.Color> source, Dictionary<int, System.Drawing.Color> target)
        {
            if (source == null || target == null || ReferenceEquals(source, target))
            {
                return;
            }
            foreach (var item in source)
            {
                target[item.Key] = item.Value;
            }
        }

        /// <summary>
        /// Sets one colour; name is the key's number or its member name in ENUM_LD_COLOR or
        /// ENUM_TEXTEDITOR_COLOR. An unknown name changes nothing.
        /// </summary>
        public void SetColor(Dictionary<int, System.Drawing.Color> colors, string name, int argb)
        {
            if (colors == null || !TryGetKey(name, out int key))
            {
                return;
            }
            colors[key] = System.Drawing.Color.FromArgb(argb);
        }

        /// <summary>
        /// The brush of one colour of a table; transparent when the table lacks it.
        /// </summary>
        public SolidColorBrush Color(Dictionary<int, System.Drawing.Color> colors, int key)
        {
            if (colors != null && colors.TryGetValue(key, out System.Drawing.Color c))
            {
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B));
            }
            return new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// Keeps the brush of a colour key in step with its colour; the brush instance stays the
        /// same, so whatever paints with it changes too.
        /// </summary>
        public static void SyncLDColorBrushes(int key, System.Drawing.Color color)
        {
            var mediaColor = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
            lock (syncedBrushes)
            {
                if (syncedBrushes.TryGetValue(key, out SolidColorBrush brush) && !brush.IsFrozen)
                {
                    brush.Color = mediaColor;
                }
                else
                {
                    syncedBrushes[key] = new SolidColorBrush(mediaColor);
                }
            }
        }

        /// <summary>
        /// The brush kept by SyncLDColorBrushes for a key, or null before the first sync.
        /// </summary>
        public static SolidColorBrush SyncedBrush(int key)
        {
            lock (syncedBrushes)
            {
                return syncedBrushes.TryGetValue(key, out SolidColorBrush brush) ? brush : null;
            }
        }

        /// <summary>
        /// Tells every open editor the colours changed. True when any editor repainted.
        /// </summary>
        public bool ColorChangedNotification()
        {
            bool result = false;
            var handlers = ColorAllChangedEvent;
            if (handlers == null)
            {
                return false;
            }
            foreach (Func<bool> handler in handlers.GetInvocationList())
            {
                result |= handler();
            }
            return result;
        }

        /// <summary>
        /// One ladder colour changed; the editors compare all their brushes, so this is the same
        /// notification.
        /// </summary>
        public bool ColorChangedNotification(LdColorPattern.ENUM_LD_COLOR color)
        {
            return ColorChangedNotification();
        }

        private static bool TryGetKey(string name, out int key)
        {
            key = 0;
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            if (int.TryParse(name, out key))
            {
                return true;
            }
            if (Enum.TryParse(name, out LdColorPattern.ENUM_LD_COLOR ld))
            {
                key = (int)ld;
                return true;
            }
            if (Enum.TryParse(name, out ENUM_TEXTEDITOR_COLOR te))
            {
                key = (int)te;
                return true;
            }
            return false;
        }
    }
}
