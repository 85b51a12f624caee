/*
 * Builds a translucent, locked shape tagged with the HCId it was created with. It starts at 10 by
 * 0 at the origin and has one connection point at its center.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using System.Drawing;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{

    /// <summary>
    /// A full square like rectagle which 
    /// used to create a square HotConnect group area behind all other diagram shapes. 
    /// </summary>
    internal sealed class DiagramShape_NonFixedGroupArea : DevExpress.XtraDiagram.DiagramShape
    {
        private static readonly float WIDTH = 10;
        private static readonly float HEIGHT = 0;

        /// <summary>
        /// HCId is stored before Initial runs and cannot change afterwards, because its setter is
        /// private.
        /// </summary>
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

            // Looks up the outline by stencil name and shape name, so the stencil named
            // CustomShapes must already be registered with DiagramToolboxRegistrator when this
            // constructor runs.
            Shape = DiagramToolboxRegistrator.GetStencil("CustomShapes").GetShape("ShapeCustomRoundRectangle");
            Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            Appearance.BorderColor = Color.Transparent;
            // An alpha of 60 out of 255 keeps the silver fill mostly see-through.
            Appearance.BackColor = Color.FromArgb(60, Color.Silver);
            Appearance.ForeColor = Color.White;

            ConnectionPoints = new PointCollection(new[] { new PointFloat(.5f, .5f) });
        }

    }
}
