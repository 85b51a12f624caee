/*
 * Places a locked 30 by 30 warning image at the origin, with transparent fill, text and border,
 * that cannot be selected, moved, edited, deleted or connected to.
 */
using SolsaVel.Common.CustomUI.Appearance;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramImage_Warning : DevExpress.XtraDiagram.DiagramImage
    {
        public DiagramImage_Warning()
        {
            Initial();
        }
        /// <summary>
        /// Width and Height are set after the image is assigned, so the final size is 30 by 30.
        /// </summary>
        private void Initial()
        {
            Position = new PointFloat(0, 0);
            MinWidth = 6;
            MinHeight = 12;

            CanCopy = false;
            CanDelete = false;
            CanEdit = false;
            CanResize = false;
            CanRotate = false;
            CanMove = false;
            CanSelect = false;
            CanDelete = false;
            CanAttachConnectorBeginPoint = false;
            CanAttachConnectorEndPoint = false;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.ForeColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            Appearance.BorderSize = 0;
            Appearance.BorderDashPattern = new DiagramDoubleCollection(new double[] { 5 });
            Image = Properties.Resources.ui_warning_64x64;
            Width = 30;
            Height = 30;
        }

    }
}
