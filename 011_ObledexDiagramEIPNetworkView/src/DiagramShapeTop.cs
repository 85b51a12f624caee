/*
 * Places a fixed 170×38 image of the EtherNetIP resource at the diagram origin. It cannot be
 * copied, deleted, edited, resized, rotated, moved, selected or connected to. Its background,
 * foreground and border colours are all transparent.
 */
using SolsaVel.Common;
using DevExpress.Diagram.Core;
using System.Collections.Generic;
using System.Drawing;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed class DiagramShapeTop : DevExpress.XtraDiagram.DiagramImage, SolsaVel.Common.Utility.ISkinChangeable
    {
        ///<Summary>
        /// Constructor
        ///</Summary>
        public DiagramShapeTop()
        {
            // Initial sets size and flags first. The image is assigned afterwards and does not
            // change the fixed 170×38 size.
            Initial();
            this.Image = Properties.Resources.etherNetIP;
        }

        ///<Summary>
        /// Public Function
        ///</Summary>
        public void ChangeSkin()
        {
        }

        ///<Summary>
        /// Private Function
        ///</Summary>
        private void Initial()
        {
            // Pinned at the top-left of the diagram, and CanMove = false keeps it there.
            this.Position = new DevExpress.Utils.PointFloat(0, 0);
            this.Width = 170;
            this.Height = 38;
            // Minimum size limits sit well below the fixed 170×38 size.
            this.MinWidth = 6;
            this.MinHeight = 12;

            this.CanCopy = false;
            this.CanDelete = false;
            this.CanEdit = false;
            this.CanResize = false;
            this.CanRotate = false;
            this.CanMove = false;
            this.CanSelect = false;
            this.CanDelete = false;
            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;

            this.Appearance.BorderSize = DiagramParameters.BORDER_SIZE;
            this.Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.ForeColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.BorderColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.TRANSPARENT;
            // A one-value dash pattern. The border is transparent, so it draws nothing visible.
            this.Appearance.BorderDashPattern = new DiagramDoubleCollection(new List<double> { 5 });
        }
    }
}
