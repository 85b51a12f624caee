/*
 * Defines a small diagram badge: a 16 by 7 rounded rectangle labelled "HC" in white bold Tahoma,
 * red when solid and gray otherwise. The user cannot move, resize, select, edit, copy, delete or
 * attach connectors to it.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using SolsaVel.ProjectFile.V0008;
using System.Drawing;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramShape_HotConnectGroup : DiagramShape
    {
        public DiagramShape_HotConnectGroup(bool isSolid = true)
        {
            // IsSolid has to be assigned before Initial runs, because Initial reads it to choose
            // the colours; nothing shown recolours the shape afterwards.
            this.IsSolid = isSolid;
            Initial();
        }

        public bool IsSolid { get; private set; }

        private void Initial()
        {
            this.Position = new PointFloat(0, 0);
            this.Shape = BasicShapes.RoundCornerRectangle;

            this.MinWidth = 10;
            this.MinHeight = 10;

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




            if (IsSolid)
            {
                this.Appearance.BackColor = Color.Red;
                this.Appearance.ForeColor = Color.White;
            }
            else
            {
                this.Appearance.BackColor = Color.Gray;
                this.Appearance.ForeColor = Color.White;
            }
            this.Appearance.BorderSize = 0;
            this.Appearance.Font = new Font("Tahoma", 6.2f, FontStyle.Bold);
            this.Content = "HC";

            this.Width = 16;
            this.Height = 7;
        }
    }
}
