/*
 * Builds a small rounded-rectangle badge that shows the given name in bold white text on black. It
 * is locked against copying, deleting, editing, resizing, rotating, moving and selection.
 */
using DevExpress.Diagram.Core;
using DevExpress.XtraDiagram;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed class DiagramShape_Light : DiagramShape
    {
        private static readonly int WIDTH = 18;
        private static readonly int HEIGHT = 9;

        public DiagramShape_Light(string name)
        {
            Initial();
            Content = name;
        }

        private void Initial()
        {
            Shape = BasicShapes.RoundCornerRectangle;
            Position = new DevExpress.Utils.PointFloat(0, 0);
            // Sets only minimum sizes, so the 18x9 values are a lower bound that content may
            // enlarge rather than a fixed size.
            MinHeight = HEIGHT;
            MinWidth = WIDTH;
            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = false;

            // With a zero-size border, the black fill alone marks the badge's outline.
            Appearance.BorderSize = 0;

            Appearance.Font = new System.Drawing.Font("Tahoma", 5.5f, System.Drawing.FontStyle.Bold);

            Appearance.BackColor = System.Drawing.Color.Black;
            Appearance.ForeColor = System.Drawing.Color.White;
        }
    }
}
