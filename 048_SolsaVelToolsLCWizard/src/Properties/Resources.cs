// In-house resources of the LC wizard: the images its designer resources name are not in the tree, so each is a
// blank placeholder under the name the code uses (bitmaps empty, vector images carry only their name).
using System.Drawing;
using DevExpress.Utils.Svg;

namespace SolsaVel.Tools.LCWizard.Properties
{
    internal static class Resources
    {
        internal static SvgImage appointmentnightclock { get; } = new SvgImage(nameof(appointmentnightclock));
        internal static SvgImage actions_checkcircled { get; } = new SvgImage(nameof(actions_checkcircled));
        internal static SvgImage actions_deletecircled { get; } = new SvgImage(nameof(actions_deletecircled));
        internal static Bitmap filterbyargument_chart_16x16 { get; } = new Bitmap(16, 16);
        internal static Bitmap filterbyargument_chart_32x32 { get; } = new Bitmap(32, 32);
        internal static Bitmap ignoremasterfilter_16x16 { get; } = new Bitmap(16, 16);
        internal static Bitmap radio_normal_32x32 { get; } = new Bitmap(32, 32);
    }
}
