using System.Drawing;
using DevExpress.XtraDiagram;

namespace SolsaVel.Common.Utility
{
    public static partial class UtilityView
    {
        /// <summary>Gives a diagram item the back and border colour it starts with (for example transparent for an icon).</summary>
        public static void Initialize(DiagramItem item, Color color)
        {
            item.Appearance.BackColor = color;
            item.Appearance.BorderColor = color;
        }
    }
}
