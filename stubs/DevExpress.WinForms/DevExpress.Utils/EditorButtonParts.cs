// Stand-in for DevExpress Utils: appearance, shortcut and tooltip-anchor values an editor button is built with, and the screen scale (Skins.DpiProvider).
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class SerializableAppearanceObject : AppearanceObject
    {
    }

    public class KeyShortcut
    {
        public KeyShortcut(Keys key)
        {
            Key = key;
        }

        public Keys Key { get; }
    }

    public enum ToolTipAnchor
    {
        Default,
        Object,
        Cursor
    }
}

namespace DevExpress.Skins
{
    /// <summary>The screen's scale against 96 DPI.</summary>
    public class DpiProvider
    {
        public static DpiProvider Default { get; } = new DpiProvider();

        public float DpiScaleFactor
        {
            get
            {
                using (var g = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero))
                    return g.DpiX / 96f;
            }
        }
    }
}
