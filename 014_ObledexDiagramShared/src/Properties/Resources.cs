// In-house resources of the diagram views' shared part: the images its designer resources name are not in the tree,
// so each is a blank placeholder bitmap under the name the code uses.
using System.Drawing;

namespace Obledex.Diagram.Shared.Properties
{
    internal static class Resources
    {
        internal static Bitmap colors_16x16 { get; } = new Bitmap(16, 16);
        internal static Bitmap error_32x32 { get; } = new Bitmap(32, 32);
        internal static Bitmap info_32x32 { get; } = new Bitmap(32, 32);
        internal static Bitmap warning_32x32 { get; } = new Bitmap(32, 32);
    }
}
