using System.Drawing;
using DevExpress.XtraDiagram;

namespace SolsaVel.Common.CustomUI.Appearance
{
    public static class DiagramItemAppearanceExtension
    {
        /// <summary>Gives a diagram picture its look: back and border in the given colour.</summary>
        public static void Initialize(this DiagramImage image, Color color)
        {
            image.Appearance.BackColor = color;
            image.Appearance.BorderColor = color;
        }
    }
}
