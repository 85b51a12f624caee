/*
 * Shows a translucent rounded area for a hot-connect group. It is tagged with the group id and
 * starts 10 wide and 0 tall. Like the other shapes here, users cannot move, resize or edit it.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using System.Drawing;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramShape_NonFixedGroupArea : DiagramShape
    {
        private static readonly float WIDTH = 10f;
        private static readonly float HEIGHT = 0f;

        public DiagramShape_NonFixedGroupArea(uint hcId)
        {
            HCId = hcId;

            Initial();
        }

        public uint HCId { get; private set; }

        private void Initial()
        {
            Width = WIDTH;
            Height = HEIGHT;
            Position = new PointFloat(0, 0);
            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            CanChangeParameter = false;
            // Needs a stencil registered as "CustomShapes" that holds a shape named
            // "ShapeCustomRoundRectangle".
            Shape = DiagramToolboxRegistrator.GetStencil("CustomShapes").GetShape("ShapeCustomRoundRectangle");
            Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            Appearance.BorderColor = Color.Transparent;
            // Alpha 60 of 255 makes the silver fill mostly see-through.
            Appearance.BackColor = Color.FromArgb(60, Color.Silver);
            Appearance.ForeColor = Color.White;
            // A centre point is defined, but attaching either end of a connector is turned off
            // above.
            ConnectionPoints = new PointCollection(new PointFloat[] { new PointFloat(0.5f, 0.5f) });
        }
    }
}
