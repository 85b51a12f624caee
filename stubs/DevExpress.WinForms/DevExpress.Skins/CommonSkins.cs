// Stand-in for DevExpress Skins: the common skin of a look and feel; with no skins painted, its colours are the
// system colours themselves.
using System.Drawing;
using DevExpress.LookAndFeel;

namespace DevExpress.Skins
{
    public class Skin
    {
        /// <summary>The skin's colour for a system colour; without skins, the system colour.</summary>
        public Color TranslateColor(Color color) => color;
    }

    public static class CommonSkins
    {
        static readonly Skin skin = new Skin();
        public static Skin GetSkin(UserLookAndFeel lookAndFeel) => skin;
    }
}
