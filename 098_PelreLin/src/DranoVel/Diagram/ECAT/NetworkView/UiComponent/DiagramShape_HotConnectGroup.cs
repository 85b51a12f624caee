/*
 * Builds a small locked rounded-rectangle badge reading "HC" for a DevExpress diagram, red when
 * solid and gray otherwise. The constructor stores the solid flag and then calls Initial, which
 * sets position, size, lock flags and appearance in one pass.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using System.Drawing;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramShape_HotConnectGroup : DiagramShape
    {
        public DiagramShape_HotConnectGroup(
            bool isSolid = true)
        {
            this.IsSolid = isSolid;

            // Initial reads IsSolid, so the flag must be assigned first; if Initial ran earlier,
            // the default false would always pick the gray style.
            this.Initial();
        }


        public bool IsSolid { get; private set; }

        private void Initial()
        {
            this.Position = new PointFloat(0, 0);
            this.Shape = BasicShapes.RoundCornerRectangle;
            this.MinWidth = 10f;
            this.MinHeight = 10f;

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

            // IsSolid changes only the back color; the text stays white in both cases.
            if (this.IsSolid)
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
            this.Width = 16f;
            this.Height = 7f;
        }
    }
}
