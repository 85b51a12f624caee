// Adapted from 009 (./UiComponent/DiagramShape_Warning.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties;
using SolsaVel.Common.CustomUI.Appearance;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent
{
    /// <summary>
    /// Fixed 30 by 30 warning icon with transparent colours, so only the image shows.
    /// </summary>
    internal sealed class DiagramShape_Warning : DiagramImage
    {
        public DiagramShape_Warning()
        {
            Initial();
        }

        private void Initial()
        {
            this.Position = new PointFloat(0, 0);
            // The minimum size stays below the fixed 30 by 30 size, so it never limits it.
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
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.ForeColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.BorderSize = 0;
            // The dash pattern is set, but a border size of 0 means no border is drawn.
            this.Appearance.BorderDashPattern = new DiagramDoubleCollection(new double[] { 5 });
            this.Image = Resources.ui_warning_64x64;
            this.Width = 30;
            this.Height = 30;
        }
    }
}
